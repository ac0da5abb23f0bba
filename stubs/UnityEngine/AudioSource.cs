// Stand-in for the Unity engine (UnityEngine): audio sources, clips and the listener; they hold their settings and play nothing.
namespace UnityEngine
{
	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public float spatialBlend;
		public bool loop;
		public bool ignoreListenerPause;

		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public class AudioListener : Behaviour
	{
		public static bool pause;

		// Nothing is mixed, so the output is silence.
		public static void GetOutputData(float[] samples, int channel)
		{
			System.Array.Clear(samples, 0, samples.Length);
		}
	}
}
