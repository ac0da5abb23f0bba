/*
 * Runs each job of the Behave library end to end: editing a design tree, editing and tracing
 * utility graphs, saving and loading a library, running a compiled tree with forwards, and
 * monitoring it over loopback sockets. Designs come from Patrol, and runtime runs come from
 * PatrolRun driven by a ScriptedAgent. Save and Load are shared with RuleTests, which checks the
 * bytes they produce. The monitor test points Debugging.BroadcastEndPoint at a local UDP socket
 * before VerifyService starts the static debugger service, and it stops that service in a finally
 * block so no later test inherits it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Behave.Assets;
using Behave.Debugger;
using Behave.Runtime;
using Xunit;
using Action = Behave.Assets.Action;
using Tree = Behave.Assets.Tree;

namespace Behave.Tests
{
	/// <summary>
	/// One test per job the library offers.
	/// </summary>
	public class JobTests
	{
		[Fact]
		public void DesignModelIsBuiltCopiedEditedAndSplit()
		{
			var design = new Patrol();
			Assert.True(design.Tree.Valid);
			// There are nine components: the sequence root, Walk, the priority selector, Flee, the
			// reference to Rest, the parallel, the repeater, Look and the empty selector. Sit
			// belongs to the Rest tree and is not counted.
			Assert.Equal(9, design.Tree.Components.Count);
			Assert.Equal(new[] { "Walk", "Flee", "Look" }, design.Tree.Components.OfType<Action>().Select(a => a.Name));

			// Copy: the whole tree under a unique name, with its own components and parameter.
			var copy = new Tree("Patrol", design.Tree, design.Library);
			// The name Patrol is already taken in the library, so the copy gets the first free
			// numbered name.
			Assert.Equal("Patrol1", copy.Name);
			Assert.Equal(9, copy.Components.Count);
			var copyRoot = (Sequence)copy.BaseConnection.To;
			Assert.NotSame(design.Root, copyRoot);
			Assert.Equal(new[] { typeof(Action), typeof(PrioritySelector), typeof(Parallel) }, copyRoot.Output.Select(c => c.To.GetType()));
			Assert.Equal(new[] { "Flee", "Rest" }, ((PrioritySelector)copyRoot.Output[1].To).Output.Select(c => c.To is Action ? ((Action)c.To).Name : ((Reference)c.To).Target.Name));
			Assert.Equal(design.Choose.OutputNames, ((PrioritySelector)copyRoot.Output[1].To).OutputNames);
			Assert.Equal("target", copy.Parameters.Single().Name);

			// Delete: the component leaves the tree and its parent's outputs.
			var copyWalk = (Action)copyRoot.Output[0].To;
			Component.Delete(copyWalk);
			// This is 9 - 1 = 8 components, and the copy's root drops from three outputs to two.
			// The design tree is untouched.
			Assert.Equal(8, copy.Components.Count);
			Assert.Equal(2, copyRoot.Output.Count);
			Assert.Null(copyWalk.Input);

			// Move: dragging the root drags its whole subtree; outputs reorder.
			Component.Drag(design.Root, new Behave.Assets.Point(10, 5));
			Assert.All(design.Tree.Components.Where(c => !c.Dangling), c => Assert.Equal(new Behave.Assets.Point(10, 5), c.Position));
			// Before this call the root's outputs are [Walk, Choose, Both]. Moving Walk forward
			// puts it at index 1, giving [Choose, Walk, Both], so Choose sits at index 0 for the
			// split below.
			design.Root.MoveForward(design.Walk.Input);
			Assert.Same(design.Walk, design.Root.Output[1].To);

			// Split: the priority selector and its children become a tree of their own, referenced
			// in their old place.
			var formed = Component.FormNewTree(design.Choose);
			Assert.Equal("NewTree1", formed.Name);
			// The three are the selector, Flee and the reference to Rest.
			Assert.Equal(3, formed.Components.Count);
			var reference = (Reference)design.Root.Output[0].To;
			Assert.Same(formed, reference.Target);
			// The new reference takes the selector's position, which was set by the drag above.
			Assert.Equal(new Behave.Assets.Point(10, 5), reference.Position);
			Assert.Equal(new Behave.Assets.Point(0, Component.kDefaultYPosition), formed.BaseConnection.To.Position);
			Assert.DoesNotContain(design.Flee, design.Tree.Components);
			// The count is 9 - 3 moved out + 1 new reference = 7.
			Assert.Equal(7, design.Tree.Components.Count);
			Assert.True(design.Tree.Valid && formed.Valid);
		}

		[Fact]
		public void UtilityGraphIsCopiedEditedAndTraced()
		{
			var design = new Patrol();
			var graph = new UtilityGraph("Threat", design.Library);
			// The graph's shape is an operator root with a constant and a gate; the gate holds a
			// constant and a record node that targets Alert.
			var sum = new OperatorNode(null, graph);
			new ConstantNode(sum, graph);
			var gate = new GateNode(sum, graph);
			new ConstantNode(gate, graph);
			new RecordNode(gate, graph) { Target = design.Alert };

			// Copy: record nodes keep their targets.
			var copy = new UtilityGraph("Threat", graph, design.Library);
			// Root child 1 is the gate, and the gate's child 1 is the record node.
			Assert.Same(design.Alert, ((RecordNode)((GateNode)((OperatorNode)copy.Root).Children[1]).Children[1]).Target);
			Assert.True(copy.Valid);

			// Edit: reordering children and changing the precision mark the graph for saving.
			foreach (CombineNode node in new CombineNode[] { sum, gate })
			{
				// The flag is cleared before every edit, so each assertion sees only the mark made
				// by that one edit.
				graph.IsDirty = false;
				Assert.True(node.MoveBack(node.Children[0]));
				Assert.True(graph.IsDirty);
				graph.IsDirty = false;
				Assert.True(node.MoveForward(node.Children[0]));
				Assert.True(graph.IsDirty);
			}
			graph.IsDirty = false;
			gate.Precision = 3;
			Assert.True(graph.IsDirty);

			// Trace: curves driving each other in a cycle don't reference a record outside it.
			var a = new UtilityCurve("a", design.Library);
			var b = new UtilityCurve("b", design.Library);
			a.Driver = b;
			b.Driver = a;
			// The call has to return rather than follow a → b → a forever.
			Assert.False(a.References(design.Alert));
		}

		[Fact]
		public void LibrarySavesIntoAnAssetAndLoadsBackEqual()
		{
			var design = new Patrol();
			var asset = BehaveAsset.Create();
			asset.Data = Save(design.Library);

			var loaded = Load(asset.Data);
			// Saving, loading and saving again gives identical bytes, so the round trip loses and
			// reorders nothing.
			Assert.Equal(asset.Data, Save(loaded));
			Assert.Equal(new[] { "Rest", "Patrol" }, loaded.Trees.Select(t => t.Name));
			// The loaded trees keep Patrol's creation order, so Rest is index 0 and Patrol is
			// index 1.
			var tree = loaded.Trees[1];
			Assert.Equal(design.Tree.Components.Select(c => c.GetType()), tree.Components.Select(c => c.GetType()));
			Assert.All(tree.Components, c => Assert.Same(tree, c.Tree));
			Assert.Equal("target", tree.Parameters.Single().Name);
			// Components[1] is Walk, the component that owns the parameter.
			Assert.Same(tree.Components[1], tree.Parameters.Single().Component);
			Assert.True(tree.Valid);
			// The action names come from both trees: Sit from Rest and the others from Patrol.
			// They are sorted so that only the set of names is compared, not its order.
			Assert.Equal(new[] { "Flee", "Look", "Sit", "Walk" }, loaded.ActionNames.OrderBy(n => n));
		}

		[Fact]
		public void RuntimeTreeTicksResetsAndForwards()
		{
			// Each agent tick uses up one result from this script, in order.
			var agent = new ScriptedAgent(BehaveResult.Running, BehaveResult.Success, BehaveResult.Running, BehaveResult.Success, BehaveResult.Success, BehaveResult.Failure);
			var tree = new PatrolRun { Owner = agent };

			// On tick 1, Walk gets Running and stays started. On tick 2, Walk is ticked without
			// init and gets Success; then Look starts and gets Running, so ActiveID ends on Look.
			Assert.Equal(BehaveResult.Running, tree.Tick());
			Assert.Equal(BehaveResult.Running, tree.Tick());
			Assert.Equal((int)PatrolRun.Actions.Look, tree.ActiveID);
			// Only the started action, Look, is reset (logging "reset Look"), and the run rewinds
			// to Walk.
			tree.Reset();
			// Walk and Look each take Success here, using up two script entries. The last entry,
			// Failure, goes to Walk on the next Tick.
			Assert.Equal(BehaveResult.Success, tree.TickContinuously());
			Assert.Equal(BehaveResult.Failure, tree.Tick());
			Assert.Equal(new[] { "tick Walk", "tick Walk", "tick Look", "reset Look", "tick Walk", "tick Look", "tick Walk" }, agent.Log);

			// Forwards: an action class takes Look, methods found by name take Walk.
			var look = new LookAction();
			Assert.False(tree.SetForwards((int)PatrolRun.Actions.Walk, look));
			Assert.True(tree.SetForwards((int)PatrolRun.Actions.Look, look));
			// ReflectForwards binds TickWalk to Walk by its name; Look keeps the action class that
			// was set for it above.
			tree.ReflectForwards(look);
			// Walk's forward returns Success, then Look starts: its init forward and its tick
			// forward both give Running.
			Assert.Equal(BehaveResult.Running, tree.Tick());
			tree.Reset();
			Assert.Equal(new[] { "tick Walk", "init Look", "tick Look", "reset Look" }, look.Log);
			// The agent took no further calls, because every call went to the forwards.
			Assert.Equal(7, agent.Log.Count);
		}

		[Fact]
		public void MonitorOnLoopbackSeesTheTreeAndItsCommandsTakeEffect()
		{
			using (var announce = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
			{
				// Port 0 lets the system choose a free port. The service announces itself there
				// because BroadcastEndPoint is set before VerifyService.
				announce.Bind(new IPEndPoint(IPAddress.Loopback, 0));
				// With this timeout, a missing announcement fails with a socket exception after 10
				// s instead of hanging the test.
				announce.ReceiveTimeout = 10000;
				Debugging.BroadcastEndPoint = (IPEndPoint)announce.LocalEndPoint;
				var agent = new ScriptedAgent(BehaveResult.Running, BehaveResult.Running, BehaveResult.Running);
				var tree = new PatrolRun { Owner = agent, Debugged = true };
				Debugging.Register(tree, agent);
				try
				{
					Assert.True(Debugging.VerifyService());

					// The service announces itself (length datagram, then message) on loopback.
					var buffer = new byte[1024];
					Assert.Equal(4, announce.Receive(buffer));
					int length = announce.Receive(buffer);
					var service = ((BroadcastAvailable)Interface.CreateMessage(buffer, 0, length)).EndPoint;
					Assert.True(IPAddress.IsLoopback(service.Address));

					var received = new List<ProtocolMessage>();
					var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
					socket.Connect(service);
					using (var monitor = new RemoteInterface(socket, (message, sender) => received.Add(message)))
					{
						// The initial state arrives in order: the agent, the tree, the tree's
						// state, the agent's trees, and then the end marker.
						Pump(monitor, () => received.OfType<InitialStateEnd>().Any());
						Assert.Equal(new[] { typeof(AddAgent), typeof(AddTree), typeof(UpdateTree), typeof(AddAgentTrees), typeof(InitialStateEnd) }, received.Select(m => m.GetType()));
						Assert.Equal(new[] { "Walk", "Look" }, received.OfType<AddTree>().Single().LibraryActionNames);

						// Walk takes Running from the script, so the update that follows names
						// component 1.
						Assert.Equal(BehaveResult.Running, tree.Tick());
						Pump(monitor, () => received.Count > 5);
						Assert.Equal(1, ((UpdateTree)received[5]).ActiveComponentID);

						// Override Walk to succeed and break on Look (component 2).
						monitor.Send(new AddOverride { TreeID = tree.ID, Name = "Walk", Value = (int)BehaveResult.Success, Enabled = true });
						monitor.Send(new AddBreakPoint { TreeID = tree.ID, ComponentID = 2 });
						Pump(monitor, () => Debugging.ShouldBreak(tree, 2));
						Assert.True(Debugging.HasOverride(tree, "Walk"));
						// Walk's override gives Success without asking the agent. The breakpoint
						// on Look then stops the loop at component 2 with Running, so the agent's
						// log still holds only the first tick.
						Assert.Equal(BehaveResult.Running, tree.Tick());
						Assert.Equal(2, tree.ActiveComponent);
						Assert.Single(agent.Log);
						Pump(monitor, () => received.Count > 6);
						Assert.Equal(2, ((UpdateTree)received[6]).ActiveComponentID);

						// Updates for an override or breakpoint that doesn't exist are dropped; the
						// next command still takes effect.
						monitor.Send(new UpdateOverride { TreeID = tree.ID, Name = "Missing", Value = (int)BehaveResult.Failure, Enabled = true });
						monitor.Send(new UpdateBreakPoint { TreeID = tree.ID, ComponentID = 9, Enabled = true });
						monitor.Send(new UpdateBreakPoint { TreeID = tree.ID, ComponentID = 2, Enabled = false });
						Pump(monitor, () => !Debugging.ShouldBreak(tree, 2));
					}

					// Stopping the service and verifying it again starts it anew: it announces
					// itself and a new monitor connects.
					Debugging.StopService();
					while (announce.Available > 0) announce.Receive(buffer);
					// The drain loop just above discards datagrams still queued from the first
					// service, so the next Receive reads the new service's announcement.
					Assert.True(Debugging.VerifyService());
					Assert.Equal(4, announce.Receive(buffer));
					length = announce.Receive(buffer);
					received.Clear();
					socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
					socket.Connect(((BroadcastAvailable)Interface.CreateMessage(buffer, 0, length)).EndPoint);
					using (var monitor = new RemoteInterface(socket, (message, sender) => received.Add(message)))
						Pump(monitor, () => received.OfType<InitialStateEnd>().Any());
				}
				finally
				{
					// This runs even when an assertion fails, so the static service does not
					// outlive the test.
					Debugging.StopService();
				}
			}
		}

		/// <summary>
		/// Pump drives both ends by calling their Update every 10 ms, for up to 10 s, until done
		/// holds. The final assert fails the test if the wait timed out.
		/// </summary>
		static void Pump(RemoteInterface monitor, Func<bool> done)
		{
			for (var until = DateTime.Now.AddSeconds(10); !done() && DateTime.Now < until; System.Threading.Thread.Sleep(10))
			{
				Debugging.Update();
				monitor.Update();
			}
			Assert.True(done());
		}

		/// <summary>
		/// Serializes the library into a byte array; Load below turns such bytes back into a
		/// Library.
		/// </summary>
		internal static byte[] Save(Library library)
		{
			using (var stream = new MemoryStream())
			{
				new Serializer().Serialize(stream, library);
				return stream.ToArray();
			}
		}

		internal static Library Load(byte[] data)
		{
			using (var stream = new MemoryStream(data))
				return (Library)new Serializer().Deserialize(stream, null, typeof(Library));
		}

		/// <summary>
		/// Acts as a forward target. Init, Tick and Reset serve the Look action, and TickWalk is
		/// the method that ReflectForwards binds to Walk by name. Each method logs its call so the
		/// tests can check the order of calls.
		/// </summary>
		class LookAction : IActionClass
		{
			public List<string> Log = new List<string>();
			public bool OnForward(Behave.Runtime.Tree sender) { return sender.ActiveID == (int)PatrolRun.Actions.Look; }
			public BehaveResult Init(Behave.Runtime.Tree sender) { Log.Add("init Look"); return BehaveResult.Running; }
			public BehaveResult Tick(Behave.Runtime.Tree sender) { Log.Add("tick Look"); return BehaveResult.Running; }
			public void Reset(Behave.Runtime.Tree sender) { Log.Add("reset Look"); }
			public BehaveResult TickWalk(Behave.Runtime.Tree sender) { Log.Add("tick Walk"); return BehaveResult.Success; }
		}
	}
}
