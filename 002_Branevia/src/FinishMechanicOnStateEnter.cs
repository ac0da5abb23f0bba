/*
 * Animator state behaviour that dispatches a FinishMechanic event with CharacterAction.None
 * through the parent PlayerAnimation. Because it runs in OnStateUpdate, the event is sent on every
 * update once the layer is not transitioning.
 */
using UnityEngine;
using Branevia.SuperstarSoccer.Gameplay.Mechanics.Basic;
using Branevia.SuperstarSoccer.Input;
using Branevia.SuperstarSoccer.Utilities;
using Branevia.SuperstarSoccer.Animation;

public class FinishMechanicOnStateEnter : StateMachineBehaviour
{
	protected PlayerAnimation _playerAnimation;
	
	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (_playerAnimation == null)
		{
			_playerAnimation = animator.GetComponentInParent<PlayerAnimation>();
		}
		
		if (_playerAnimation != null)
		{
			// Skipping transition frames means the event only fires once the state is fully
			// active, and then again on each later frame it remains active.
			if (animator.IsInTransition(layerIndex) == false)
			{
				_playerAnimation.DispatchAnimationEvent(BaseMechanic.AnimationEventTypes.FinishMechanic, CharacterAction.None);
			}
		}
		else
		{
			DebugMessenger.LogError<FinishMechanicOnStateEnter>("NO PLAYERANIMATION FOUND.", this);
		}
	}
}
