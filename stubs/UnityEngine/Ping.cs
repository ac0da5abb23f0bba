// Stand-in for the Unity engine (UnityEngine): Ping. An address of this machine gets an ICMP echo, and the ping completes
// with its round-trip time; nothing leaves the machine, so a ping to any other address never completes.
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class Ping
	{
		volatile bool m_Done;
		int m_Time = -1;

		public Ping(string address)
		{
			IPAddress ip;
			if (!IPAddress.TryParse(address, out ip) || !(IPAddress.IsLoopback(ip) || NetworkInterface.GetAllNetworkInterfaces().Any(n => n.GetIPProperties().UnicastAddresses.Any(a => a.Address.Equals(ip)))))
				return;
			new System.Net.NetworkInformation.Ping().SendPingAsync(ip, 1000).ContinueWith(echo =>
			{
				if (echo.Status == TaskStatus.RanToCompletion && echo.Result.Status == IPStatus.Success)
				{
					m_Time = (int)echo.Result.RoundtripTime;
					m_Done = true;
				}
			});
		}

		public bool isDone { get { return m_Done; } }
		public int time { get { return m_Time; } }

		public void DestroyPing() { }
	}
}
