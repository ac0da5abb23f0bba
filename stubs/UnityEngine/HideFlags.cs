// Stand-in for the Unity engine (UnityEngine): HideFlags (kept on objects, no effect).
using System;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags
	{
		None = 0,
		HideAndDontSave = 61
	}
}
