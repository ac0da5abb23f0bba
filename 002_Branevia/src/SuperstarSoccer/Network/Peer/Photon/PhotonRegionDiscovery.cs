/*
 * Measures latency to every Photon region once enabled. A temporary LoadBalancingClient connects
 * to the name server and requests the region list; then one BetterPing per region server runs in
 * parallel while a coroutine polls them each frame. Successful ping times are stored in the
 * profile per region, the profile is saved, and the client and pings are torn down. A region that
 * does not answer gets no stored ping.
 */
using System.Collections;
using System.Threading;
using ExitGames.Client.Photon.LoadBalancing;
using Branevia.SuperstarSoccer.Network.Util;
using UnityEngine;
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.Config;

namespace Branevia.SuperstarSoccer.Network.Peer.Photon {

	internal class PhotonRegionDiscovery : MonoBehaviour
         {
		private LoadBalancingClient m_client;

		/// <summary>
		/// Parallel to m_client.AvailableRegions: entry i pings region i.
		/// </summary>
		private BetterPing[] m_regionPings;

		private void Log(string p_msg, params object[] p_params) {
		}

		private void OnEnable() {
			// Discovery restarts on each enable, and disabling tears it down.
			StartCoroutine(DiscoverRegionsRoutine());
		}

		private void OnDisable() {
			Disconnect();
		}

		private void Update() {
			if (m_client != null) {
				// Pumping the client here is what moves m_client.State on for the coroutine's
				// polling.
				m_client.Service();
			}
		}

		private void HandleStateChangeAction(ClientState p_state) {
			Log("HandleStateChangeAction {0}", p_state);
		}

		private void HandleResponseAction(OperationResponse p_response) {
			Log("HandleResponseAction: {0}", p_response);
		}

		private System.Threading.Thread m_pauseThread;
		private LoadBalancingClient m_pauseThreadClient;
		private object m_pauseThreadClientLock = new object();

		private IEnumerator DiscoverRegionsRoutine() {
			yield return null; // Active flag isn't immediately set
			m_client = new LoadBalancingClient(ExitGames.Client.Photon.ConnectionProtocol.Udp);
			m_client.OnStateChangeAction += HandleStateChangeAction;
			m_client.OnOpResponseAction += HandleResponseAction;

			while (ConfigLoader.IsConfigLoaded == false) {
				yield return null;
			}

			m_client.AppId = PhotonNetworkPeer.PhotonAppId;
			m_client.ConnectToNameServer();

			// Once connecting ends, any state other than ConnectedToNameServer is treated as
			// failure.
			while (m_client.State == ClientState.ConnectingToNameServer) { 
				yield return null;
			}

			if (m_client.State != ClientState.ConnectedToNameServer) {
				Debug.LogError("[PhotonNetworkPeer::InitializeRoutine] Error connecting to name server");
				Disconnect();
				yield break;
			}

			m_client.OpGetRegions();

			// The region list arrives asynchronously after OpGetRegions.
			while (m_client.AvailableRegions == null || m_client.AvailableRegions.Length == 0) {
				yield return null;
			}

			var numServers = m_client.AvailableRegions.Length;

			var isCompleted = new bool[numServers];
			var completedPings = 0;

			m_regionPings = new BetterPing[numServers];
			for (int i = 0; i < numServers; i++) {
				var addressAndPort = m_client.AvailableRegionsServers[i];
				// Strips the port so only the host is pinged, e.g. "host:5055" becomes "host".
				var addressOnly = addressAndPort.Remove(addressAndPort.IndexOf(':'));

				var cleanAddress = addressOnly;


				Log(string.Format("ping region {2}: {0} / {1}", addressAndPort, cleanAddress, m_client.AvailableRegions[i]));
				m_regionPings[i] = new BetterPing(cleanAddress, 1500, 40000, 20);
				yield return null;
			}

			// isCompleted makes sure each ping is counted once, and the loop ends when every ping
			// has finished, successfully or not.
			while (completedPings < numServers) { 
				for (int i = 0; i < numServers; i++) {
					if (isCompleted[i]) {
						continue;
					}

					if (m_regionPings[i].isDone) {
						isCompleted[i] = true;
						completedPings++;

						if (m_regionPings[i].success) {
							var region = m_client.AvailableRegions[i];
							var ping = m_regionPings[i].time;
							Log(string.Format("completed ping to region {0}, ip {1} time: {2} attempts: {3}", region, m_regionPings[i].ip, ping, m_regionPings[i].attemptsRequired));
							ProfileFacade.SetPingForMultiplayerRegion(region, ping);
						} else {
							Log(string.Format("unable to ping region {0}, ip {1}", m_client.AvailableRegions[i], m_regionPings[i].ip));
						}
					}
				}

				yield return null;
			}

			// Save profile
			ProfileFacade.SaveProfileIfDirty();

			Disconnect();
		}

		private void Disconnect() {
			// The array is set to null after destroying the pings, so a repeated call skips this
			// part.
			if (m_regionPings != null) {
				for (int i = 0; i < m_regionPings.Length; i++) {
					m_regionPings[i].DestroyPing();
				}

				m_regionPings = null;
			}

			m_client.Disconnect();
			m_client.loadBalancingPeer.StopThread();
		}

		/// <summary>
		/// Same keep-alive scheme as PhotonNetworkPeer: a background thread sends acknowledgements
		/// while paused and exits when the shared client is cleared on resume.
		/// </summary>
		public void OnApplicationPause(bool willPause) {
			// Send keep alive requests on separate thread if paused
			if (willPause) {
				lock (m_pauseThreadClientLock) {
					m_pauseThreadClient = m_client;
				}
				m_pauseThread = new System.Threading.Thread(SendAcks);
				// Make this thread die with main thread
				m_pauseThread.IsBackground = true;
				m_pauseThread.Start();
			} else {
				lock (m_pauseThreadClientLock) {
					m_pauseThreadClient = null;
				}
			}

			if (m_client == null
				||m_client.loadBalancingPeer == null) {
				return;
			}

			if (!willPause) {
				m_client.loadBalancingPeer.Service();
			}
		}

		private void SendAcks() {
			while (m_pauseThreadClient != null) {
				// Lock on client while performing this call
				lock (m_pauseThreadClientLock) {
					if (m_pauseThreadClient != null) {
						m_pauseThreadClient.loadBalancingPeer.SendAcksOnly();
					} else {
						break;
					}
				}
				Thread.Sleep(100);
			}
		}

		private void OnApplicationQuit() {
			m_client.Disconnect();
			m_client.loadBalancingPeer.StopThread();
		}
	}
}
