// Stand-in for the Unity engine (UnityEngine): animator controllers, override controllers and their clip pairs.
namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
	}

	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		public AnimationClipPair[] clips = new AnimationClipPair[0];
	}

	public class AnimationClipPair
	{
		public AnimationClip originalClip;
		public AnimationClip overrideClip;
	}
}
