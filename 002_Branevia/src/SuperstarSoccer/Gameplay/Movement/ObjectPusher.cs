/*
 * Pushes transforms along the ground plane with coroutines that run on one lazily created hidden
 * host object. Each push starts at full speed and decelerates so that it stops after the requested
 * distance. A static map from transform to its running routine ensures that a new push on the same
 * target stops the previous one first. Targets with a NavMeshAgent are moved by warping the agent;
 * other targets are moved by setting their position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Branevia.Utilities;

namespace Branevia.SuperstarSoccer.Gameplay.Movement
{
	public class ObjectPusher : MonoBehaviour 
	{
		private static Dictionary<Transform, IEnumerator> m_pushRoutines = new Dictionary<Transform, IEnumerator>();
		private static ObjectPusher _instance;

		private static ObjectPusher m_instance
		{
			get
			{
				// The host is created on first use and again whenever the previous one has been
				// destroyed.
				if (_instance == null)
				{
					_instance = new GameObject("_Proxy for ObjectPusher").AddComponent<ObjectPusher>();
				}
				
				return _instance;
			}
		}
		
		public static void PushTargetAwayFromPoint(Transform p_target, Vector3 p_pushOrigin, float p_speed, 
		                                           float p_distance, float p_speedToMoveAgain = 0)
		{
			var pushDirection = p_target.position - p_pushOrigin;
			
			// If the target sits almost on the origin, no direction can be derived, so a random
			// one is used. Its height is then flattened like any other direction.
			if (pushDirection.sqrMagnitude < .01f)
			{
				pushDirection = Random.onUnitSphere;
			}
			
			pushDirection.y = 0;
			pushDirection.Normalize();
			
			PushTargetInDirection(p_target, pushDirection, p_speed, p_distance, p_speedToMoveAgain);
		}
		
		public static void PushTargetToPoint(Transform p_target, Vector3 p_pushDestination, float p_speed, 
		                                     float p_speedToMoveAgain = 0)
		{
			var pushDirection = p_pushDestination - p_target.position;
			pushDirection.y = 0;
			
			var pushDistance = pushDirection.magnitude;
			pushDirection.Normalize();
			
			PushTargetInDirection(p_target, pushDirection, p_speed, pushDistance, p_speedToMoveAgain);
		}

		public static void PushTargetInDirection(
			Transform p_target, Vector3 p_pushDirection, float p_speed,
			float p_distance, float p_speedToMoveAgain = 0)
		{
			var transform = p_target.transform;
			
			// Stopping the old routine first means two pushes never move the same target at once.
			if (m_pushRoutines.ContainsKey(transform))
			{
				m_instance.StopCoroutine(m_pushRoutines[transform]);
			}
			
			var routine = PushRoutine(p_target, p_pushDirection, p_speed, p_distance, p_speedToMoveAgain);
			m_pushRoutines[transform] = routine;
			m_instance.StartCoroutine(routine);
		}
		
		private static IEnumerator PushRoutine(
			Transform p_target, Vector3 p_pushDirection, float p_speed,
			float p_distance, float p_speedToMoveAgain)
		{
			const float pushMultiplier = 1f;

			var speed = pushMultiplier * p_speed;
			var distance = p_distance / pushMultiplier;
			
			// Uses the constant deceleration that brings a body from speed v to rest over distance
			// d, a = v²/(2d). Example: speed 7 and distance 3 give about 8.17 per second², and the
			// push stops after about 0.86 s. A zero distance makes the deceleration infinite, so
			// the target moves one frame's step and the loop ends.
			var pushAcceleration = speed * speed / (2f * distance);
			
			var navMeshAgent = p_target.GetComponent<NavMeshAgent>();
			
			var currentSpeed = speed;
			
			// The loop also ends once the target is destroyed, because Unity reports destroyed
			// objects as null.
			while (currentSpeed > .001f && p_target != null)
			{
				var newPosition = p_target.position + p_pushDirection * currentSpeed * Time.deltaTime;
				
				if (navMeshAgent != null)
				{
					// Warping keeps the agent's internal position consistent with the move.
					// Setting the transform directly would be overridden by the agent.
					navMeshAgent.Warp(newPosition);
					navMeshAgent.enabled = true;
				}
				else
				{
					p_target.position = newPosition;
				}
				
				currentSpeed -= pushAcceleration * Time.deltaTime;
				
				yield return null;
			}
		}
	}
}
