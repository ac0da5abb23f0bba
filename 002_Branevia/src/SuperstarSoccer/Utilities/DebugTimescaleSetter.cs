/*
 * Lets keyboard keys set Time.timeScale: the number row picks fixed values, and minus or equals
 * nudge it by TimescaleStep, kept between 0 and MaxTimescale.
 */
using UnityEngine;

namespace Branevia.SuperstarSoccer.Utilities
{
    public class DebugTimescaleSetter : MonoBehaviour
    {
        public float MaxTimescale = 10;
        public float TimescaleStep = 0.025f;

        KeyCode[] m_keys = new KeyCode[]
        {
            KeyCode.BackQuote, KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4, KeyCode.Alpha5, KeyCode.Alpha6, KeyCode.Alpha7, KeyCode.Alpha8, KeyCode.Alpha9, KeyCode.Alpha0
        };

        void Update()
        {
            for (int i = 0; i < m_keys.Length; ++i)
            {
                if (UnityEngine.Input.GetKeyDown(m_keys[i]))
                {
                    // The scale is the key's index times 0.1: BackQuote gives 0, Alpha1 gives 0.1,
                    // and Alpha0 at index 10 gives 1.
                    Time.timeScale = i * 0.1f;
                }
            }
            
            if (UnityEngine.Input.GetKeyDown(KeyCode.Minus))
            {
                Time.timeScale = Mathf.Max(Time.timeScale - TimescaleStep, 0);
            }
            if (UnityEngine.Input.GetKeyDown(KeyCode.Equals))
            {
                Time.timeScale = Mathf.Min(Time.timeScale + TimescaleStep, MaxTimescale) ;
            }
        }
    }
}
