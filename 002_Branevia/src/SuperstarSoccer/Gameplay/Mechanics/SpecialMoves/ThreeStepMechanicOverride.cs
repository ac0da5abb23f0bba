/*
 * Holds a target and an override ThreeStepMechanic set in the Inspector; its own execute and
 * finish hooks have empty bodies.
 */
using Branevia.SuperstarSoccer.Gameplay.Mechanics.Basic;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Mechanics.SpecialMoves
{
	public class ThreeStepMechanicOverride : BaseMechanic 
	{
		public ThreeStepMechanic TargetMechanic;
		public ThreeStepMechanic OverrideMechanic;

		private ThreeStepMechanic m_originalMechanic;

		protected override void CustomExecute ()
		{}

		protected override void CustomFinish ()
		{}
	}
}
