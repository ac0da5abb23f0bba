/*
 * Fills the palm and catch DefenseAnimationData assets by sampling the goalkeeper model's Animator
 * one second after being enabled, then disables itself. For each reaction type it builds a 3 by 3
 * grid over jump direction and height. For each cell it forces the Animator into the prepare state
 * and then the defense state to read their lengths and the ball pivot and root motion node
 * positions. It then returns the Animator to the state it was in before sampling.
 */
using UnityEngine;
using Branevia.SuperstarSoccer.AI;
using Branevia.SuperstarSoccer.Characters;

namespace Branevia.SuperstarSoccer.Animation
{
	public class DefenseAnimationDataImporter : MonoBehaviour
	{
		public CharacterModelInfo ModelReference;
		public DefenseAnimationData PalmAnimationData;
		public DefenseAnimationData CatchAnimationData;
		
		private float _startTimer;
		
		private void OnEnable()
		{
			// Reset on each enable, so re-enabling the component samples again one second later.
			_startTimer = 1.0f;
		}
		
		private void Update()
		{
			_startTimer -= Time.deltaTime;
			
			if (_startTimer <= 0.0f)
			{
				UpdateAnimationDatas();
				// Disabling stops Update, so sampling runs once per enable.
				this.enabled = false;
			}
		}
		
		private void UpdateAnimationDatas()
		{
			// Replaces each asset's whole Samples array.
			PalmAnimationData.Samples = GetDefenseAnimationSamples(ModelReference, GoalKeeperAgent.DefenseReactionType.Palm);
			CatchAnimationData.Samples = GetDefenseAnimationSamples(ModelReference, GoalKeeperAgent.DefenseReactionType.Catch);
			PalmAnimationData.ShowContent();
			CatchAnimationData.ShowContent();
		}
		
		private DefenseAnimationData.SampleArray[] GetDefenseAnimationSamples(CharacterModelInfo pModelReference, GoalKeeperAgent.DefenseReactionType pDefenseReaction)
		{
			DefenseAnimationData.SampleArray[] atSamples = new DefenseAnimationData.SampleArray[3];
			
			for (int i = 0; i < atSamples.Length; ++i)
			{
				atSamples[i] = new DefenseAnimationData.SampleArray();
				atSamples[i].x = new DefenseAnimationData.DefenseAnimationSample[3];
				
				for (int j = 0; j < atSamples[i].x.Length; ++j)
				{
					// The offsets i - 1 and j - 1 map slots 0 to 2 onto the enum values GetSample
					// expects, the inverse of its +1 offset.
					atSamples[i].x[j] = GetDefenseAnimationSample(pModelReference, pDefenseReaction, (GoalKeeperAgent.JumpDirectionType)(i - 1), (GoalKeeperAgent.JumpHeightType)(j - 1));
				}
			}
			
			return atSamples;
		}
		
		private static DefenseAnimationData.DefenseAnimationSample GetDefenseAnimationSample(CharacterModelInfo pModelReference, GoalKeeperAgent.DefenseReactionType pDefenseReaction, GoalKeeperAgent.JumpDirectionType pJumpDirection, GoalKeeperAgent.JumpHeightType pJumpHeight)
		{
			DefenseAnimationData.DefenseAnimationSample tDefenseAnimationSample = new DefenseAnimationData.DefenseAnimationSample();
			Animator tAnimator = pModelReference.GetComponent<Animator>();
			// The current state is captured first so it can be restored at the end.
			AnimatorStateInfo tStateInfo = tAnimator.GetCurrentAnimatorStateInfo(0);
			string tBaseDefenseName = (pDefenseReaction == GoalKeeperAgent.DefenseReactionType.Catch) ? "catch" : "palm";
			string tDefensePrepareName = tBaseDefenseName + " defense prepare";
			// Catch builds "catch defense prepare" and "catch defense recover"; palm builds "palm
			// defense prepare" and "palm defense fall".
			string tDefenseName = tBaseDefenseName + " defense" + ((pDefenseReaction == GoalKeeperAgent.DefenseReactionType.Catch) ? " recover" : " fall");
			
			tAnimator.SetBool("Catch", pDefenseReaction == GoalKeeperAgent.DefenseReactionType.Catch);
			tAnimator.SetFloat("JumpDirection", (float)pJumpDirection);
			tAnimator.SetFloat("JumpHeight", (float)pJumpHeight);
			// Update(0) applies the Play call and parameters without advancing time, so the state
			// length and transforms read afterwards reflect the new state at its first frame.
			tAnimator.Play(tDefensePrepareName, 0, 0.0f); tAnimator.Update(0.0f);
			tDefenseAnimationSample.PrepareDuration = tAnimator.GetCurrentAnimatorStateInfo(0).length;
			
			tAnimator.Play(tDefenseName, 0, 0.0f); tAnimator.Update(0.0f);
			// Transform.position is in world space, so these are world positions at the start of
			// the defense state.
			tDefenseAnimationSample.FuturePivotPosition = pModelReference.GetGoalkeeperBallPivot(pJumpDirection, pJumpHeight).position;
			tDefenseAnimationSample.FutureRootMotionNodePosition = pModelReference.RootMotionNode.position;
			tDefenseAnimationSample.RecoverDuration = tAnimator.GetCurrentAnimatorStateInfo(0).length;
			
			// Returns the Animator to the captured state and normalized time, so sampling leaves
			// the model's pose as it found it.
			tAnimator.Play(tStateInfo.shortNameHash, 0, tStateInfo.normalizedTime); tAnimator.Update(0.0f);
			return tDefenseAnimationSample;
		}
	}
}
