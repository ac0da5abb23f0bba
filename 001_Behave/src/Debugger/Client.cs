using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Behave.Runtime;

namespace Behave.Debugger
{
    /// <summary>
    /// Tracks debugged agents, trees and collections by integer IDs. IDs come from counters that
    /// start at 0 and are incremented before use, so 0 never names a registered item and means
    /// "none" for the selections. Each ID maps to an opaque reference object that the subclass
    /// creates and resolves.
    /// </summary>
    internal abstract class Client
    {
        protected Dictionary<int, object> m_AgentReferences = new Dictionary<int, object>();
        protected Dictionary<int, object> m_TreeReferences = new Dictionary<int, object>();
        protected Dictionary<int, object> m_CollectionReferences = new Dictionary<int, object>();
        /// <summary>
        /// m_AgentTreePairs and m_TreeAgentPairs mirror each other. Register adds to both, and the
        /// unregister methods remove from both, so change them together.
        /// </summary>
        protected Dictionary<int, HashSet<int>> m_AgentTreePairs = new Dictionary<int, HashSet<int>>();
        protected Dictionary<int, HashSet<int>> m_TreeAgentPairs = new Dictionary<int, HashSet<int>>();
        protected HashSet<int> m_UpdatedTrees = new HashSet<int>();
        private Dictionary<int, HashSet<Override>> m_Overrides = new Dictionary<int, HashSet<Override>>();
        private Dictionary<int, HashSet<BreakPoint>> m_BreakPoints = new Dictionary<int, HashSet<BreakPoint>>();
        private int m_LastAgentID;
        private int m_LastTreeID;
        private int m_LastCollectionID;
        private int m_SelectedTree;
        private int m_SelectedCollection;

        protected Client()
        {
        }

        /// <summary>
        /// Gets an agent reference, if it is already known; null, otherwise.
        /// </summary>
        /// <remarks>
        /// This is largely a marker method to tell inheriting classes that they need to provide implementations for
        /// mapping references to agent/tree/collection records.
        /// </remarks>
        protected abstract object GetReference(IAgent agent);
        protected abstract object NewReference(IAgent agent);
        protected abstract IAgent ReferenceToAgent(object reference);
        protected abstract object GetReference(Tree tree);
        protected abstract object NewReference(Tree tree);
        protected abstract Tree ReferenceToTree(object reference);
        protected abstract object GetReference(IDebugCollection collection);
        protected abstract object NewReference(IDebugCollection collection);
        protected abstract IDebugCollection ReferenceToCollection(object reference);

        /// <summary>
        /// Updates the client.
        /// </summary>
        public abstract bool Update();

        /// <summary>
        /// Gets whether the client is still usable.
        /// </summary>
        public abstract bool Valid { get; }

        /// <summary>
        /// Gets whether the client has received its initial state.
        /// </summary>
        public abstract bool InitialStateReceived { get; }

        /// <summary>
        /// Find an agent ID in the client from the agent's assigned reference.
        /// </summary>
        /// <param name="agentReference"></param>
        /// <returns></returns>
        private int GetAgentIDFromReference(object agentReference)
        {
            // Linear scan comparing object references. When nothing matches, FirstOrDefault yields
            // 0, the "none" ID.
            return m_AgentReferences.Where(pair => pair.Value == agentReference).Select(pair => pair.Key).FirstOrDefault();
        }

        /// <summary>
        /// Gets the tree ID of a tree reference.
        /// </summary>
        /// <param name="treeReference">The reference whose ID to retrieve.</param>
        /// <returns>The ID matching the tree reference.</returns>
        private int GetTreeIDFromReference(object treeReference)
        {
            // Reads the ID stored on the tree itself rather than scanning m_TreeReferences.
            // AddTree and RegisterReferenceTree are what write tree.ID.
            return ReferenceToTree(treeReference).ID;
        }

        /// <summary>
        /// Find a collection ID in the client from the collection's assigned reference.
        /// </summary>
        /// <param name="collectionReference"></param>
        /// <returns></returns>
        private int GetCollectionIDFromReference(object collectionReference)
        {
            return
                m_CollectionReferences.Where(pair => pair.Value == collectionReference).Select(pair => pair.Key).
                    FirstOrDefault();
        }

        private int AddAgent(IAgent agent)
        {
            // Get or create agent reference.
            var agentReference = GetReference(agent);
            if (agentReference == null) {
                // The first agent gets ID 1, because the counter starts at 0 and is incremented
                // before use.
                agentReference = m_AgentReferences[Interlocked.Increment(ref m_LastAgentID)] = NewReference(agent);
                return m_LastAgentID;
            } else {
                return GetAgentIDFromReference(agentReference);
            }
        }

        /// <summary>
        /// Adds a tree to debugging, generating its ID in the process.
        /// </summary>
        /// <param name="tree">The tree to add.</param>
        /// <returns>The tree's assigned ID.</returns>
        private int AddTree(Tree tree)
        {
            // Get or create tree reference.
            var treeReference = GetReference(tree);
            if (treeReference == null) {
                m_TreeReferences[Interlocked.Increment(ref m_LastTreeID)] = NewReference(tree);
                // Stored on the tree so that GetTreeIDFromReference can read it back without a map
                // lookup.
                tree.ID = m_LastTreeID;
                return m_LastTreeID;
            } else {
                return GetTreeIDFromReference(treeReference);
            }
        }

        /// <summary>
        /// Adds a collection to debugging, generating its ID in the process.
        /// </summary>
        /// <param name="collection">The collection to add.</param>
        /// <returns>The collection's assigned ID.</returns>
        private int AddCollection(IDebugCollection collection)
        {
            // Get or create collection reference.
            var collectionReference = GetReference(collection);
            if (collectionReference == null) {
                m_CollectionReferences[Interlocked.Increment(ref m_LastCollectionID)] = NewReference(collection);
                return m_LastCollectionID;
            } else {
                return GetCollectionIDFromReference(collectionReference);
            }
        }

        /// <summary>
        /// Gets a list of the IDs for all agents registered with Debugging.
        /// </summary>
        public int[] AgentIDs
        {
            get { return m_AgentReferences.Keys.ToArray(); }
        }

        /// <summary>
        /// Gets a list of the IDs for all trees registered with Debugging.
        /// </summary>
        public int[] TreeIDs
        {
            get { return m_TreeReferences.Keys.ToArray(); }
        }

        /// <summary>
        /// Gets a list of the IDs for all collections registered with Debugging.
        /// </summary>
        public int[] CollectionIDs
        {
            get { return m_CollectionReferences.Keys.ToArray(); }
        }

        /// <summary>
        /// Gets the list of trees that are known to have been run for the given agent.
        /// </summary>
        /// <remarks>
        /// A tree appears in this list if it has ever been run for the agent in the current session. Trees
        /// registered for the agent may be missing from the result if they have never been run.
        /// </remarks>
        /// <param name="agentID">ID of agent to query.</param>
        /// <returns>Array of tree IDs for the trees run on the given agent.</returns>
        public int[] GetAgentTreeIDs(int agentID)
        {
            // Returns null for an agent that has never run a tree, not an empty array, so callers
            // must check.
            return m_AgentTreePairs.ContainsKey(agentID) ? m_AgentTreePairs[agentID].ToArray() : null;
        }

        /// <summary>
        /// Gets the list of agents that are known to have run the given tree.
        /// </summary>
        /// <remarks>
        /// An agent appears in this list if has ever run the given tree in the current session. Agents
        /// registered who had called the tree may be missing from the result if the agent hasn't run the 
        /// tree in the current session.
        /// </remarks>
        /// <param name="treeID">ID of the tree to query.</param>
        /// <returns>Array of agent IDs for the agents that have run the given tree.</returns>
        public int[] GetTreeAgentIDs(int treeID)
        {
            // Returns null for a tree that no agent has run, not an empty array.
            return m_TreeAgentPairs.ContainsKey(treeID) ? m_TreeAgentPairs[treeID].ToArray() : null;
        }

        /// <summary>
        /// Gets a managed agent reference by its ID, if it's registered.
        /// </summary>
        /// <param name="agentID">Agent to query.</param>
        /// <returns>The managed agent resource for that agent; null, if unknown.</returns>
        public IAgent GetAgent(int agentID)
        {
            return m_AgentReferences.ContainsKey(agentID) ? ReferenceToAgent(m_AgentReferences[agentID]) : null;
        }

        /// <summary>
        /// Gets a managed tree reference by its ID, if it's registered.
        /// </summary>
        /// <param name="treeID">Tree to query.</param>
        /// <returns>The managed tree resource for that tree; null, if unknown.</returns>
        public Tree GetTree(int treeID)
        {
            return m_TreeReferences.ContainsKey(treeID) ? ReferenceToTree(m_TreeReferences[treeID]) : null;
        }

        /// <summary>
        /// Gets a managed collection reference by its ID, if it's registered.
        /// </summary>
        /// <param name="collectionID">Collection to query.</param>
        /// <returns>The managed collection resource for that collection; null, if unknown.</returns>
        public IDebugCollection GetCollection(int collectionID)
        {
            return m_CollectionReferences.ContainsKey(collectionID) ? ReferenceToCollection(m_CollectionReferences[collectionID]) : null;
        }

        /// <summary>
        /// Gets or sets the tree that's currently selected in an editor.
        /// </summary>
        /// <remarks>
        ///	The currently selected tree is stored by a client to be interpreted by its frontend.
        /// The ID of the selected tree will also appear in monitor connections. Each client maintains 
        /// its own selection, and the client that has last set the selection will also inform 
        /// all monitor connections of the selection.
        /// </remarks>
        public int SelectedTree
        {
            get { return m_SelectedTree; }
            set { m_SelectedTree = value; }
        }

        /// <summary>
        /// Gets or sets the collection that's currently selected in an editor.
        /// </summary>
        /// <remarks>
        ///	The currently selected collection is stored by a client to be interpreted by its frontend.
        /// The ID of the selected collection will also appear in monitor connections. Each client maintains 
        /// its own selection.
        /// </remarks>
        public int SelectedCollection
        {
            get { return m_SelectedCollection; }
            set { m_SelectedCollection = value; }
        }

        /// <summary>
        /// Registers a tree that has been run for a given agent.
        /// </summary>
        /// <param name="tree">The tree that was run.</param>
        /// <param name="agent">The agent that tree was run on.</param>
        public virtual void Register(Tree tree, IAgent agent)
        {
            // C# evaluates arguments left to right, so the tree gets its ID before the agent does.
            Register(AddTree(tree), AddAgent(agent));
        }

        /// <summary>
        /// Registers a read-only collection whose entries are updated and persist 
        /// between runs of a behavior tree.
        /// </summary>
        /// <param name="collection">The collection that was run.</param>
        public virtual int Register(IDebugCollection collection)
        {
            return AddCollection(collection);
        }

        /// <summary>
        /// Lists a tree as having been run for a given host, so that it can be represented properly in debugging views.
        /// </summary>
        /// <param name="treeID">The tree that was run.</param>
        /// <param name="agentID">The host that the tree has been run for.</param>
        protected virtual void Register(int treeID, int agentID)
        {
            if (!m_AgentTreePairs.ContainsKey(agentID))
                m_AgentTreePairs[agentID] = new HashSet<int>();
            m_AgentTreePairs[agentID].Add(treeID);
            if (!m_TreeAgentPairs.ContainsKey(treeID))
                m_TreeAgentPairs[treeID] = new HashSet<int>();
            m_TreeAgentPairs[treeID].Add(agentID);
        }

        /// <summary>
        /// Stops registering a tree with debugging, so that it and its agent binding are no longer shown in editors.
        /// </summary>
        /// <param name="tree">The tree that was run.</param>
        public virtual void Unregister(Tree tree)
        {
            // Get reference, stop if null.
            object treeReference = GetReference(tree);
            // A tree that has no reference was never added, so there is nothing to remove.
            if (treeReference == null)
                return;

            UnregisterTree(GetTreeIDFromReference(treeReference));
        }

        /// <summary>
        /// Stops registering a collection, so that it is no longer shown in editors.
        /// </summary>
        /// <param name="collection">The collection that was run.</param>
        public virtual void Unregister(IDebugCollection collection)
        {
            // Get reference, stop if null.
            object collectionReference = GetReference(collection);
            if (collectionReference == null)
                return;

            UnregisterCollection(GetCollectionIDFromReference(collectionReference));
        }

        /// <summary>
        /// Removes a tree from Debugging.
        /// </summary>
        /// <remarks>
        /// This is distinct from the public version in that it does not resolve the tree ID from an instance. 
        /// </remarks>
        /// <param name="treeID">The ID of the tree that was run.</param>
        protected virtual void UnregisterTree(int treeID)
        {
            // Deselect tree if selected.
            if (m_SelectedTree == treeID)
                m_SelectedTree = 0;

            // Remove all references to tree.
            var deprecatedAgents = new List<int>();
            // IDs are collected first and unregistered after the loop, because removing dictionary
            // entries while enumerating would throw. Changing the HashSet values inside the loop
            // is allowed.
            foreach (var pair in m_AgentTreePairs) {
                pair.Value.Remove(treeID);
                if (pair.Value.Count < 1)
                    deprecatedAgents.Add(pair.Key);
            }
            // Overrides and breakpoints stored under this ID are left in place.
            m_TreeAgentPairs.Remove(treeID);
            m_TreeReferences.Remove(treeID);
            m_UpdatedTrees.Remove(treeID);

            // Handle removal for any deprecated agents.
            foreach (var agentID in deprecatedAgents) {
                // An agent with no trees left is removed. That can in turn remove trees left with
                // no agents. The cascade ends because this tree's entries are already gone, and
                // removing a missing key is a no-op.
                UnregisterAgent(agentID);
            }
        }

        /// <summary>
        /// Removes an agent from debugging.
        /// </summary>
        /// <param name="agentID">The agent to remove.</param>
        protected virtual void UnregisterAgent(int agentID)
        {
            // Remove all references to agent.
            var deprecatedTrees = new List<int>();
            // Mirror of UnregisterTree. Trees left with no agents are removed after the loop for
            // the same enumeration reason.
            foreach (var pair in m_TreeAgentPairs) {
                pair.Value.Remove(agentID);
                if (pair.Value.Count < 1)
                    deprecatedTrees.Add(pair.Key);
            }
            m_AgentTreePairs.Remove(agentID);
            m_AgentReferences.Remove(agentID);

            // Handle removal for any deprecated trees.
            foreach (var treeID in deprecatedTrees) {
                UnregisterTree(treeID);
            }
        }

        /// <summary>
        /// Removes a collection from Debugging.
        /// </summary>
        /// <remarks>
        /// This is distinct from the public version in that it does not resolve the collection ID from an instance. 
        /// </remarks>
        /// <param name="collectionID">The ID of the collection that was run.</param>
        protected virtual void UnregisterCollection(int collectionID)
        {
            // Deselect collection if selected.
            if (m_SelectedCollection == collectionID)
                m_SelectedCollection = 0;

            m_CollectionReferences.Remove(collectionID);
        }

        /// <summary>
        /// Registers a tree so that it can be represented properly in debugging views before it has been updated. This is primarily useful 
        /// for pairing trees with monitors when code updates and reloads.
        /// </summary>
        /// <remarks>
        /// Note that if a typed frontend later registers a tree that's already been registered here, the existing tree will
        /// remain the one referenced. If you are restarting the application in a way that makes contact with the tree's reference
        /// type not possible, make sure to delete all references to the managed tree first. 
        /// </remarks>
        /// <param name="tree">The tree to register</param>
        public void RegisterReferenceTree(Tree tree)
        {
            // 0 means "no ID yet". The counter is shared with AddTree, so IDs given here never
            // collide with IDs given there.
            if (tree.ID == 0)
                tree.ID = Interlocked.Increment(ref m_LastTreeID);
        }

        /// <summary>
        /// Marks a given tree as updated so that live monitors of that tree's state reflect the current update.
        /// </summary>
        /// <param name="tree">The tree that was updated.</param>
        public virtual void Update(Tree tree)
        {
            // Get reference, stop if null...
            object treeReference = GetReference(tree);
            // A tree that was never registered is logged and not marked as updated.
            if (treeReference == null) {
                Behave.Runtime.Resources.LogError("Tree of type " + tree + " tried to update without having registered.");
                return;
            }

            // Mark update on tree ID.
            m_UpdatedTrees.Add(GetTreeIDFromReference(treeReference));
        }

        /// <summary>
        /// Determines whether or not a given tree has an override with a given name.
        /// </summary>
        /// <param name="tree">Tree to query for an override.</param>
        /// <param name="name">Name of tree override to query.</param>
        /// <returns>True, if given tree has an override with the given name; otherwise false.</returns>
        public bool HasOverride(Tree tree, string name)
        {
            int treeID = GetTreeIDFromReference(GetReference(tree));
            if (!m_Overrides.ContainsKey(treeID))
                return false;
            foreach (var existing in m_Overrides[treeID]) {
                // Only enabled overrides count. A disabled override with the same name does not
                // hide an enabled one.
                if (existing.Enabled && existing.Name == name)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the value of an override on a given tree.
        /// </summary>
        /// <param name="tree">Tree whose override result to query.</param>
        /// <param name="name">Name of the override result to query.</param>
        /// <returns>The value of the override.</returns>
        /// <exception cref="System.ArgumentException">thrown if no such override with the given name exists.</exception>
        public BehaveResult GetOverride(Tree tree, string name)
        {
            // Throws ArgumentException both when the tree has no overrides at all and when none of
            // them is enabled with this name.
            int treeID = GetTreeIDFromReference(GetReference(tree));
            // Check tree has expected overrides
            if (!m_Overrides.ContainsKey(treeID))
                throw new ArgumentException("Unknown override: " + name);
            // Check override exists
            foreach (var existing in m_Overrides[GetTreeIDFromReference(GetReference(tree))]) {
                if (existing.Enabled && existing.Name == name)
                    return existing.Value;
            }
            throw new ArgumentException("Unknown override: " + name);
        }

        /// <summary>
        /// Gets all overrides for a given tree.
        /// </summary>
        /// <param name="treeID">ID of tree whose overrides to retrieve.</param>
        /// <returns></returns>
        public IEnumerable<Override> GetOverrides(int treeID)
        {
            // Returns an empty array here, but returns the live set otherwise. Changing overrides
            // while a caller iterates that set will throw.
            if (!m_Overrides.ContainsKey(treeID))
                return new Override[0];
            return m_Overrides[treeID];
        }

        /// <summary>
        /// Adds a new override to the tree schedule, to be activated the next update.
        /// </summary>
        /// <param name="treeID">ID of tree schedule to add override to.</param>
        /// <param name="newOverride">Description of the override to add.</param>
        public virtual void AddOverride(int treeID, Override newOverride)
        {
            if (!m_Overrides.ContainsKey(treeID))
                m_Overrides[treeID] = new HashSet<Override>();
            // Adding an override equal to one already in the set has no effect.
            m_Overrides[treeID].Add(newOverride);
        }

        /// <summary>
        /// Removes an override from the tree schedule, resuming regular evaluation on the next update.
        /// </summary>
        /// <param name="treeID">ID of tree schedule to remove view from.</param>
        /// <param name="oldOverride">Description of the override to remove.</param>
        public virtual void RemoveOverride(int treeID, Override oldOverride)
        {
            if (!m_Overrides.ContainsKey(treeID))
                return;
            m_Overrides[treeID].Remove(oldOverride);
        }

        /// <summary>
        /// Queries to determine if there is a break point on the given component for the given tree. 
        /// </summary>
        /// <param name="tree">Tree to query.</param>
        /// <param name="componentID">ID of the component to check for breakpoints.</param>
        /// <returns>True, if tree has a break point for the component with the given ID; otherwise false.</returns>
        public bool ShouldBreak(Tree tree, int componentID)
        {
            // Keyed by tree.ID directly, so this also works for trees that only went through
            // RegisterReferenceTree.
            if (!m_BreakPoints.ContainsKey(tree.ID))
                return false;
            // Only the first breakpoint found for the component is checked. If that one is
            // disabled, the result is false.
            var breakPoint = m_BreakPoints[tree.ID].Where(current => current.ComponentID == componentID).FirstOrDefault();
            return breakPoint != null && breakPoint.Enabled;
        }

        /// <summary>
        /// Gets all breakpoints for a given tree.
        /// </summary>
        /// <param name="treeID">ID of the tree to check.</param>
        /// <returns>An array of all registered breakpoints for the tree.</returns>
        public BreakPoint[] GetBreakPoints(int treeID)
        {
            if (!m_BreakPoints.ContainsKey(treeID))
                return new BreakPoint[0];
            // Returns a copy, so callers may iterate it while breakpoints change.
            return m_BreakPoints[treeID].ToArray();
        }

        /// <summary>
        /// Finds a certain component's breakpoint in a given tree, if it exists.
        /// </summary>
        /// <param name="treeID">ID of the tree to check.</param>
        /// <param name="componentID">ID of the component to check for breakpoints.</param>
        /// <returns>The corresponding breakpoint if it exists; otherwise, null.</returns>
        public BreakPoint GetBreakPoint(int treeID, int componentID)
        {
            return GetBreakPoints(treeID).Where(current => current.ComponentID == componentID).FirstOrDefault();
        }

        /// <summary>
        /// Adds a breakpoint on a certain component in a given tree.
        /// </summary>
        /// <param name="treeID">ID of the tree to break on.</param>
        /// <param name="point">Breakpoint descriptor.</param>
        public virtual void AddBreakPoint(int treeID, BreakPoint point)
        {
            if (!m_BreakPoints.ContainsKey(treeID))
                m_BreakPoints[treeID] = new HashSet<BreakPoint>();
            m_BreakPoints[treeID].Add(point);
        }

        /// <summary>
        /// Removes a breakpoint for a given component in a given tree.
        /// </summary>
        /// <param name="treeID">ID of the tree to query against.</param>
        /// <param name="point">Breakpoint descriptor to remove.</param>
        public virtual void RemoveBreakPoint(int treeID, BreakPoint point)
        {
            if (!m_BreakPoints.ContainsKey(treeID))
                return;
            m_BreakPoints[treeID].Remove(point);
        }
    }
}
