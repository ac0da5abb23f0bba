using UnityEngine;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Animation;
using Branevia.SuperstarSoccer.Environment;
using Branevia.SuperstarSoccer.Match;
using strange.extensions.signal.impl;

namespace Branevia.SuperstarSoccer.Signals
{
	/// <summary>
	/// Aggregations for the world state
	/// </summary>
	public static class Environment
	{
		//	OnSceneTrigger signal - used between triggers and gameplay items
		public static Signal<SceneTrigger,SceneTriggerData> OnSceneTrigger = new Signal<SceneTrigger, SceneTriggerData>();
		//	OnAnimationSignal - animation interjections specific in character animator states
		public static Signal<AnimationSignal, AnimatorStateInfo> OnAnimationSignal = new Signal<AnimationSignal, AnimatorStateInfo>();

		//	OnGameplayCameraActivate and OnGameplayDeactivate
		public static Signal OnGameplayCameraActivate = new Signal();
		/// <summary>
		/// Paired with OnGameplayCameraActivate. Listeners should treat the two as on and off
		/// toggles.
		/// </summary>
		public static Signal OnGameplayCameraDeactivate = new Signal();

		//	OnBallHitGoalPost signal - is either right or left sides -> events generated from GoalTrigger.cs
		public static Signal<FieldSide> OnBallHitGoalPost = new Signal<FieldSide>();

		//	OnBallHitWall signal - when the ball hits the wall (Wall position x?)
		public static Signal<float> OnBallHitWall = new Signal<float>();//1st param - radius

		//	OnBallHitGround signal - when ball hits the ground (bounces) returns ball transform.position.y
		public static Signal<float> OnBallHitGround = new Signal<float>();//1st param - radius

		// OnBallHit Character
		/// Radius
		/// CharacterActor - CharacterActor
		public static Signal<float, CharacterActor> OnBallHitCharacter = new Signal<float, CharacterActor>();//1st param - radius
	}
}
