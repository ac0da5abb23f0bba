/*
 * Animator state behaviour that, on each update of its state, finds the parent CharacterActor and
 * fires AbortMechanic whenever the actor's current action is not listed in PermittedActions.
 */
using UnityEngine;
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Input;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Utilities;

public class CharacterActionValidator : StateMachineBehaviour
{
	public List<CharacterAction> PermittedActions;
	
	protected CharacterActor actor;
	
	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (actor == null)
		{
			// The actor is cached after the first successful lookup; while none is found, the
			// lookup is retried and an error is logged on every update.
			actor = animator.GetComponentInParent<CharacterActor>();
		}
		
		if (actor != null)
		{
			if (PermittedActions.Contains(actor.CurrentAction) == false)
			{
				animator.SetTrigger("AbortMechanic");
			}
		}
		else
		{
			DebugMessenger.LogError<CharacterActionValidator>("NO CHARACTERACTOR FOUND.", this);
		}
	}
}
