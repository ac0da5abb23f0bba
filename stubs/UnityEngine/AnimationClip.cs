// Stand-in for the Unity engine (UnityEngine): AnimationClip (no curve data, so no length) and AnimationEvent.
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length { get { return 0f; } }
		public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
	}

	public class AnimationEvent
	{
		public string functionName { get; set; }
		public float time { get; set; }
		public string stringParameter { get; set; }
		public int intParameter { get; set; }
		public AnimatorStateInfo animatorStateInfo { get; internal set; }
		public AnimatorClipInfo animatorClipInfo { get; internal set; }
	}
}
