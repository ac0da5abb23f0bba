/*
 * Keeps an in-process debugger client that tracks trees, agents and debug collections through weak
 * references and mirrors them to connected monitor sockets. AddMonitor queues sockets under a
 * lock, and the next Update turns each one into a RemoteInterface monitor and sends it the full
 * initial state. Update then pushes pending tree changes and the contents of every registered
 * collection, unregisters dead trees and collections, and lets each monitor run its own update.
 * The register and unregister overrides tell all monitors about each change. OnMessage applies
 * monitor requests to plug, tick or reset trees and to edit overrides and breakpoints.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;

using Behave.Assets;
using Behave.Runtime;
using Tree = Behave.Runtime.Tree;



namespace Behave.Debugger
{
	class LocalClient : Client
	{
		/// <summary>
		/// m_NewMonitors is locked whenever AddMonitor adds to it or Update drains it, so those
		/// calls don't race on the queue.
		/// </summary>
		List<Interface> m_Monitors = new List<Interface>();
		Queue<Socket>   m_NewMonitors = new Queue<Socket>();



		public LocalClient()
		{
			// Do nothing
		}



		public void AddMonitor(Socket socket)
		{
			lock (m_NewMonitors)
			{
				this.m_NewMonitors.Enqueue(socket);
			}
		}



		public int ConnectionCount { get{return this.m_Monitors.Count;} }
		public override bool Valid   { get{return true;} }
		public override bool InitialStateReceived { get {return true;} }



		public override bool Update()
		{
			// The count is read before the lock is taken, so dirty only reports whether new
			// sockets were waiting at that moment.
			var dirty = (this.m_NewMonitors.Count > 0);
			lock (this.m_NewMonitors)
			{
				while (this.m_NewMonitors.Count > 0)
				{
					var monitor = new RemoteInterface(this.m_NewMonitors.Dequeue(), new ProtocolMessageHandler(this.OnMessage), true);
					this.m_Monitors.Add(monitor);

					// A new monitor gets the full state before this pass's tree updates go out, so
					// it may also get those updates right after.
					this.SendInitialState(monitor);	// New monitor; sync the state up
				}
			}

			dirty |= (this.m_UpdatedTrees.Count > 0);
			foreach (var treeID in this.m_UpdatedTrees)
			{
				foreach (var monitor in this.m_Monitors)
				{
					monitor.Send(new UpdateTree().Initialize(treeID, this.GetTree(treeID)));
				}
			}
			// Clearing here means each queued tree change goes to the monitors once.
			this.m_UpdatedTrees.Clear();

			// Collections are not cleared, so every registered collection is resent on each Update
			// and dirty stays true while any is registered.
			dirty |= (this.m_CollectionReferences.Count > 0);
			foreach (var collectionID in this.m_CollectionReferences.Keys)
			{
				foreach (var monitor in this.m_Monitors)
				{
					monitor.Send(new UpdateCollection().Initialize(collectionID, this.GetCollection(collectionID)));
				}
			}

			// Track dead trees and unregister
			List<int> dead = new List<int>();
			foreach (var kvp in this.m_TreeReferences)
			{
				if (!((WeakReference)kvp.Value).IsAlive)
				{
					dead.Add(kvp.Key);
				}
			}
			// Dead IDs are gathered in a separate list first, so the dictionary is never changed
			// while it is being enumerated.
			foreach (var treeID in dead)
			{
				this.UnregisterTree(treeID);
			}

			// Also unregister dead collections
			List<int> deadCollections = new List<int>();
			foreach (var kvp in this.m_CollectionReferences)
			{
				if (!((WeakReference)kvp.Value).IsAlive)
				{
					deadCollections.Add(kvp.Key);
				}
			}
			foreach (var id in deadCollections)
			{
				this.UnregisterCollection(id);
			}

			// Monitors run their own update after all of this pass's sends have been issued.
			foreach (var monitor in this.m_Monitors)
				monitor.Update();

			// True when new monitors arrived, trees changed, or any collection is registered.
			return dirty;
		}



		/// <summary>
		/// After the base registers the pair, both are read back through their weak references.
		/// Each monitor then gets the agent, the tree, the tree's current state and the agent's
		/// full tree-ID list, in that order.
		/// </summary>
		protected override void Register(int treeID, int agentID)
		{
			// Note: this = the monitored process (for LocalClient)

			base.Register(treeID, agentID);

			var tree = (Tree)((WeakReference)this.m_TreeReferences[treeID]).Target;
			var agent = ((WeakReference)this.m_AgentReferences[agentID]).Target;
			var treeIDs = this.GetAgentTreeIDs(agentID);

			foreach (var monitor in this.m_Monitors)
			{
				monitor.Send(new AddAgent{ID=agentID, Name=agent.ToString()});
				monitor.Send(new AddTree().Initialize(treeID, tree));
				monitor.Send(new UpdateTree().Initialize(treeID, tree));
				monitor.Send(new AddAgentTrees {ID=agentID, TreeIDs=treeIDs});
			}
		}



		/// <summary>
		/// Returns the ID the base assigns, after each monitor gets the new collection and its
		/// current contents.
		/// </summary>
		public override int Register(IDebugCollection collection)
		{
			// Note: this = the monitored process (for LocalClient)

			var id = base.Register(collection);

			foreach (var monitor in this.m_Monitors)
			{
				monitor.Send(new AddCollection().Initialize(id, collection));
				monitor.Send(new UpdateCollection().Initialize(id, collection));
			}

			return id;
		}



		/// <summary>
		/// Each removal is forwarded to all monitors after the base has removed it, as in the two
		/// methods below.
		/// </summary>
		protected override void UnregisterTree(int treeID)
		{
			// Note: this = the monitored process (for LocalClient)

			base.UnregisterTree(treeID);

			foreach (var monitor in this.m_Monitors)
			{
				monitor.Send(new RemoveTree{ID=treeID});
			}
		}



		protected override void UnregisterAgent(int agentID)
		{
			// Note: this = the monitored process (for LocalClient)

			base.UnregisterAgent(agentID);

			foreach (var monitor in this.m_Monitors)
			{
				monitor.Send(new RemoveAgent{ID=agentID});
			}
		}



		protected override void UnregisterCollection(int collectionID)
		{
			// Note: this = the monitored process (for LocalClient)

			base.UnregisterCollection(collectionID);

			foreach (var monitor in this.m_Monitors)
			{
				monitor.Send(new RemoveCollection{ID=collectionID});
			}
		}



		/// <summary>
		/// Handle incoming messages from remote monitors (sent through interface sockets).
		/// </summary>
		void OnMessage(ProtocolMessage message, Interface sender)
		{
			// Each as-cast is null unless the message is that type, and only the first matching
			// branch below runs.
			var setTreePlacedMessage   = message as SetTreePlugged;
			var tickTreeMessage        = message as TickTree;
			var resetTreeMessage       = message as ResetTree;
			var addOverrideMessage     = message as AddOverride;
			var removeOverrideMessage  = message as RemoveOverride;
			var updateOverrideMessage  = message as UpdateOverride;
			var addBreakPointMessage   = message as AddBreakPoint;
			var removeBreakPointMessage= message as RemoveBreakPoint;
			var updateBreakPointMessage= message as UpdateBreakPoint;
			var pingMessage            = message as Ping;

			if (setTreePlacedMessage != null)
			{
				// An unknown tree ID, or a tree already collected, is ignored without any reply.
				if (this.m_TreeReferences.ContainsKey(setTreePlacedMessage.ID))
				{
					var treeReference = (WeakReference)this.m_TreeReferences[setTreePlacedMessage.ID];

					if (treeReference.IsAlive)
					{
						var tree = (Tree)treeReference.Target;
						tree.Plugged = setTreePlacedMessage.Plugged;
						this.Update(tree);
					}
				}
			}
			else if (tickTreeMessage != null)
			{
				if (this.m_TreeReferences.ContainsKey(tickTreeMessage.ID))
				{
					var treeReference = (WeakReference)this.m_TreeReferences[tickTreeMessage.ID];
					if (treeReference.IsAlive)
					{
						var tree = (Tree)treeReference.Target;
						tree.ForceTick();
						this.Update(tree);
					}
				}
			}
			else if (resetTreeMessage != null)
			{
				if (this.m_TreeReferences.ContainsKey(resetTreeMessage.ID))
				{
					var treeReference = (WeakReference)this.m_TreeReferences[resetTreeMessage.ID];
					if (treeReference.IsAlive)
					{
						var tree = (Tree)treeReference.Target;
						tree.Reset();
						this.Update(tree);
					}
				}
			}
			else if (addOverrideMessage != null)
			{
				var treeID = addOverrideMessage.TreeID;

				// The message's numeric value is cast straight to BehaveResult.
				this.AddOverride(treeID, new Override(addOverrideMessage.Name)
				{
					Value   = (BehaveResult)addOverrideMessage.Value,
					Enabled = addOverrideMessage.Enabled,
				});
			}
			else if (removeOverrideMessage != null)
			{
				var treeID = removeOverrideMessage.TreeID;
				// FirstOrDefault gives null when no override has that name, and that value is
				// handed to RemoveOverride as it is.
				var ovr    = this.GetOverrides(removeOverrideMessage.TreeID).Where(current => current.Name == removeOverrideMessage.Name).FirstOrDefault();

				this.RemoveOverride(treeID, ovr);
			}
			else if (updateOverrideMessage != null)
			{
				var treeID = updateOverrideMessage.TreeID;
				// With no matching name, ovr is null and the update is dropped.
				var ovr    = this.GetOverrides(updateOverrideMessage.TreeID).Where(current => current.Name == updateOverrideMessage.Name).FirstOrDefault();

				if (ovr != null)
				{
					ovr.Enabled = updateOverrideMessage.Enabled;
					ovr.Value   = (BehaveResult)updateOverrideMessage.Value;
				}
			}
			else if (addBreakPointMessage != null)
			{
				var treeID = addBreakPointMessage.TreeID;

				this.AddBreakPoint(treeID, new BreakPoint(addBreakPointMessage.ComponentID, true));
			}
			else if (removeBreakPointMessage != null)
			{
				var treeID = removeBreakPointMessage.TreeID;
				// Whatever GetBreakPoint returns, including null, is passed on to
				// RemoveBreakPoint.
				var bp     = this.GetBreakPoint(removeBreakPointMessage.TreeID, removeBreakPointMessage.ComponentID);

				this.RemoveBreakPoint(treeID, bp);
			}
			else if (updateBreakPointMessage != null)
			{
				// A missing breakpoint makes bp null, and the update is dropped.
				var bp = this.GetBreakPoint(updateBreakPointMessage.TreeID, updateBreakPointMessage.ComponentID);
				if (bp != null)
					bp.Enabled = updateBreakPointMessage.Enabled;
			}
			else if (pingMessage != null)
			{
				// Do NOTHING
			}
			else
			{
				// Any other message type throws, and the exception goes back to whatever called
				// the handler.
				throw new ArgumentException("Unhandled message type: " + message.GetType().Name);
			}
		}



		/// <summary>
		/// Sends agents, then trees with their state, then agent-tree links, then collections, so
		/// links arrive after the agents and trees they name. Collected targets and agents with no
		/// trees are skipped, and InitialStateEnd closes the sequence.
		/// </summary>
		void SendInitialState(Interface target)
		{
			foreach (var kv in this.m_AgentReferences)
			{
				if (!((WeakReference)kv.Value).IsAlive)
					continue;

				target.Send(new AddAgent{ID = kv.Key, Name=((WeakReference)kv.Value).Target.ToString()});
			}

			foreach (var kv in this.m_TreeReferences)
			{
				if (!((WeakReference)kv.Value).IsAlive)
					continue;

				var tree = (Tree)((WeakReference)kv.Value).Target;
				target.Send(new AddTree().Initialize(kv.Key, tree));
				target.Send(new UpdateTree().Initialize(kv.Key, tree));
			}

			foreach (var agentID in this.AgentIDs)
			{
				var ids = this.GetAgentTreeIDs(agentID);
				if (ids == null || ids.Length == 0)
					continue;

				target.Send(new AddAgentTrees {ID=agentID, TreeIDs=ids});
			}

			foreach (var kv in this.m_CollectionReferences)
			{
				if (!((WeakReference)kv.Value).IsAlive)
					continue;

				var collection = (IDebugCollection)((WeakReference)kv.Value).Target;
				target.Send(new AddCollection().Initialize(kv.Key, collection));
				target.Send(new UpdateCollection().Initialize(kv.Key, collection));
			}

			target.Send(new InitialStateEnd());
		}



		public static byte[] Int32ToNetwork(int data)
		{
			// Produces big-endian bytes on any host, for example 1 becomes 00 00 00 01.
			return BitConverter.GetBytes(IPAddress.HostToNetworkOrder(data));
		}



		public static byte[] StringToNetwork(string data)
		{
			// ASCII encoding turns any non-ASCII character into '?'.
			return Encoding.ASCII.GetBytes(data);
		}



		public static void WriteStream(MemoryStream stream, byte[] data, int length=0)
		{
			// A length of zero or below writes the whole array; for example, length 4 writes only
			// the first four bytes.
			stream.Write(data, 0, length > 0 ? length : data.Length);
		}



		#region Virtual function implementations

		/// <summary>
		/// Linear search by reference identity that returns the stored WeakReference itself, or
		/// null when the agent is null or not registered.
		/// </summary>
		protected override object GetReference(IAgent agent)
		{
			if (agent == null)
				return null;

			foreach (WeakReference kvp in this.m_AgentReferences.Values)
			{
				if (kvp.Target == agent)
					return kvp;
			}

			return null;
		}



		protected override object NewReference(IAgent agent)
		{
			// Weak references let registered objects be collected; Update then unregisters dead
			// trees and collections.
			return new WeakReference(agent);
		}



		protected override IAgent ReferenceToAgent(object reference)
		{
			// Target is null once the agent has been collected.
			return (IAgent)((WeakReference)reference).Target;
		}



		/// <summary>
		/// Same identity search as for agents, over the tree references.
		/// </summary>
		protected override object GetReference(Tree tree)
		{
			if (tree == null)
				return null;

			foreach (WeakReference kvp in this.m_TreeReferences.Values)
			{
				if (kvp.Target == tree)
					return kvp;
			}

			return null;
		}



		protected override object NewReference(Tree tree)
		{
			return new WeakReference(tree);
		}



		protected override Tree ReferenceToTree(object reference)
		{
			return (Tree)((WeakReference)reference).Target;
		}



		/// <summary>
		/// Same identity search, over the collection references.
		/// </summary>
		protected override object GetReference(IDebugCollection collection)
		{
			if (collection == null)
				return null;

			foreach (WeakReference kvp in this.m_CollectionReferences.Values)
			{
				if (kvp.Target == collection)
					return kvp;
			}

			return null;
		}



		protected override object NewReference(IDebugCollection collection)
		{
			return new WeakReference(collection);
		}



		protected override IDebugCollection ReferenceToCollection(object reference)
		{
			return (IDebugCollection)((WeakReference)reference).Target;
		}

		#endregion



		public override string ToString()
		{
			// Short label for the in-process client.
			return "Local";
		}
	}
}
