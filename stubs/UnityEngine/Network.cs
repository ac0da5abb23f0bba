// Stand-in for the Unity engine (UnityEngine): legacy Network, answering only for this machine.
namespace UnityEngine
{
	public static class Network
	{
		public static NetworkPlayer player { get { return new NetworkPlayer(); } }
	}

	public struct NetworkPlayer
	{
		public string ipAddress { get { return "127.0.0.1"; } }
	}
}
