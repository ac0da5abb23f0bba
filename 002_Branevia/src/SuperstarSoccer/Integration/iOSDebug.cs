/*
 * Log hands each message to IOS_DebugLog, whose body is empty here.
 */
namespace Branevia.SuperstarSoccer.Integration {
	public static class iOSDebug {
		private static void IOS_DebugLog(string p_message) {
		}

		public static void Log(string p_message) {
			IOS_DebugLog(p_message);
		}
	}
}
