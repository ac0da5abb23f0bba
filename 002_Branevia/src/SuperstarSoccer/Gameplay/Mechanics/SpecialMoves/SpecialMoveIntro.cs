/*
 * Runs a paused intro before a special move. Start records the actor, announces the intro, pauses
 * time and sends the camera to the actor. When the camera arrives, the actor's animators switch to
 * unscaled time so the intro animation plays during the pause. The FinishMechanic animation event
 * then restores normal animation, fires the special move, unpauses and clears the actor; the
 * static actor allows one intro at a time.
 */
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Gameplay.Camera;
using Branevia.SuperstarSoccer.Gameplay.Mechanics.Basic;
using Branevia.SuperstarSoccer.Gameplay.PowerUps;
using Branevia.SuperstarSoccer.Input;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Signals;
using Branevia.SuperstarSoccer.Utilities;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Mechanics.SpecialMoves
{
	public class SpecialMoveIntro
	{
		private static CharacterActor _activatingActor;
		
		public static bool IsRunning
		{
			get { return _activatingActor != null; }
		}

		public static void Start( CharacterActor pSpecialMoveActor )
		{
			// A second Start during an intro is ignored, so the first actor's sequence runs to
			// completion.
			if ( _activatingActor != null )
			{
				return;
			}

			_activatingActor = pSpecialMoveActor;

			Signals.Gameplay.OnSpecialMoveIntro.Dispatch( pSpecialMoveActor );

			TimescaleManager.Pause( true );

			CameraManager.MoveToTarget( pSpecialMoveActor.transform );
			// AddOnce fires the handler only on the next arrival.
			CameraManager.OnTargetReached.AddOnce( HandleCameraReachingTarget );
		}

		private static void HandleCameraReachingTarget()
		{
			_activatingActor.PlayerAnimation.SetAnimatorsUpdateModes( AnimatorUpdateMode.UnscaledTime );
			_activatingActor.PlayerAnimation.AnimationEvent.AddListener( OnIntroAnimationFinished );
			_activatingActor.CurrentAction = CharacterAction.SpecialMoveIntro;
		}

		private static void OnIntroAnimationFinished( BaseMechanic.AnimationEventTypes pEventType ,CharacterAction pOriginCharacterAction )
		{
			// Other animation events that arrive during the intro are ignored.
			if ( pEventType != BaseMechanic.AnimationEventTypes.FinishMechanic )
			{
				return;
			}

			_activatingActor.PlayerAnimation.AnimationEvent.RemoveListener( OnIntroAnimationFinished );
			_activatingActor.PlayerAnimation.SetAnimatorsUpdateModes( AnimatorUpdateMode.Normal );

			_activatingActor.Mechanics.SpecialMove();

			TimescaleManager.Unpause();
			
			_activatingActor = null;
		}
	}
}
