/*
 * Watches ball ownership changes and recognises steals: a new owner whose team differs from the
 * ball's previous owning team, when that previous team is known. It also looks up a per-level
 * boost duration using the current level of the FieryBallSystem on the same GameObject.
 */
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Characters;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Signals;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.FieryBall
{
    public class FieryBallSteal : MonoBehaviour
    {
        /// <summary>
        /// One entry per fire level, indexed by the current level.
        /// </summary>
        public List<float> BoostDurationList;
        private FieryBallSystem m_fieryBall;

        private void Awake()
        {
            m_fieryBall = GetComponent<FieryBallSystem>();
        }

        private void OnEnable()
        {
            Signals.Gameplay.OnBallOwnerSet.AddListener(OnBallOwnerSet);
        }

        private void OnDisable()
        {
            Signals.Gameplay.OnBallOwnerSet.RemoveListener(OnBallOwnerSet);
        }


        private float GetBoostDuration()
        {
            if (BoostDurationList.Count > 0)
            {
                // The level is clamped into the list's range, so levels past the last entry reuse
                // it. With three entries, level 5 reads index 2. An empty list gives 0.
                return BoostDurationList[Mathf.Clamp(m_fieryBall.CurrentFireLevel, 0, BoostDurationList.Count - 1)];
            }

            return 0f;
        }

        private void OnBallOwnerSet(BallOwner p_owner, bool p_networkEvent)
        {
            // A null owner is not a steal, and neither is a regain by the same team or a first
            // touch while the previous team is Undefined.
            bool stolenBall = p_owner != null &&
                p_owner.Team != Ball.Instance.PreviousOwnerTeam &&
                Ball.Instance.PreviousOwnerTeam != FieldSide.Undefined;

            if (stolenBall)
            {
                switch (CharacterInfoFacade.GetCharacterRole(p_owner.Actor.Model))
                {
                    case CharacterRole.Offensive:
                    {
                        break;
                    }
                    case CharacterRole.Playmaker:
                    {
                        break;
                    }
                    case CharacterRole.Defensive:
                    {
                        break;
                    }
                }
            }
        }
    }
}
