using UnityEngine;

/// <summary>
/// Debug screen designed for testing animation transitions between to differents UI screens
/// </summary>
public class DebugScreen : MonoBehaviour
{
   /// <summary>
   /// Hook for animation events or UI callbacks to print a message.
   /// </summary>
   public void DebugText( string p_message)
    {
        Debug.Log(p_message);
    }
}
