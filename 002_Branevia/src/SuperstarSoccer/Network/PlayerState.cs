/*
 * Snapshot of one player's network state: id, position, velocity and look direction. Instances
 * come from a static pool, and Allocate sets the position bounds and speed limit that the packing
 * relies on. Serialize writes a compact record: an id byte, a position quantized within those
 * bounds, a heading byte and a speed byte. Deserialize reads it back in the same order.
 * Interpolate blends two snapshots, and Extrapolate moves one forward from the last one received.
 */
using System.Text;
using System.Collections.Generic;

using UnityEngine;

using Branevia.SuperstarSoccer.Network.Util;

namespace Branevia.SuperstarSoccer.Network {

  public class PlayerState {

    public int Timestamp;
    public int LastResetPositionTimestamp;
    public bool PositionsReset;

    public CharacterId CharacterId;

    public Vector3 Position;
    public Vector3 Velocity;         // Velocity's last updated value is at Position Time
    public Vector3 LookDirection;

    private Vector3 m_minPosition;
    private Vector3 m_maxPosition;
    private float m_maxSpeed;

    private PlayerState() {
    }

    /// <summary>
    /// Public fields are not cleared when an instance is reused, so a reused state keeps its
    /// earlier values until they are overwritten.
    /// </summary>
    private static Stack<PlayerState> m_instances = new Stack<PlayerState>();

    public static PlayerState Allocate(Vector3 p_minPosition, Vector3 p_maxPosition, Vector3 p_minVelocity, Vector3 p_maxVelocity) {
      PlayerState result;
      if ( m_instances.Count > 0 ) {
        result = m_instances.Pop();
      } else {
        result = new PlayerState();
      }

      result.m_minPosition = p_minPosition;
      result.m_maxPosition = p_maxPosition;
      // Only the magnitude of the maximum velocity is kept, as the upper end of the speed byte.
      result.m_maxSpeed = p_maxVelocity.magnitude;

      return result;
    }

    public static void Deallocate(PlayerState p_state) {
      m_instances.Push(p_state);
    }

    public int Deserialize(byte[] p_data, int p_startIndex = 0) {
      int idx = p_startIndex;

      this.CharacterId = new CharacterId( (sbyte)p_data[idx++] );

      // Y is given 0 bits, and X and Z use 14 and 10 bits within the bounds set by Allocate.
      idx = BytePacker.UnpackPoint(p_data, idx, out Position,
        m_minPosition, m_maxPosition,
        p_bitsX: 14,
        p_bitsY: 0, p_bitsZ: 10);

      float ld = (p_data[idx++]) * 360f / 256f;

      float v = p_data[idx++] * m_maxSpeed / 255;

      // Rotating right by -ld about up gives (cos ld, 0, sin ld), which matches Atan2(z, x) in
      // Serialize.
      LookDirection = Quaternion.AngleAxis(-ld, Vector3.up) * Vector3.right;
      // Only speed is sent, so velocity is rebuilt along the look direction.
      Velocity = v * LookDirection;

      return idx;
    }

    public int Serialize(byte[] p_data, int p_startIndex = 0) {
      int idx = p_startIndex;

      p_data[idx++] = (byte)(CharacterId.Value);

      idx = BytePacker.PackPoint(p_data, idx, Position,
        m_minPosition, m_maxPosition,
        p_bitsX: 14,
        p_bitsY: 0, p_bitsZ: 10,
        p_clamp: true);

      float ld = Mathf.Atan2(LookDirection.z, LookDirection.x) * Mathf.Rad2Deg;

      float v = Velocity.magnitude;

      // Heading in 256 steps, about 1.4 degrees each. 359.9 degrees rounds to 256, and the byte
      // cast wraps that to 0.
      p_data[idx++] = (byte) Mathf.RoundToInt(256 * Mathf.Repeat(ld, 360) / 360);
      // Speed is clamped to [0, 1] of the maximum. For example, max 8 and speed 4 give 128, which
      // decodes to about 4.02.
      p_data[idx++] = (byte) Mathf.RoundToInt(255 * Mathf.Clamp01(v / m_maxSpeed));

      return idx;
    }

    public void Interpolate(PlayerState p_left, PlayerState p_right, float p_factor) {
      // Unity's Lerp clamps p_factor to [0, 1], so this never goes past either snapshot.
      Timestamp = Mathf.RoundToInt(Mathf.Lerp(p_left.Timestamp, p_right.Timestamp, p_factor));
      Position = Vector3.Lerp(p_left.Position, p_right.Position, p_factor);
      Velocity = Vector3.Lerp(p_left.Velocity, p_right.Velocity, p_factor);
      LookDirection = Vector3.Lerp(p_left.LookDirection, p_right.LookDirection, p_factor).normalized;
    }

    public void Extrapolate(PlayerState p_lastState, float p_time, float p_weight = 1f) {
      Extrapolate(p_lastState, p_time, float.PositiveInfinity, p_weight);
    }

    public void Extrapolate(PlayerState p_lastState, float p_time, float p_maxMovement, float p_weight = 1f) {
      // p_time is in seconds and Timestamp is in milliseconds.
      Timestamp = p_lastState.Timestamp + Mathf.RoundToInt(1000f * p_time);

      // Velocity eases toward the received value at a rate of 5 per second of frame time, rather
      // than snapping to it.
      Velocity = Vector3.Lerp(Velocity, p_lastState.Velocity, 5.0f * Time.deltaTime);

      Vector3 prevPos = Position;

      // The target is the last received position moved on by its velocity for p_time, blended in
      // by p_weight.
      Vector3 lastPos = Vector3.Lerp(Position, p_lastState.Position + p_lastState.Velocity * p_time, p_weight);
      Vector3 diffVector = (lastPos - Position);
      if ( diffVector.magnitude < p_maxMovement ) {
        Position = lastPos;
      } else {
        // The step is capped. For example, with a target 2 units away and a cap of 0.5, the player
        // moves only 0.5 toward it.
        Position += diffVector.normalized * p_maxMovement;
      }

      // Below a speed of 0.1 the received heading is used, because a tiny step has no stable
      // direction.
      if ( Velocity.sqrMagnitude < 0.01f ) {
        LookDirection = p_lastState.LookDirection;
      } else {
        LookDirection = (Position - prevPos).normalized;
      }
    }

    public override string ToString() {
      var sb = new StringBuilder();

      sb.Append("- Team: ").Append(CharacterId.Team).AppendLine();
      sb.Append("- TeamPosition: ").Append(CharacterId.TeamPosition).AppendLine();
      sb.Append("- Timestamp: ").Append(Timestamp).AppendLine();
      sb.Append("- Position: ").Append(Position).AppendLine();
      sb.Append("- Velocity: ").Append(Velocity).AppendLine();
      sb.Append("- LookDirection: ").Append(LookDirection).AppendLine();

      return sb.ToString();
    }

  }

}
