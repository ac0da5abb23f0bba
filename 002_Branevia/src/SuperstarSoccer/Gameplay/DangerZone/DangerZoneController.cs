/*
 * Tracks which half of the field is under attack, using the ball's position each frame, and
 * signals when an attack into a half begins. While the ball is outside the neutral box, an owner
 * from the team opposite the ball's half marks that half as DangerSide and dispatches
 * OnDangerZoneEntered once. Inside the box the mark is cleared when the threatened team owns the
 * ball or the ball sits in the other half. DangerSide is static, so all readers share one value.
 */
using UnityEngine;
using Branevia.SuperstarSoccer.Signals;
using Branevia.SuperstarSoccer.Match;
using GameplaySignals = Branevia.SuperstarSoccer.Signals.Gameplay;

namespace Branevia.SuperstarSoccer.Gameplay.DangerZone
{
    public class DangerZoneController : MonoBehaviour
    {
        public static FieldSide DangerSide = FieldSide.Undefined;

        public BoxCollider NeutralZone;
        private Bounds m_neutralZone;

        #region Unity Methods

        private void OnEnable()
        {
            // Bounds are cached on enable, so later changes to the collider are not seen.
            m_neutralZone = NeutralZone.bounds;
            DangerZoneController.DangerSide = FieldSide.Undefined;
        }

        private void Update()
        {
            if (m_neutralZone.Contains(Ball.Instance.transform.position))
            {
                HandleNeutralZone();
            }
            else
            {
                HandleDangerZone();
            }
        }

        #endregion // Unity Methods

        private void HandleNeutralZone()
        {
            if (Ball.Instance.Owner != null && DangerSide == Ball.Instance.Owner.Actor.Team)
            {
                DangerSide = FieldSide.Undefined;
            }

            switch (DangerSide)
            {
                case FieldSide.Left:
                    if (Ball.Instance.transform.position.x > 0)
                    {
                        DangerSide = FieldSide.Undefined;
                    }
                    break;
                case FieldSide.Right:
                    if (Ball.Instance.transform.position.x < 0)
                    {
                        DangerSide = FieldSide.Undefined;
                    }
                    break;
            }
        }

        private void HandleDangerZone()
        {
            // Negative x is the left half; a ball at x = -4 outside the box, owned by the opposite
            // team, sets DangerSide to Left, and the signal fires only when the value changes.
            FieldSide l_side = (Ball.Instance.transform.position.x < 0) ? FieldSide.Left : FieldSide.Right;
            if (DangerSide != l_side && Ball.Instance.Owner != null && Ball.Instance.Owner.Actor.Team == MatchEnums.GetOppositeTeam(l_side))
            {
                DangerSide = l_side;
                GameplaySignals.OnDangerZoneEntered.Dispatch(l_side);
            }
        }
    }
}
