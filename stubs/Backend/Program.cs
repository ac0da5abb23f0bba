// Stand-in for the game's backend: the program, serving the backend root of the game's client config
// (002_Branevia/Data/assets/client_config.json) on 127.0.0.1 until it is stopped.
using System;
using System.IO;
using System.Text.Json.Nodes;
using System.Threading;

namespace Backend
{
	public static class Program
	{
		public static void Main()
		{
			JsonNode config = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "client_config.json")));
			using (Server server = new Server(config["backend"]["rootEndpoint"].GetValue<string>()))
			{
				Console.WriteLine("Backend stand-in serving " + server.Root + " (Ctrl+C stops it)");
				Thread.Sleep(Timeout.Infinite);
			}
		}
	}
}
