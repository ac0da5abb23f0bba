using System;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay
{
	/// <summary>
	/// Predicts a free rigidbody's flight by stepping it the way the physics engine does: each
	/// fixed step adds gravity, then damps the velocity by the linear drag, then moves. Collisions
	/// are ignored, so the ball flies on through the ground.
	/// </summary>
	public static class PhysXPrediction
	{
		[Serializable]
		public struct TrajectorySample
		{
			public Vector3 Position;
			/// <summary>
			/// Seconds from now until the ball is at Position.
			/// </summary>
			public float PositionTime;
		}

		/// <summary>
		/// Predictions give up after this many seconds of flight.
		/// </summary>
		public const float MaxPredictionTime = 10f;

		public static TrajectorySample GetTrajectorySampleAtTime(Vector3 p_position, Vector3 p_velocity, float p_drag, float p_time)
		{
			TrajectorySample sample = new TrajectorySample { Position = p_position };
			while (sample.PositionTime < p_time)
			{
				// The last step is shortened to land on the asked time.
				Step(ref sample, ref p_velocity, p_drag, Mathf.Min(Time.fixedDeltaTime, p_time - sample.PositionTime));
			}
			return sample;
		}

		/// <summary>
		/// Where and when the ball comes down to the ground plane (y = 0).
		/// </summary>
		public static TrajectorySample GetTrajectorySampleAtGround(Vector3 p_position, Vector3 p_velocity, float p_drag)
		{
			return GetTrajectorySampleOnFallingY(p_position, p_velocity, p_drag, 0f);
		}

		/// <summary>
		/// Where and when the ball, on its way down, reaches the height p_y. A ball already falling
		/// below it gives the current position; one whose top stays below it gives the top.
		/// </summary>
		public static TrajectorySample GetTrajectorySampleOnFallingY(Vector3 p_position, Vector3 p_velocity, float p_drag, float p_y)
		{
			TrajectorySample sample = new TrajectorySample { Position = p_position };
			while (!(p_velocity.y <= 0f && sample.Position.y <= p_y) && sample.PositionTime < MaxPredictionTime)
			{
				TrajectorySample previous = sample;
				Step(ref sample, ref p_velocity, p_drag, Time.fixedDeltaTime);
				if (p_velocity.y <= 0f && previous.Position.y > p_y && sample.Position.y <= p_y)
				{
					// Crossed within this step: interpolate to the exact height.
					float t = (previous.Position.y - p_y) / (previous.Position.y - sample.Position.y);
					sample.Position = Vector3.Lerp(previous.Position, sample.Position, t);
					sample.PositionTime = Mathf.Lerp(previous.PositionTime, sample.PositionTime, t);
					break;
				}
			}
			return sample;
		}

		/// <summary>
		/// The sample whose ground (XZ) position comes closest to p_point. Drag slows all axes alike,
		/// so the ground track is a straight line and the distance only falls, then rises.
		/// </summary>
		public static TrajectorySample GetTrajectorySampleOnClosestXZPosition(Vector3 p_position, Vector3 p_velocity, float p_drag, Vector3 p_point)
		{
			TrajectorySample sample = new TrajectorySample { Position = p_position };
			float distance = XZDistance(p_position, p_point);
			while (sample.PositionTime < MaxPredictionTime)
			{
				TrajectorySample next = sample;
				Step(ref next, ref p_velocity, p_drag, Time.fixedDeltaTime);
				float nextDistance = XZDistance(next.Position, p_point);
				if (nextDistance >= distance)
				{
					break;
				}
				sample = next;
				distance = nextDistance;
			}
			return sample;
		}

		private static void Step(ref TrajectorySample p_sample, ref Vector3 p_velocity, float p_drag, float p_deltaTime)
		{
			p_velocity += Physics.gravity * p_deltaTime;
			p_velocity *= Mathf.Max(0f, 1f - p_drag * p_deltaTime);
			p_sample.Position += p_velocity * p_deltaTime;
			p_sample.PositionTime += p_deltaTime;
		}

		private static float XZDistance(Vector3 p_a, Vector3 p_b)
		{
			p_a.y = 0f;
			p_b.y = 0f;
			return Vector3.Distance(p_a, p_b);
		}
	}
}
