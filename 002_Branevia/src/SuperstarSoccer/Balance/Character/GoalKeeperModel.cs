/*
 * Holds tunable goalkeeper settings as a ScriptableObject asset. Header attributes group the
 * fields in the inspector into movement, defense, defense chance, palm and tackle sections.
 * CreateAssetMenu lets instances be created from the editor's Create menu, and the initializers
 * give a new asset its starting values.
 */
using UnityEngine;
using Branevia.SuperstarSoccer.Balance.Common;

namespace Branevia.SuperstarSoccer.Balance.Character
{
	[CreateAssetMenu]
	public class GoalKeeperModel : ScriptableObject
	{
		#region Movement 

		[Header("Movement")]
		public float WalkSpeed = 0.324f;
		public float FastWalkSpeed = 2.5f;
		public float RunSpeed = 5f;
		public float JumpSpeed = 10f;
		public float DistanceFromGoal = 0.3f;

		#endregion

		#region Defense

		[Header("Defense")]
		public float LimitToNotMove = 0.3f;
		public float WillRunAfter = 2f;

		public float MaxJumpDistance = 10f;
		public float MaxJumpSpeed = 10f;
		public float MaxJumpHeight = 1.5f;

		public float LowBallHeight = 0.3f;
		public float HighBallHeight = 1.2f;

		public float MaxRunDistanceFromGoal = 10f;
		public float ChaseChance = 0.2f;

		[Header("Defense Chance")]
		public float BaseDefenseChance = 1.0f;
		public float HighBallDefenseChance = 1.0f;
		public float PalmDefenseChanceRange = 0.75f;

		public float PenaltyPerJumpDistanceUnit = 0.015f;
		public float PenaltyPerShootStrengthPoint = 0.003f;
		public float MinBallSpeedForDefense = 8f;

		/// <summary>
		/// This field has no initializer, so a new asset starts at 0.
		/// </summary>
		public float DefenseRecoveryDuration;

		#endregion

		#region Palm

		[Header("Palm")]
		public float ImpactAbsorption = 0.7f;
		public float PalmFailImpactAbsorption = 0.9f;
		/// <summary>
		/// A new asset starts with this set to false.
		/// </summary>
		public bool PalmFailOnlyOnCenter;
		public float JumpStunDuration = 1.0f;

		#endregion

		#region Tackle

		[Header("Tackle")]
		public float MinDistanceToTackleCharacter = 1.25f;
		public float MinDistanceToTackleBall = 0.2f;
		public float MaxDistanceToTackleBall = 0.1f;
		public float TackleSpeedMultiplier = 1.2f;
		public float TacklePredictionFactor = 0.5f;

		#endregion
	}
}
