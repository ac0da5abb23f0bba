// Stand-in for the Unity engine (UnityEngine): Random, Unity's global random numbers (float ranges inclusive, int ranges exclusive of max).
namespace UnityEngine
{
	public static class Random
	{
		static System.Random s_Random = new System.Random();

		// 0 to 1, both included.
		public static float value { get { return s_Random.Next(0x800000) / (float)0x7FFFFF; } }

		public static float Range(float min, float max) { return min + (max - min) * value; }

		public static int Range(int min, int max)
		{
			if (min == max)
				return min;
			if (min < max)
				return (int)(min + (long)(s_Random.NextDouble() * ((long)max - min)));
			return (int)(min - (long)(s_Random.NextDouble() * ((long)min - max)));
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					float sqr = v.sqrMagnitude;
					if (sqr > 1E-06f && sqr <= 1f)
						return v / Mathf.Sqrt(sqr);
				}
			}
		}
	}
}
