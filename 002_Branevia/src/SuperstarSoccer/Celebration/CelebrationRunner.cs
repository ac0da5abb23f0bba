/*
 * Plays a posed goal celebration at a scene-placed point. Points register into a shared static
 * list; Celebrate drops destroyed or inactive ones, picks a random point that lists the
 * character's model, and starts a coroutine on the single runner instance. The coroutine takes
 * input and AI control away and moves the character onto the point. It waits first for the point's
 * own animation, then for the flying-ball transition callback. It then puts the character back
 * where it stood and hands control back. m_isCelebrating and m_logoAnimationFinished are runner
 * state shared by that coroutine and the public members.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Input;
using Branevia.SuperstarSoccer.Network;
using Branevia.SuperstarSoccer.Signals;
using Branevia.SuperstarSoccer.UI.Common.Controller;
using Branevia.Utilities;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Celebration
{
	public class CelebrationRunner : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake, and every static entry point starts its coroutine on this instance, so one
		/// runner must be awake in the scene before Celebrate is called.
		/// </summary>
		private static CelebrationRunner m_instance;

		public float DistanceToChangePoint;

		[Header("Testing")]
		public CelebrationPoint TestPoint;

		public CharacterActor TestCharacter;

		public bool TestCelebrationNow;

		public float CharacterTurnSpeed = 200f;

		private bool m_isCelebrating;

		private bool m_logoAnimationFinished;

		/// <summary>
		/// Static so points can register independently of the runner; it is emptied when the runner
		/// is disabled, so points registered earlier must register again afterwards.
		/// </summary>
		private static List<CelebrationPoint> m_points = new List<CelebrationPoint>();

		/// <summary>
		/// Scratch list reused by GetRandomPoint and cleared on each call, so no new list is
		/// allocated per celebration.
		/// </summary>
		private static List<CelebrationPoint> m_tempPoints = new List<CelebrationPoint>();

		public static bool IsCelebrating => m_instance.m_isCelebrating;

		private void Awake()
		{
			m_instance = this;
		}

		private void OnDisable()
		{
			m_points.Clear();
		}

		private IEnumerator CelebrateRoutineForPath_unused(CelebrationPath p_path, CharacterActor p_character)
		{
			m_isCelebrating = true;
			InputManager.InputEnabled = false;
			bool wasControlledByAI = p_character.ControlledByCharacterAI;
			p_character.ControlledByCharacterAI = false;
			if (p_path.Length >= 2)
			{
				Transform characterTransform = p_character.transform;
				Transform cameraTransform = p_path.CelebrationCamera.transform;
				p_path.CelebrationCamera.gameObject.SetActive(true);
				characterTransform.position = p_path.Points[0].position;
				characterTransform.forward = (p_path.Points[1].position - p_path.Points[0].position).normalized;
				Vector3 movementDirection = characterTransform.forward;
				for (int i = 0; i < p_path.Length - 1; i++)
				{
					int fromIndex = i;
					int toIndex = i + 1;
					Vector3 targetPoint = p_path.Points[toIndex].position;
					while (Vector3.Distance(characterTransform.position, targetPoint) > DistanceToChangePoint)
					{
						Vector3 directionToTarget = (targetPoint - characterTransform.position).normalized;
						if (Vector3.Angle(movementDirection, directionToTarget) > 0.1f)
						{
							float maxRadians = CharacterTurnSpeed * Mathf.Deg2Rad * Time.deltaTime;
							movementDirection = Vector3.RotateTowards(movementDirection, directionToTarget, maxRadians, 0f);
						}
						Vector3 moveTargetPosition = characterTransform.position + movementDirection.normalized;
						p_character.CharacterMovement.MoveTowardsPosition(moveTargetPosition, 0f);
						float distanceFrom = Vector3.Distance(characterTransform.position, p_path.Points[fromIndex].position);
						float distanceTo = Vector3.Distance(characterTransform.position, p_path.Points[toIndex].position);
						float factor = distanceFrom / (distanceFrom + distanceTo);
						Camera fromCamera = p_path.Cameras[fromIndex];
						Camera toCamera = p_path.Cameras[toIndex];
						cameraTransform.position = Vector3.Lerp(fromCamera.transform.position, toCamera.transform.position, factor);
						cameraTransform.rotation = Quaternion.Lerp(fromCamera.transform.rotation, toCamera.transform.rotation, factor);
						p_path.CelebrationCamera.fieldOfView = Mathf.Lerp(fromCamera.fieldOfView, toCamera.fieldOfView, factor);
						yield return null;
					}
				}
				p_character.CharacterMovement.StopMovingTowardsPosition();
				p_character.CharacterMovement.InputDirection = Vector3.zero;
				p_character.PlayerAnimation.CelebrationPoseActive = true;
				yield return new WaitForSeconds(1.2f);
				FlyingBallController.PlayTransition(delegate
				{
					m_logoAnimationFinished = true;
				});
				while (!m_logoAnimationFinished)
				{
					yield return null;
				}
				m_logoAnimationFinished = false;
				p_character.PlayerAnimation.CelebrationPoseActive = false;
				p_path.CelebrationCamera.gameObject.SetActive(false);
			}
			p_character.ControlledByCharacterAI = wasControlledByAI;
			InputManager.InputEnabled = true;
			m_isCelebrating = false;
		}

		public void CelebrateForPath_unused(CelebrationPath p_path, CharacterActor p_characte)
		{
			StartCoroutine(CelebrateRoutineForPath_unused(p_path, p_characte));
		}

		private IEnumerator CelebrateRoutine(CelebrationPoint p_point, CharacterActor p_character)
		{
			// The signal goes out first, before input and AI are switched off.
			Signals.Match.OnGoalPoseCelebration.Dispatch(p_character);
			m_isCelebrating = true;
			InputManager.InputEnabled = false;
			// The AI flag is saved so that the end of the routine restores it instead of forcing
			// it on or off.
			bool wasControlledByAI = p_character.ControlledByCharacterAI;
			p_character.ControlledByCharacterAI = false;
			p_character.CharacterMovement.StopMovingTowardsPosition();
			p_character.CharacterMovement.InputDirection = Vector3.zero;
			// Ends the running-around celebration from CharacterCelebration, so its Update stops
			// steering the character once it is teleported.
			p_character.Celebration.StopCelebration();
			// Position and rotation are captured before the teleport and written straight back to
			// the transform at the end, so the character resumes exactly where it stood.
			Vector3 p_oldCharPos = p_character.transform.position;
			Quaternion p_oldCharRot = p_character.transform.rotation;
			p_character.Teleport(p_point.transform.position);
			p_character.PlayerAnimation.LockOnDirection(p_point.transform.forward);
			p_character.Mechanics.InterruptAllMechanics();
			p_character.PlayerAnimation.CelebrationPoseActive = true;
			p_point.Animate();
			// Polled once per frame until the point reports that its animation is done.
			while (p_point.IsAnimating)
			{
                yield return null;
			}
			// The flag is set either by this callback or by TriggerLogoTransition, whichever comes
			// first.
			FlyingBallController.PlayTransition(delegate
			{
				m_logoAnimationFinished = true;
			});
			while (!m_logoAnimationFinished)
			{
				yield return null;
			}
			// The flag is reset before the restore so the next celebration waits for its own
			// transition instead of passing straight through.
			m_logoAnimationFinished = false;
			p_character.PlayerAnimation.CelebrationPoseActive = false;
			p_character.transform.position = p_oldCharPos;
			p_character.transform.rotation = p_oldCharRot;
			p_character.PlayerAnimation.UnlockDirection();
			p_point.Hide();
			p_character.ControlledByCharacterAI = wasControlledByAI;
			InputManager.InputEnabled = true;
			m_isCelebrating = false;
		}

		private static CelebrationPoint GetRandomPoint(CharacterActor p_character)
		{
			m_tempPoints.Clear();
			for (int i = 0; i < m_points.Count; i++)
			{
				// A point is a candidate only if its CompatibleCharacters list contains this
				// character's model.
				if (m_points[i].CompatibleCharacters.Contains(p_character.Model))
				{
					m_tempPoints.Add(m_points[i]);
				}
			}
			return m_tempPoints.GetRandomItem();
		}

		public static void Celebrate(CharacterActor p_character)
		{
			// Destroyed points compare equal to null under Unity's == overload, and inactive ones
			// are dropped as well, so a point that was switched off stays out until it registers
			// again.
			m_points.RemoveAll((CelebrationPoint pt) => pt == null || !pt.gameObject.activeInHierarchy);
			CelebrationPoint randomPoint = GetRandomPoint(p_character);
			// A null choice starts nothing, and the character gets no posed celebration.
			if (randomPoint != null)
			{
				Celebrate(randomPoint, p_character);
			}
		}

		public static void Celebrate(CelebrationPoint p_point, CharacterActor p_character)
		{
			// There is no IsCelebrating check here; only the test path in Update guards against
			// overlapping runs.
			m_instance.StartCoroutine(m_instance.CelebrateRoutine(p_point, p_character));
		}

		public static void RegisterPoint(CelebrationPoint p_point)
		{
			// There is no duplicate check, so a point registered twice is twice as likely to be
			// picked.
			m_points.Add(p_point);
		}

		public void TriggerLogoTransition()
		{
			// Lets outside code end the wait for the transition callback early.
			m_logoAnimationFinished = true;
		}

		private void Update()
		{
			// Inspector toggle that is cleared at once, so each tick starts at most one test run.
			if (TestCelebrationNow)
			{
				TestCelebrationNow = false;
				if (!m_isCelebrating)
				{
					Celebrate(TestPoint, TestCharacter);
				}
			}
		}
	}
}
