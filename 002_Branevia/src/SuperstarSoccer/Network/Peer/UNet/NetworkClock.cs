/*
 * Keeps a game clock shared by the two peers. The host sends its raw NetworkTransport timestamp
 * every TimestampPacketSendInterval seconds on the unreliable channel, and UNetNetworkPeer routes
 * event id 250 to HandleTimestampPacket. That handler smooths the one-way delay the transport
 * reports and restarts the elapsed timer. On a client, ServerTime adds that delay and the time
 * since the packet arrived to the last host stamp; on the host it is the host's own timestamp.
 */
using System;

using UnityEngine;
using UnityEngine.Networking;

namespace Branevia.SuperstarSoccer.Network.Peer.UNet {

  internal class NetworkClock : MonoBehaviour {

    [HideInInspector]
    public UNetNetworkPeer Peer;
    public float TimestampPacketSendInterval = 0.2f;
    public float TimestampDelayFilterStrength = 0.95f;
    public const byte TimestampPacketId = 250;

    private int m_lastServerTimeMillis;
    private float m_secondsSinceLastServerTime;

    /// <summary>
    /// A negative value means no delay sample has arrived yet, so the first valid packet is taken
    /// as is rather than blended.
    /// </summary>
    private float m_currentServerDelayMillis = -1.0f;

    private float m_timeSinceTimestampSent;
    private byte[] m_timestampBytes = new byte[4];

    public int ServerTime {
      get {
        if ( NetworkManager.IsHost ) {
          return NetworkTransport.GetNetworkTimestamp();
        } else {
          // Example: last stamp 10000 ms, smoothed delay 40 ms and 0.1 s since arrival give 10000
          // + round(40 + 100) = 10140.
          return m_lastServerTimeMillis + Mathf.RoundToInt(m_currentServerDelayMillis + 1000.0f * m_secondsSinceLastServerTime);
        }
      }
    }

    /// <summary>
    /// Writes the int in the machine's own byte order, which is the order BitConverter.ToInt32
    /// reads it back in HandleTimestampPacket.
    /// </summary>
    private void GetBytes(int p_value, byte[] p_result, int p_startIndex) {
      byte b0 = (byte) ((p_value >> 0) & 0xFF);
      byte b1 = (byte) ((p_value >> 8) & 0xFF);
      byte b2 = (byte) ((p_value >> 16) & 0xFF);
      byte b3 = (byte) ((p_value >> 24) & 0xFF);

      if ( BitConverter.IsLittleEndian ) {
        p_result[p_startIndex + 0] = b0;
        p_result[p_startIndex + 1] = b1;
        p_result[p_startIndex + 2] = b2;
        p_result[p_startIndex + 3] = b3;
      } else {
        p_result[p_startIndex + 0] = b3;
        p_result[p_startIndex + 1] = b2;
        p_result[p_startIndex + 2] = b1;
        p_result[p_startIndex + 3] = b0;
      }
    }

    private void SendTimestampPacket() {
      if ( NetworkManager.IsInGame ) {
        int ts = NetworkTransport.GetNetworkTimestamp();
        GetBytes(ts, m_timestampBytes, 0);
        // Sent uncached and unreliable, because a lost stamp is soon replaced by the next one.
        Peer.SendEventRaw(TimestampPacketId, m_timestampBytes, p_cache: false, p_reliable: false);
      }
    }

    public void HandleTimestampPacket(byte[] p_data) {
      int remoteTimestampMillis = BitConverter.ToInt32(p_data, 0);
      byte error;
      int packetDelay = NetworkTransport.GetRemoteDelayTimeMS(
        Peer.GameplayHostId, Peer.GameplayConnectionId,
        remoteTimestampMillis, out error);

      if ( error == (byte) NetworkError.Ok ) {
        if ( m_currentServerDelayMillis < 0) {
          m_currentServerDelayMillis = packetDelay;
        } else {
          // Mathf.Lerp with strength 0.95 gives 0.05 × sample + 0.95 × old delay. For example, old
          // 40 and sample 60 give 41.
          m_currentServerDelayMillis = Mathf.Lerp(packetDelay, m_currentServerDelayMillis, TimestampDelayFilterStrength);
        }
        m_lastServerTimeMillis = remoteTimestampMillis;
        m_secondsSinceLastServerTime = 0f;
      }
    }

    private void Update() {
      // Unscaled time keeps the elapsed count at real speed when Time.timeScale changes.
      m_secondsSinceLastServerTime += Time.unscaledDeltaTime;

      if ( Peer.IsMasterClient ) {
        m_timeSinceTimestampSent += Time.unscaledDeltaTime;
        if ( m_timeSinceTimestampSent >= TimestampPacketSendInterval ) {
          m_timeSinceTimestampSent = 0f;
          SendTimestampPacket();
        }
      }
    }
  }

}
