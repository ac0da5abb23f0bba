/*
 * Describes a discovered room: its host address and a broadcast timer.
 */
using UnityEngine;

namespace Branevia.SuperstarSoccer.Network.Peer.UNet {

  internal class UNetRoomInfo {
    public float TimeSinceBroadcast;
    public string HostAddress;
  }

}
