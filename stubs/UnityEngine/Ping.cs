// Stand-in for the Unity engine (UnityEngine): Ping; nothing is sent, so a ping never completes.
namespace UnityEngine
{
	public sealed class Ping
	{
		public Ping(string address) { }

		public bool isDone { get { return false; } }
		public int time { get { return -1; } }

		public void DestroyPing() { }
	}
}
