/*
 * A special move that stuns on contact like its base class and also swaps the character's
 * animations: execution applies the configured override controller after the base setup, and
 * finishing removes it before the base teardown.
 */
using Branevia.SuperstarSoccer.Gameplay.Mechanics.Basic;
using Branevia.SuperstarSoccer.Input;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Mechanics.SpecialMoves
{
	public class StevenSpecialMove : StunOnActionSpecialMove
	{
		[Header( "Config" )]
		public AnimatorOverrideController SpecialAnimatorOverride;

		[Header( "Mechanics" )]
		public AnimatorOverrideMechanic AnimatorOverride;

		protected override void CustomExecute()
		{
			base.CustomExecute();

			AnimatorOverride.OverrideController = SpecialAnimatorOverride;
			AnimatorOverride.Execute( false );
		}

		protected override void CustomFinish()
		{
			AnimatorOverride.Finish();

			base.CustomFinish();
		}
	}
}
