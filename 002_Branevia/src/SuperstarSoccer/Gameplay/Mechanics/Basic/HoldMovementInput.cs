/*
 * Mechanic with no custom behavior; its only effect is the running state and animation event
 * subscription that BaseMechanic's Execute and Finish provide.
 */
using UnityEngine;
using Branevia.SuperstarSoccer.Gameplay;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Input;

namespace Branevia.SuperstarSoccer.Gameplay.Mechanics.Basic
{
	public class HoldMovementInput : BaseMechanic
	{
		#region Starting Methods
		override protected void CustomExecute ()
		{
		}
		#endregion

		#region Releasing Methods
		override protected void CustomFinish ()
		{
		}
		#endregion
	}
}
