/*
 * Asset holding a 3 by 3 grid of goalkeeper defense animation samples indexed by jump direction
 * and jump height. Each sample records the prepare and recover durations and the pivot and root
 * motion node positions. ShowContent logs every cell, and GetSample reads one cell from the two
 * enum values.
 */
using UnityEngine;
using Branevia.SuperstarSoccer.AI;

namespace Branevia.SuperstarSoccer.Animation
{
	[CreateAssetMenu]
	public class DefenseAnimationData : ScriptableObject
	{
		public int Version;
		
		[SerializeField]
		public SampleArray[] Samples = new SampleArray[3];
		
		[System.Serializable]
		public class SampleArray
		{
			[SerializeField]
			public DefenseAnimationSample[] x = new DefenseAnimationSample[3];
		}
		
		[System.Serializable]
		public class DefenseAnimationSample
		{
			public float PrepareDuration;
			public float RecoverDuration;
			public Vector3 FuturePivotPosition;
			public Vector3 FutureRootMotionNodePosition;
			
			public string GetSampleContent()
			{
				return "PrepareDuration = " + PrepareDuration +
						"\nFuturePivotPosition = " + FuturePivotPosition +
						"\nFutureRootMotionNodePosition = " + FutureRootMotionNodePosition +
						"\nRecoverDuration = " + RecoverDuration;
			}
		}
		
		public void ShowContent()
		{
			Debug.Log("----- " + this.name + " Content:");
			
			if (Samples == null)
			{
				Debug.Log("No content.");
				return;
			}
			
			for (int i = 0; i < Samples.Length; ++i)
			{
				for (int j = 0; j < Samples[i].x.Length; ++j)
				{
					// Maps slot i back to enum value i - 1, the inverse of the +1 offset in
					// GetSample.
					Debug.Log("[" + (GoalKeeperAgent.JumpDirectionType)(i - 1) + ", " + (GoalKeeperAgent.JumpHeightType)(j - 1) + "]\n" + Samples[i].x[j].GetSampleContent());
				}
			}
		}
		
		public DefenseAnimationSample GetSample(GoalKeeperAgent.JumpDirectionType pJumpDirection, GoalKeeperAgent.JumpHeightType pJumpHeight)
		{
			// For example, a direction value of -1 with a height value of 1 reads Samples[0].x[2];
			// values outside -1 to 1 fall outside the arrays.
			return Samples[(int)pJumpDirection + 1].x[(int)pJumpHeight + 1];
		}
	}
}
