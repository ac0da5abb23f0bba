/*
 * Mechanic that moves the actor along Direction for Duration seconds, either by scaling root
 * motion or through a coroutine that moves it each frame.
 */
using System.Collections;
using Branevia.SuperstarSoccer.Input;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Mechanics.Basic
{
	public class MoveCharacter : BaseMechanic
	{
		public AnimationEventTypes OnFinishEvent = AnimationEventTypes.None;
		public float Duration;
		public Vector3 Direction;
		public float Distance;
		public float RootMotionMultiplier = 0f;

		private float m_startTime;


		public float StartSpeed;
		public float TargetSpeed;

		public float Speed { get; private set; }

		protected override void CustomExecute()
		{
			// Normalizes the serialized field itself, so Distance and the speeds are world units
			// along a unit direction.
			Direction.Normalize ();

			// Constant-speed mode: a Distance of 3 over a Duration of 0.5 gives 6 units per
			// second; otherwise the speed is lerped every frame.
			if (TargetSpeed == 0)
			{
				Speed = Distance / Duration;
			}

			m_startTime = Time.time;

			// In root motion mode no coroutine runs; Update finishes the mechanic once Duration
			// has elapsed.
			if (Actor != null && RootMotionMultiplier > 0f)
			{
				Actor.RootMotionFactor = RootMotionMultiplier;
			}
			else
			{
				m_executeRoutine = StartCoroutine(ExecuteRoutine());
			}
		}

		private void FinishCheck()
		{
			if (Time.time - m_startTime > Duration)
			{
				Finish();
			}
		}

        private void Move(Vector3 p_movement)
        {
            // Without a movement component the transform is moved directly.
            if (Actor != null && Actor.CharacterMovement != null)
            {
                Actor.CharacterMovement.Move(p_movement, true);
            }
            else
            {
                transform.position += p_movement;
            }

        }

		private IEnumerator ExecuteRoutine()
		{
			float traveledTime = 0f;
			Vector3 moveVector = new Vector3 ();

			while (traveledTime < Duration)
			{
				traveledTime += Time.deltaTime;

				if (traveledTime > Duration)
				{
					// Clamped so that the lerp ends exactly at TargetSpeed.
					traveledTime = Duration;
				}

				if (TargetSpeed != 0f)
				{
					Speed = Mathf.Lerp (StartSpeed, TargetSpeed, traveledTime / Duration);
				}

				moveVector = Speed * Direction * Time.deltaTime;

				Move (moveVector);

				yield return null;
			}

			Finish ();
		}

		void Update()
		{
			if (RootMotionMultiplier > 0 && IsRunning)
			{
				FinishCheck();
			}
		}

		protected override void CustomFinish()
		{
			if (Actor != null)
			{
				// Restores the default factor in both modes.
				Actor.RootMotionFactor = 1f;
			}

			if (OnFinishEvent != AnimationEventTypes.None && Actor != null)
			{
				// Sends the configured event to listeners as if the animation had raised it.
				Actor.PlayerAnimation.DispatchAnimationEvent (OnFinishEvent, CharacterAction.None);
			}
		}

		public void Reset()
		{
			// Unity also calls a method named Reset in the editor when the component is added or
			// reset.
			Duration = 0f;
			Direction = Vector3.zero;
			Distance = 0f;
			OnFinishEvent = AnimationEventTypes.None;
			RootMotionMultiplier = 0f;
			Speed = 0f;
			StartSpeed = 0f; 
			TargetSpeed = 0f;
		}
	}
}
