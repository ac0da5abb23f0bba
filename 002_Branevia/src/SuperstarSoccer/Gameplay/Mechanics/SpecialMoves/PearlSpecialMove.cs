/*
 * Weapon special move that also swaps the character's animator override while it runs. The
 * override is applied after the base execution starts and removed before the base finish runs, so
 * setup and teardown happen in mirrored order.
 */
using Branevia.SuperstarSoccer.Actor;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Mechanics.SpecialMoves {
    public class PearlSpecialMove : WeaponSpecialMove {
        [Header("Config")]
        public AnimatorOverrideController SpecialAnimatorOverride;
        [Header("Mechanics")]
        public AnimatorOverrideMechanic AnimatorOverride;

        protected override void CustomExecute() {
            base.CustomExecute();

            AnimatorOverride.OverrideController = SpecialAnimatorOverride;
            AnimatorOverride.Execute(false);
        }

        protected override void CustomFinish() {
            AnimatorOverride.Finish();

            base.CustomFinish();
        }
    }
}
