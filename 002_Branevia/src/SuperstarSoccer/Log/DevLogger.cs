using UnityEngine;

namespace Branevia.SuperstarSoccer.Log
{
	/// <summary>
	/// Developer trace: formatted messages reach the console only in development builds.
	/// </summary>
	public static class DevLogger
	{
		public static void Log(string p_format, params object[] p_args)
		{
			if (Debug.isDebugBuild)
				Debug.LogFormat(p_format, p_args);
		}
	}
}
