/*
 * Debug helpers for converting strings to raw bytes and logging byte arrays.
 */
using System.Text;

using UnityEngine;
using UnityEngine.Networking;

namespace Branevia.SuperstarSoccer.Network.Peer.UNet {

  internal class UNetUtils : MonoBehaviour {
    public static byte[] GetBytes(string str) {
      // Copies the UTF-16 code units raw, 2 bytes per char, so "ab" becomes 4 bytes. GetString
      // reverses this.
      byte[] bytes = new byte[str.Length * sizeof(char)];
      System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
      return bytes;
    }

    public static string GetString(byte[] bytes) {
      char[] chars = new char[bytes.Length / sizeof(char)];
      System.Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
      return new string(chars);
    }

    public static void PrintData(string p_name, byte[] p_data, int p_size) {
      var sb = new StringBuilder();

      sb.Append(p_name).Append(": ");

      if ( p_data == null ) {
        sb.Append("null");
      } else {
        // Prints at most p_size bytes as comma-separated decimals, for example "buf: 1, 2, 3".
        for ( int i = 0; i < Mathf.Min(p_size, p_data.Length); i++ ) {
          if ( i > 0 ) {
            sb.Append(", ");
          }

          sb.Append(p_data[i]);
        }
      }

      Debug.LogWarning(sb.ToString());
    }
  }

}
