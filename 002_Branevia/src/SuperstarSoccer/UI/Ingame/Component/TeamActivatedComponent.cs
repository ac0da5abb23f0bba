/*
 * Each time it is enabled, keeps the GameObject active only if the local player controls the side
 * in TeamToActivateFor, and deactivates it otherwise.
 */
using Branevia.SuperstarSoccer.Match;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.Ingame.Component
{
    public class TeamActivatedComponent : MonoBehaviour
    {
        public FieldSide TeamToActivateFor;
        void OnEnable()
        {
            // && binds tighter than ||, so each side's check is grouped with its own control test.
            gameObject.SetActive( TeamToActivateFor == FieldSide.Left && MatchController.LeftTeamControl == TeamControl.LocalPlayer
                              || TeamToActivateFor == FieldSide.Right && MatchController.RightTeamControl == TeamControl.LocalPlayer );
        }
    }
}
