/*
 * Adds nothing to StunOnActionSpecialMove; its behaviour is entirely inherited.
 */
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Balance.Mechanics;
using Branevia.SuperstarSoccer.Environment.Particles;
using Branevia.SuperstarSoccer.Signals;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Mechanics.SpecialMoves
{
    public class MordecaiSpecialMove : StunOnActionSpecialMove
    {
       
    }
}
