/*
 * Checks the rules the jobs rely on. These cover the serializer's bytes against a protobuf-net
 * model built from the contract attributes, the object references rebuilt on load, output
 * reordering with wrap-around and the subtype rules for outputs, dirty-flag propagation, name
 * cleaning and uniqueness, and the debugger's length-prefixed framing over TCP. Each test builds a
 * fresh Patrol design or its own sockets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Behave.Assets;
using Behave.Debugger;
using ProtoBuf.Meta;
using Xunit;
using Action = Behave.Assets.Action;
using Record = Behave.Assets.Record;
using Tree = Behave.Assets.Tree;

namespace Behave.Tests
{
	/// <summary>
	/// The rules the jobs rest on.
	/// </summary>
	public class RuleTests
	{
		[Fact]
		public void SerializerFollowsTheContractsAndKeepsReferences()
		{
			var design = new Patrol();
			byte[] saved = JobTests.Save(design.Library);

			// The generated serializer writes what the contract attributes (subtype keys, field
			// numbers, references) describe.
			using (var stream = new MemoryStream())
			{
				// A model built only from the contract attributes has to write the same bytes as
				// the library's Serializer.
				RuntimeTypeModel.Create().Serialize(stream, design.Library);
				Assert.Equal(stream.ToArray(), saved);
			}

			// Saving packs and then restores the design: the missing record is null again.
			Assert.Equal(new Record[] { design.Alert, null }, design.Choose.OutputRecords);

			var loaded = JobTests.Load(saved);
			var tree = loaded.Trees[1];
			// Components follow creation order: 0 is the root, 1 Walk, 2 the selector, 3 Flee and
			// 4 the reference to Rest.
			var choose = (PrioritySelector)tree.Components[2];
			Assert.Same(loaded.Records[0], choose.OutputRecords[0]);
			Assert.Null(choose.OutputRecords[1]);
			// The selector and the collection hold the same record object, not two copies of it.
			Assert.Same(loaded.Records[0], loaded.Collections[0].Records[0]);
			Assert.Same(loaded, loaded.Collections[0].m_Library);
			Assert.Same(loaded.Trees[0], ((Reference)tree.Components[4]).Target);
			Assert.Same(tree, loaded.m_AgentBlueprints[0].SupportedTrees[0]);
			// Each loaded connection appears in its parent's output list, so links run both ways.
			Assert.All(tree.Components.Where(c => c.Input.From != null), c => Assert.Contains(c.Input, c.Input.From.Output));
			Assert.Same(tree.BaseConnection, tree.Components[0].Input);
		}

		[Fact]
		public void OutputsMoveWithWrapAroundAndFollowTheirSubtypeRules()
		{
			var design = new Patrol();
			var a = design.Root.Output[0];
			var b = design.Root.Output[1];
			var c = design.Root.Output[2];
			// MoveBack moves an output toward the front and wraps from first to last, so [a, b, c]
			// becomes [b, c, a]. MoveForward moves the other way and wraps from last to first.
			Assert.True(design.Root.MoveBack(a));
			Assert.Equal(new[] { b, c, a }, design.Root.Output);
			Assert.True(design.Root.MoveForward(a));
			Assert.Equal(new[] { a, b, c }, design.Root.Output);
			Assert.True(design.Root.MoveForward(c));
			Assert.Equal(new[] { c, a, b }, design.Root.Output);
			// The call is refused because the connection is not one of the root's outputs.
			Assert.False(design.Root.MoveBack(design.Rest.BaseConnection));

			// A priority selector's names and records move and go with their outputs.
			var flee = design.Flee.Input;
			// Flee is first of the selector's two outputs, so moving it back wraps it to the end.
			Assert.True(design.Choose.MoveBack(flee));
			Assert.Equal(new[] { "PriorityOutput2", "PriorityOutput1" }, design.Choose.OutputNames);
			Assert.Equal(new Record[] { null, design.Alert }, design.Choose.OutputRecords);
			// Removing ToRest's connection also drops its name slot, leaving one output.
			Assert.True(design.Choose.RemoveOutput(design.ToRest.Input));
			Assert.Equal(new[] { flee }, design.Choose.Output);
			Assert.Equal(new[] { "PriorityOutput1" }, design.Choose.OutputNames);

			// A decorator takes a single output.
			var second = new Connection(design.Again, new Action(design.Tree));
			Assert.Equal(new[] { design.Look.Input }, design.Again.Output);
			Assert.Same(design.Look.Input, design.Again.SelectedOutput);
			Assert.DoesNotContain(second, design.Again.Output);

			// Dirty state clears down the outputs and nested changes report up through them.
			design.Root.IsDirty = false;
			// Clearing the root's flag also cleared Look's, three levels down.
			Assert.False(design.Look.IsDirty || design.Root.IsDirty);
			design.Look.Position = new Behave.Assets.Point(3, 4);
			// Look's change marks its repeater and every parent up to the root.
			Assert.True(design.Again.IsDirty && design.Root.IsDirty);

			// The tree reports its root's changes too.
			design.Tree.IsDirty = false;
			Assert.False(design.Tree.IsDirty);
			design.Root.Invert = true;
			Assert.True(design.Tree.IsDirty);
		}

		[Fact]
		public void NamesAreCleanedAndKeptUnique()
		{
			// As the expected value shows, spaces, '-' and '!' are dropped, and '_' is put before
			// the leading digit.
			Assert.Equal("_2walkto", Library.CleanName("2 walk-to!"));
			// Spaces are removed, and the empty segment between the two slashes is dropped.
			Assert.Equal("Units/Soldier/Patrol1", Library.CleanPathName("Units/ Soldier //Patrol 1"));

			var design = new Patrol();
			design.Walk.Name = "Walk home";
			design.Walk.Context = "at night";
			design.Tree.Name = "Guards/Night patrol";
			// That name now belongs to the Patrol tree, so the rename does not take and Rest keeps
			// its name.
			design.Rest.Name = "Guards/Nightpatrol";
			Assert.Equal(new[] { "Walkhome", "atnight", "Guards/Nightpatrol", "Rest" }, new[] { design.Walk.Name, design.Walk.Context, design.Tree.Name, design.Rest.Name });

			Assert.Equal("Rest1", design.Library.GetUniqueTreeName("Rest"));
			new Tree(design.Library.UniqueTreeName, design.Library);
			// Creating NewTree1 moves the next free name on to NewTree2.
			Assert.Equal("NewTree2", design.Library.UniqueTreeName);
			Assert.Equal("Alert1", Record.Copy(null, design.Alert, design.Library).Name);
			Assert.Equal("NewRecord1", design.Library.UniqueRecordName);
			// The IDs are 0 for Rest, 1 for Patrol and 2 for NewTree1.
			Assert.Equal(2, design.Library.TreeID(design.Library.Trees.Last()));
		}

		[Fact]
		public void FramesAreLengthPrefixedPingsAreEmptyAndNegativeLengthsClose()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var raw = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			raw.Connect((IPEndPoint)listener.LocalEndpoint);
			var received = new List<ProtocolMessage>();
			// AcceptSocket returns the server end of the raw client's connection, which the
			// interface under test wraps.
			using (var remote = new RemoteInterface(listener.AcceptSocket(), (message, sender) => received.Add(message)))
			{
				// A message larger than the receive buffer, a ping and a nested message in one write.
				var data = Enumerable.Range(0, 3000).Select(i => (byte)i).ToArray();
				var frames = new MemoryStream();
				Frame(frames, new AddTree { ID = 7, Name = "Patrol", AssetData = data, LibraryActionNames = new[] { "Walk" } }.GetBytes());
				// An empty frame is a ping and delivers no message, so only two messages arrive.
				Frame(frames, new byte[0]);
				Frame(frames, new UpdateTree { ID = 7, ActiveComponentID = 2, SubtreeUpdate = new UpdateTree { ID = 8, ActiveComponentID = 1 } }.GetBytes());
				raw.Send(frames.ToArray());
				for (int i = 0; i < 500 && received.Count < 2; i++) { System.Threading.Thread.Sleep(10); remote.Update(); }

				var tree = (AddTree)received[0];
				Assert.Equal(new object[] { 7, "Patrol", "Walk" }, new object[] { tree.ID, tree.Name, tree.LibraryActionNames.Single() });
				Assert.Equal(data, tree.AssetData);
				Assert.Equal(new[] { 8, 1 }, new[] { ((UpdateTree)received[1]).SubtreeUpdate.ID, ((UpdateTree)received[1]).SubtreeUpdate.ActiveComponentID });
				Assert.Equal(2, received.Count);

				// Sending writes a big-endian length and then the message container.
				remote.Send(new TickTree { ID = 5 });
				var buffer = new byte[64];
				Assert.Equal(4, raw.Receive(buffer, 4, SocketFlags.None));
				// The length is big-endian on the wire and has to be converted before it is used
				// as a byte count.
				int length = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(buffer, 0));
				Assert.Equal(length, raw.Receive(buffer, length, SocketFlags.None));
				Assert.Equal(5, ((TickTree)Interface.CreateMessage(buffer, 0, length)).ID);

				// A length of -1 makes the receiving interface close the connection.
				raw.Send(BitConverter.GetBytes(IPAddress.HostToNetworkOrder(-1)));
				for (int i = 0; i < 500 && remote.Valid; i++) System.Threading.Thread.Sleep(10);
				Assert.False(remote.Valid);
			}
			raw.Close();
			listener.Stop();
		}

		/// <summary>
		/// Writes one frame: a 4-byte big-endian length followed by the message bytes.
		/// </summary>
		static void Frame(MemoryStream stream, byte[] message)
		{
			stream.Write(BitConverter.GetBytes(IPAddress.HostToNetworkOrder(message.Length)), 0, 4);
			stream.Write(message, 0, message.Length);
		}
	}
}
