// A caller of the Behave library: designs a small library, saves and loads it, runs a tree of its
// own and serves it to a debug monitor on this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Behave.Assets;
using Behave.Debugger;
using Behave.Runtime;
using Action = Behave.Assets.Action;
using Tree = Behave.Assets.Tree;

namespace Behave.Example
{
	static class Program
	{
		static void Main()
		{
			// 1. Design: a patrol tree, a record in a collection, an agent blueprint; copy, delete, move.
			var library = new Library();
			// The first Add's return value receives the Alertness field, so the field lands
			// wherever Library.Add places it and not directly on the library.
			library.Add(new Collection("Guard")).Add(new Field("Alertness", library));
			var patrol = new Tree("Guard/Patrol", library);
			var root = new Sequence(patrol);
			// A connection with a null source marks root as the tree's base. Later code reaches
			// the root of this tree and of its copy through BaseConnection.To.
			patrol.BaseConnection = new Connection(null, root);
			// Add returns the child with its own type, so the Walk action can go straight into the
			// Parameter constructor; the Parameter object itself is not kept.
			new Parameter("target", Add(root, new Action(patrol) { Name = "Walk", Context = "on route" }));
			var pick = Add(root, new Selector(patrol));
			Add(pick, new Action(patrol) { Name = "Look" });
			Add(pick, new Action(patrol) { Name = "Rest" });
			library.Add(new AgentBlueprint("Guard")).Add(patrol);
			// Outline here prints Sequence(Walk Selector(Look Rest)).
			Console.WriteLine("1. designed   " + Outline(root));

			// The copy gets components of its own, because OutputComponent's copying constructor
			// copies each child. Deleting and moving inside the copy therefore leaves patrol
			// unchanged.
			var copy = new Tree(patrol.Name, patrol, library);
			var copyRoot = (OutputComponent)copy.BaseConnection.To;
			Component.Delete(copy.Components.OfType<Action>().Single(action => action.Name == "Rest"));
			// With two outputs [Walk, Selector], MoveForward on index 0 reinserts Walk at index 1,
			// giving [Selector, Walk].
			copyRoot.MoveForward(copyRoot.Output[0]);
			Component.Drag(copyRoot, new Behave.Assets.Point(0, 120));
			// After the move, Output[1] is Walk, so the printed Y is Walk's position once the root
			// has been dragged.
			Console.WriteLine("   copied as {0}, Rest deleted, Walk moved last, dragged to y={1}: {2}", copy.Name, copyRoot.Output[1].To.Position.Y, Outline(copyRoot));

			// 2. Save through the generated serializer into an asset, load, and save again.
			var asset = BehaveAsset.Create();
			asset.Data = Save(library);
			var loaded = Load(asset.Data);
			// Saving the loaded library a second time and comparing the bytes shows whether a
			// save, load and save round trip gives identical output.
			Console.WriteLine("2. saved {0} bytes; loaded trees {1}, records {2}; saved again: {3}", asset.Data.Length,
				string.Join(", ", loaded.Trees), string.Join(", ", loaded.Records), Save(loaded).SequenceEqual(asset.Data) ? "equal" : "DIFFERENT");
			Console.WriteLine("   loaded {0}; actions {1}; contexts {2}", Outline(loaded.Trees[0].BaseConnection.To),
				string.Join(", ", loaded.ActionNames), string.Join(", ", loaded.ContextNames));

			// 3. Run the compiled patrol for a guard 2 steps from its target.
			var guard = new Guard(2);
			// Traced through the Tick override and Guard, the three ticks give Running@Walk,
			// Running@Walk and Running@Look. Walk's two remaining steps return Running twice, then
			// Walk succeeds and Look's first tick runs.
			var run = new PatrolTree { Owner = guard };
			var results = new List<string>();
			for (int tick = 0; tick < 3; tick++)
				results.Add(run.Tick() + "@" + (PatrolTree.Actions)run.ActiveID);
			// The tree stopped while Look was Running, so Reset calls ResetAgent for Look and the
			// guard logs "reset Look".
			run.Reset();
			results.Add(string.Join(", ", guard.Log));
			// On this tick Walk succeeds, because its counter is already below zero, and Look's
			// second tick succeeds. The whole sequence returns Success@Look and m_Child goes back
			// to 0.
			results.Add(run.Tick() + "@" + (PatrolTree.Actions)run.ActiveID);
			Console.WriteLine("3. ticks: " + string.Join(", ", results));

			// 4. Serve the running tree to a monitor over loopback, announcing the service on loopback too.
			using (var announce = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
			{
				// Port 0 lets the system pick a free port. LocalEndPoint then gives the real
				// endpoint, and that endpoint is handed to Debugging as the place to send
				// announcements.
				announce.Bind(new IPEndPoint(IPAddress.Loopback, 0));
				// After 10 s with no datagram, Receive throws a SocketException instead of
				// blocking forever.
				announce.ReceiveTimeout = 10000;
				Debugging.BroadcastEndPoint = (IPEndPoint)announce.LocalEndPoint;
				// With Debugged set, TickAgent looks up monitor overrides and Tick reports each
				// tick through Debugging.Update(this).
				run.Debugged = true;
				Debugging.Register(run, guard);
				Debugging.VerifyService();
				var buffer = new byte[256];
				announce.Receive(buffer);
				// CreateMessage parses the second datagram from offset 0 for the byte count that
				// Receive returns. If some other message type arrives, the cast throws
				// InvalidCastException.
				var service = ((BroadcastAvailable)Interface.CreateMessage(buffer, 0, announce.Receive(buffer))).EndPoint;
				var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
				socket.Connect(service);
				var received = new List<string>();
				using (var monitor = new RemoteInterface(socket, (message, sender) => received.Add(message.GetType().Name)))
				{
					// Wait until the monitor has received the whole initial state, recognised by a
					// message whose type name is InitialStateEnd.
					Pump(monitor, () => received.Contains("InitialStateEnd"));
					// The override replaces Walk's result with Failure. Value is the integer form
					// of the BehaveResult.
					monitor.Send(new AddOverride { TreeID = run.ID, Name = "Walk", Value = (int)BehaveResult.Failure, Enabled = true });
					Pump(monitor, () => Debugging.HasOverride(run, "Walk"));
					// With the override in place, Walk fails and the sequence breaks at once, so
					// this tick returns Failure.
					Console.WriteLine("4. monitor at {0} received {1}; with its override Walk->Failure the tree ticks {2}", service, string.Join(", ", received), run.Tick());
				}
			}
		}

		/// <summary>
		/// Creating the Connection is what joins child to parent, as in OutputComponent's copying
		/// constructor. The generic return keeps the child's own type so calls can be chained.
		/// </summary>
		static T Add<T>(OutputComponent parent, T child) where T : Component
		{
			new Connection(parent, child);
			return child;
		}

		/// <summary>
		/// Builds a one-line outline recursively. Actions show their Name and other components
		/// their type name, and an OutputComponent lists its children in output order inside
		/// parentheses.
		/// </summary>
		static string Outline(Component component)
		{
			var action = component as Action;
			var output = component as OutputComponent;
			string name = action != null ? action.Name : component.GetType().Name;
			return output == null ? name : name + "(" + string.Join(" ", output.Output.Select(connection => Outline(connection.To))) + ")";
		}

		static byte[] Save(Library library)
		{
			using (var stream = new MemoryStream())
			{
				new Serializer().Serialize(stream, library);
				// ToArray copies the bytes out before the stream is disposed.
				return stream.ToArray();
			}
		}

		static Library Load(byte[] data)
		{
			using (var stream = new MemoryStream(data))
				return (Library)new Serializer().Deserialize(stream, null, typeof(Library));
		}

		static void Pump(RemoteInterface monitor, Func<bool> done)
		{
			// Pumps both ends every 10 ms: Debugging.Update serves the tree side and
			// monitor.Update reads the monitor side. The loop stops when done() is true or after
			// 10 s. A timeout returns silently, so the caller's next step runs on whatever state
			// exists at that point.
			for (var until = DateTime.Now.AddSeconds(10); !done() && DateTime.Now < until; System.Threading.Thread.Sleep(10))
			{
				Debugging.Update();
				monitor.Update();
			}
		}
	}

	/// <summary>
	/// The patrol as compiled code: Walk, then Look; each action ticks on the agent.
	/// </summary>
	class PatrolTree : Behave.Runtime.Tree
	{
		public enum Actions { Walk, Look }

		public bool Debugged;
		/// <summary>
		/// One tick forward per action id. A null entry makes TickAgent fall back to the agent's
		/// Tick.
		/// </summary>
		readonly TickForward[] m_Tick = new TickForward[2];
		/// <summary>
		/// Index of the child to tick next. It is kept across ticks while a child is Running, so
		/// the next tick resumes there.
		/// </summary>
		int m_Child;
		/// <summary>
		/// True when the previous tick ended Running. Init is then passed as false, and Reset knows
		/// that a child needs resetting.
		/// </summary>
		bool m_Running;

		public override int[] SupportedActions { get { return new[] { 0, 1 }; } }
		public override int DataSize { get { return 0; } }
		public override float Frequency { get { return 1f; } }
		public override string Name { get { return "Guard/Patrol"; } }
		public override Type LibraryActions { get { return typeof(Actions); } }
		public override bool DebugAvailable { get { return Debugged; } }
		/// <summary>
		/// Only tick forwards are accepted; init and reset forwards are refused by returning false.
		/// </summary>
		public override bool SetInitForward(int id, TickForward init) { return false; }
		/// <summary>
		/// The id must be 0 or 1, the indices of m_Tick.
		/// </summary>
		public override bool SetTickForward(int id, TickForward tick) { m_Tick[id] = tick; return true; }
		public override bool SetResetForward(int id, ResetForward reset) { return false; }
		public override void ReflectForwards(object target) { ReflectForwards(target, 0, "Walk"); ReflectForwards(target, 1, "Look"); }
		public override void ResetForwards(object target = null) { Array.Clear(m_Tick, 0, 2); }

		public override BehaveResult Tick(IAgent agent, Behave.Runtime.Tree sender, object data)
		{
			ActiveAgent = agent;
			BehaveResult result = BehaveResult.Success;
			while (m_Child < 2)
			{
				ActiveComponent = m_Child + 1;
				// Init is true only when the previous tick did not end Running.
				result = TickAgent(m_Child, !m_Running, this, string.Empty, 0f);
				if (result != BehaveResult.Success) break;
				m_Child++;
			}
			m_Running = result == BehaveResult.Running;
			// Success or Failure ends the pass, so the next tick starts again at Walk.
			if (!m_Running) m_Child = 0;
			if (Debugged) Debugging.Update(this);
			return result;
		}

		public override BehaveResult TickAgent(int id, bool init, Behave.Runtime.Tree sender, string stringParameter, float floatParameter)
		{
			ActiveID = id;
			string name = ((Actions)id).ToString();
			// A monitor override for this action name takes precedence over both the forward and
			// the agent.
			if (Debugged && Debugging.HasOverride(this, name)) return Debugging.GetOverride(this, name);
			return m_Tick[id] != null ? m_Tick[id](sender) : ActiveAgent.Tick(sender);
		}

		public override void Reset(IAgent agent, Behave.Runtime.Tree sender, object data)
		{
			// The agent is told to reset only when a child was left Running. That child's id is
			// passed through ActiveID.
			if (m_Running) ResetAgent(m_Child, sender, string.Empty, 0f);
			m_Child = 0;
			m_Running = false;
		}

		public override void ResetAgent(int id, Behave.Runtime.Tree sender, string stringParameter, float floatParameter)
		{
			ActiveID = id;
			Owner.Reset(sender);
		}
	}

	/// <summary>
	/// A guard that walks one step per tick towards its target, then looks around for two ticks.
	/// </summary>
	class Guard : IAgent
	{
		public List<string> Log = new List<string>();
		int m_Steps, m_Looks;

		public Guard(int steps) { m_Steps = steps; }

		public BehaveResult Tick(Behave.Runtime.Tree sender)
		{
			// Look alternates between results: an even count returns Running and an odd one
			// Success. Each call increments the counter.
			if (sender.ActiveID == (int)PatrolTree.Actions.Look) return m_Looks++ % 2 == 0 ? BehaveResult.Running : BehaveResult.Success;
			// The post-decrement returns Running while steps remain. With 2 steps the results are
			// Running, Running, then Success. The counter keeps falling below zero, and Walk
			// succeeds every time after that.
			return m_Steps-- > 0 ? BehaveResult.Running : BehaveResult.Success;
		}

		public void Reset(Behave.Runtime.Tree sender) { Log.Add("reset " + (PatrolTree.Actions)sender.ActiveID); }
		/// <summary>
		/// Always picks the first id given; an empty array throws IndexOutOfRangeException.
		/// </summary>
		public int SelectTopPriority(Behave.Runtime.Tree sender, params int[] IDs) { return IDs[0]; }
	}
}
