/*
 * Turns held keys into a 1D axis value, read again on each Update. One key gives 0 or 1, and a
 * negative/positive pair gives -1, 0 or 1.
 */
using UnityEngine;

namespace Branevia.Input.Mapping.Axis
{
    public class KeyAxis1D : IAxis1D
    {
        private KeyCode[] m_keys;

        public KeyAxis1D(KeyCode p_key)
        {
            m_keys = new KeyCode[] { p_key };
        }

        public KeyAxis1D(KeyCode p_keyNegative, KeyCode p_keyPositive)
        {
            m_keys = new KeyCode[] { p_keyNegative, p_keyPositive };
        }

        public float Value { get; private set; }

        public void Update()
        {
            // A null key array leaves Value at its last value.
            if(m_keys != null)
            {
                if (m_keys.Length == 1)
                {
                    if (UnityEngine.Input.GetKey(m_keys[0]))
                    {
                        Value = 1;
                    }
                    else
                    {
                        Value = 0;
                    }
                }
                else if (m_keys.Length >= 2)
                {
                    // Value is reset first so each frame starts from 0. Holding both keys cancels
                    // to 0, and holding only the first gives -1.
                    Value = 0;
                    if(UnityEngine.Input.GetKey(m_keys[0]))
                    {
                        Value--;
                    }
                    if (UnityEngine.Input.GetKey(m_keys[1]))
                    {
                        Value++;
                    }
                }
            }
        }
    }
}
