/*
 * Debug overlay that rebuilds a report every frame: the frame count, the network match timestamp
 * and, for a Photon peer, two dispatch and send timing stats. It writes the report to a Text on
 * the same object and can also log the timestamp to the console.
 */
using ExitGames.Client.Photon;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.Network.Debugging
{
    public class NetworkDebugInfoView : MonoBehaviour
    {
        public bool DebugMatchTimestamp = true;
        public bool DebugMatchTimestampToConsole = true;
        public bool DebugPhotonData = true;

        void Update()
        {
            // Looked up each frame. Without a Text component the report is skipped, but the
            // console log below still runs.
            var textUi = GetComponent<Text>();
            if (textUi != null)
            {
                var builder = new StringBuilder();
                builder.Append("NETWORK DEBUG INFO").AppendLine().AppendLine();
                builder.AppendFormat("Frame: {0}", Time.frameCount).AppendLine();
                if (DebugMatchTimestamp)
                {
                    builder.AppendFormat("Match Timestamp: {0}", NetworkManager.MatchTimestamp).AppendLine();
                }
                if (DebugPhotonData)
                {
                    // The cast yields null for any other peer type, so the Photon section is left
                    // out.
                    var photonPeer = NetworkManager.Peer as Branevia.SuperstarSoccer.Network.Peer.Photon.PhotonNetworkPeer;
                    if (photonPeer != null)
                    {
                        TrafficStatsGameLevel traffic = photonPeer.Client.loadBalancingPeer.TrafficStatsGameLevel;
                        builder.Append("Photon peer TrafficStatsGameLevel:").AppendLine();
                        builder.AppendFormat("- LongestDeltaBetweenDispatching: {0}", traffic.LongestDeltaBetweenDispatching).AppendLine();
                        builder.AppendFormat("- LongestDeltaBetweenSending : {0}", traffic.LongestDeltaBetweenSending).AppendLine();
                    }
                }
                textUi.text = builder.ToString();
            }

            // Independent of the Text check, so it logs every frame while enabled.
            if (DebugMatchTimestampToConsole)
            {
                Debug.LogFormat("On frame {0} MatchTimestamp:{1}", Time.frameCount, NetworkManager.MatchTimestamp);
            }
        }
    }
}
