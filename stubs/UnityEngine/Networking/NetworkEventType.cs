// Stand-in for the Unity engine (UnityEngine): NetworkEventType and NetworkError, the events and errors of the low-level network transport.
namespace UnityEngine.Networking
{
	public enum NetworkEventType { DataEvent = 0, ConnectEvent = 1, DisconnectEvent = 2, Nothing = 3, BroadcastEvent = 4 }

	public enum NetworkError
	{
		Ok = 0,
		WrongHost = 1,
		WrongConnection = 2,
		WrongChannel = 3,
		NoResources = 4,
		Timeout = 6,
		MessageToLong = 7,
		WrongOperation = 8
	}
}
