/*
 * Inspector-set lookup from a character model to the actor prefab to spawn for it.
 */
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Balance.Character;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Match
{
    public  class TeamPrefabs : MonoBehaviour
    {
        public CharacterActor CaptainPrefab;
        public CharacterActor OffensivePrefab;
        public CharacterActor DefensivePrefab;
        public CharacterActor PlaymakerPrefab;
        public CharacterActor GoalkeeperPrefab;

        public CharacterActor GetPrefabForType(CharacterModel p_type)
        {
            switch (p_type)
            {
                case CharacterModel.OffensiveKid: return OffensivePrefab;
                case CharacterModel.DefensiveKid: return DefensivePrefab;
                case CharacterModel.PlaymakerKid: return PlaymakerPrefab;
                case CharacterModel.GoalKeeper: return GoalkeeperPrefab;

                // Every model other than the three kid roles and GoalKeeper, including each named
                // captain character, gets the shared CaptainPrefab, so an unknown value still
                // returns a prefab.
                default: return CaptainPrefab;
            }
        }
    }
}
