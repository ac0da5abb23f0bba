using System;
using System.ComponentModel;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Timers;
using Behave.Assets;
using Behave.Runtime;
using Tree = Behave.Runtime.Tree;
using UnityEngine;
using MulticastOption = System.Net.Sockets.MulticastOption;

namespace Behave.Debugger
{
    /// <summary>
    /// Provides a global programatic interface with the Behave visualization service.
    /// </summary>
    /// <remarks>
    /// Debugging acts as a global controller that runs a local client and serves its state 
    /// to monitors connecting over the network.
    /// </remarks>
    public class Debugging
    {
        #region Constants

        /// <summary>
        /// First port to try for the host service.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public const int kDefaultPort = 9209;

        /// <summary>
        /// Port at which the search for a free host service port stops.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public const int kMaxPort = 9464;

        /// <summary>
        /// Milliseconds to wait between broadcasts of the visualization service.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public const int kBroadcastDelay = 3000;

        /// <summary>
        /// Port to broadcast visualization service on.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public const int kBroadcastPort = 8209;

        /// <summary>
        /// Maximum number of awaiting connections to hold before declining.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public const int kHostConnectionBacklog = 10;

        /// <summary>
        /// Multicast IP address for broadcasting service interface.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public const string kBroadcastGroup = "224.168.100.2";

        /// <summary>
        /// Where the service is announced: the multicast group by default. Point it at this machine
        /// (e.g. 127.0.0.1) to keep the announce off the network.
        /// </summary>
        public static IPEndPoint BroadcastEndPoint = new IPEndPoint(IPAddress.Parse(kBroadcastGroup), kBroadcastPort);

        /// <summary>
        /// Value of the editor's build target group for WebPlayer builds.
        /// </summary>
        private const int kWebPlayerBuildTargetGroup = 2;

        #endregion

        #region Static Methods

        private static MethodInfo s_PlatformGroupGetter;
        private static LocalClient s_LocalClient;
        private static Socket s_Host;
        private static RemoteInterface s_Broadcaster;
        private static Timer s_BroadcastTimer;

        /// <summary>
        /// Updates all registered visualization services.
        /// </summary>
        /// <remarks>
        /// Should be called on every client tick, generally after all 
        /// tree executions have been registered.
        /// </remarks>
        public static void Update()
        {
            // Outside a WebPlayer player, the editor's selected build target group is compared
            // against the WebPlayer value. The error is logged only once, but every call still
            // returns here without starting the service.
            if (Application.isWebPlayer || (Application.isEditor && (int)PlatformGroupGetter.Invoke(null, null) == kWebPlayerBuildTargetGroup))
            {
                if (!s_DidErrorWebPlayer)
                {
                    Debug.LogError("Given the limitations of the Unity WebPlayer sandbox, Behave debugging is unfortunately not available for WebPlayer builds.");
                    s_DidErrorWebPlayer = true;
                }
                return;
            }
            VerifyService();
        }

        // Looks up the editor's selected build target group by reflection, as the editor assembly is not referenced.
        private static MethodInfo PlatformGroupGetter
        {
            get
            {
                // The lookup is cached only once it succeeds. While the type is not found, the
                // assembly scan repeats on every call.
                if (s_PlatformGroupGetter == null)
                {
                    foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        var type = assembly.GetType("UnityEditor.EditorUserBuildSettings");
                        if (type == null)
                            continue;
                        // The first loaded assembly that defines the type is used.
                        s_PlatformGroupGetter = type.GetProperty("selectedBuildTargetGroup").GetGetMethod();
                        break;
                    }
                }
                return s_PlatformGroupGetter;
            }
        }

        /// <summary>
        /// Gets the local client to forward view calls and report monitor events through.
        /// </summary>
        private static LocalClient Local
        {
            get
            {
                if (s_LocalClient == null)
                    s_LocalClient = new LocalClient();
                return s_LocalClient;
            }
        }

        /// <summary>
        /// Registers a tree that has been run for a given agent.
        /// </summary>
        /// <param name="tree">The tree that was run.</param>
        /// <param name="agent">The agent that tree was run on.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Register(Tree tree, IAgent agent)
        {
            Local.Register(tree, agent);
        }

        /// <summary>
        /// Registers a read-only collection whose entries are updated and persist 
        /// between runs of a behavior tree.
        /// </summary>
        /// <param name="collection">The collection that was written to.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Register(IDebugCollection collection)
        {
            Local.Register(collection);
        }

        /// <summary>
        /// Stops registering a tree with debugging, so that it and its agent binding are no longer shown in editors.
        /// </summary>
        /// <param name="tree">The tree that was run.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Unregister(Tree tree)
        {
            Local.Unregister(tree);
        }

        /// <summary>
        /// Stops registering a collection, so that it is no longer shown in editors.
        /// </summary>
        /// <param name="collection">The collection that was run.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Unregister(IDebugCollection collection)
        {
            Local.Unregister(collection);
        }

        /// <summary>
        /// Registers a tree so that it can be represented properly in debugging views before it has been updated. This is primarily useful 
        /// for pairing trees with monitors when code updates and reloads.
        /// </summary>
        /// <remarks>
        /// If a typed frontend later registers a tree that's already been registered here, the existing tree will
        /// remain the one referenced. If you are restarting the application in a way that makes contact with the tree's reference
        /// type not possible, make sure to delete all references to the managed tree first. 
        /// </remarks>
        /// <param name="tree">The tree to register</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void RegisterReferenceTree(Tree tree)
        {
            Local.RegisterReferenceTree(tree);
        }

        /// <summary>
        /// Marks a given tree as updated so that live monitors of that tree's state reflect the current update.
        /// </summary>
        /// <param name="tree">The tree that was updated.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Update(Tree tree)
        {
            Local.Update(tree);
        }

        /// <summary>
        /// Determines whether or not a given tree has an override with a given name.
        /// </summary>
        /// <param name="tree">Tree to query for an override.</param>
        /// <param name="name">Name of tree override to query.</param>
        /// <returns>True, if given tree has an override with the given name; otherwise false.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static bool HasOverride(Tree tree, string name)
        {
            return Local.HasOverride(tree, name);
        }

        /// <summary>
        /// Gets the value of an override on a given tree.
        /// </summary>
        /// <param name="tree">Tree whose override result to query.</param>
        /// <param name="name">Name of the override result to query.</param>
        /// <returns>The value of the override.</returns>
        /// <exception cref="System.ArgumentException">thrown if no such override with the given name exists.</exception>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static BehaveResult GetOverride(Tree tree, string name)
        {
            return Local.GetOverride(tree, name);
        }

        /// <summary>
        /// Queries to determine if there is a break point on the given component for the given tree.
        /// </summary>
        /// <param name="tree">Tree to query.</param>
        /// <param name="componentID">ID of the component to check for breakpoints.</param>
        /// <returns>True, if tree has an active break point for the component with the given ID; otherwise false.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static bool ShouldBreak(Tree tree, int componentID)
        {
            return Local.ShouldBreak(tree, componentID);
        }

        /// <summary>
        /// Determines if the visualization service is already active and starts it if necessary.
        /// </summary>
        /// <returns>true if the service has been started; otherwise, false.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static bool VerifyService()
        {
            if (s_Host == null || !s_Host.IsBound) {
                Exception lastException = null;
                // Tries ports 9209 through 9463. kMaxPort itself is never tried.
                for (int port = kDefaultPort; port < kMaxPort; port++) {
                    try {
                        s_Host = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                        s_Host.Bind(new IPEndPoint(Resources.GetLocalIP(), port));
                        s_Host.Listen(kHostConnectionBacklog);
                        break;
                    } catch (Exception ex) {
                        lastException = ex;
                        // The failed socket is closed before the next port is tried, and s_Host is
                        // reset so the check below sees the failure.
                        if (s_Host != null) {
                            s_Host.Close();
                            s_Host = null;
                        }
                    }
                }
                if (s_Host == null || !s_Host.IsBound) {
                    Behave.Runtime.Resources.LogError("Failed to setup host socket. Last exception: " + lastException);
                    return false;
                }
                try {
                    // Started once per successful bind. OnMonitorConnectThreaded re-arms itself
                    // after each connection.
                    s_Host.BeginAccept(OnMonitorConnectThreaded, s_Host);
                } catch (Exception ex) {
                    Behave.Runtime.Resources.LogError("Exception when beginning accept of monitor connections: " + ex);
                }
            }
            // The broadcast is set up only while s_BroadcastTimer is null. If setup fails, the
            // timer stays null and the next call retries.
            if (s_Host != null && s_Host.IsBound && s_BroadcastTimer == null) {
                var broadcastSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                try {
                    var addr = BroadcastEndPoint.Address;
                    if ((addr.GetAddressBytes()[0] & 0xF0) == 0xE0) // only a multicast group is joined
                        broadcastSocket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership,
                            new MulticastOption(addr));
                    // A time-to-live of 1 keeps multicast announcements on the local subnet.
                    broadcastSocket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, 1);
                    // Connecting a UDP socket fixes its destination, so RemoteInterface.Send needs
                    // no address.
                    broadcastSocket.Connect(BroadcastEndPoint);
                } catch (Exception ex) {
                    Behave.Runtime.Resources.LogError(string.Format(
                        "Exception when attempting to set up service broadcast ({0}:{1}): {2}",
                        BroadcastEndPoint.Address, BroadcastEndPoint.Port, ex));
                    return false;
                }
                s_Broadcaster = new RemoteInterface(broadcastSocket);
                s_BroadcastTimer = new Timer(kBroadcastDelay);
                // Elapsed fires on a thread-pool thread every 3000 ms and announces the host's
                // bound endpoint.
                s_BroadcastTimer.Elapsed += (s, e) => s_Broadcaster.Send(new BroadcastAvailable((IPEndPoint)s_Host.LocalEndPoint));
                s_BroadcastTimer.Enabled = true;
            }
            // Reached only once a host socket is bound. A failed setup returns above without
            // updating the local client.
            Local.Update();
            return true;
        }

        /// <summary>
        /// Handles finishing a thread-based connect operation in a form ready for delegate registration.
        /// </summary>
        /// <param name="result"></param>
        private static void OnMonitorConnectThreaded(IAsyncResult result)
        {
            try {
                // Runs on an I/O thread, so AddMonitor is called off the thread that calls Update.
                var newSocket = s_Host.EndAccept(result);
                Local.AddMonitor(newSocket);
            } catch (Exception ex) {
                Behave.Runtime.Resources.LogError("Exception when accepting incoming connection: " + ex);
            }
            try {
                // The accept is re-armed even if the connection above failed, so one bad
                // connection does not stop further accepts.
                s_Host.BeginAccept(OnMonitorConnectThreaded, s_Host);
            } catch (Exception ex) {
                Behave.Runtime.Resources.LogError("Exception when starting new accept process: " + ex);   
            }
        }

        /// <summary>
        /// Shuts down the service listening for monitor queries to get updates on 
        /// Behave instances.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void StopService()
        {
            if (s_BroadcastTimer != null) {
                // The timer is stopped before the broadcaster is disposed, and nulling it lets
                // VerifyService rebuild the broadcast.
                s_BroadcastTimer.Enabled = false;
                s_BroadcastTimer = null;
            }
            if (s_Broadcaster != null)
                s_Broadcaster.Dispose();
            if (s_Host != null && s_Host.IsBound)
                s_Host.Close();
            s_Host = null;
        }

        #endregion

        private static bool s_DidErrorWebPlayer = false;
    }
}
