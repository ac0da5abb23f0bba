// Stand-in for the Unity engine (UnityEngine): AsyncOperation, finished by EngineLoop at the start of a frame.
using System;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal Action m_Finish;

		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}
}
