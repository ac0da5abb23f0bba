/*
 * Finds every IngameMenuScreen under this object once, including inactive ones. It calls
 * Initialize on each when enabled and Terminate on each when disabled, so every enable/disable
 * cycle pairs the two calls.
 */
using UnityEngine;
using Branevia.SuperstarSoccer.UI.Ingame.Component;

namespace Branevia.SuperstarSoccer.UI.Ingame
{
    public class IngameMenuInitializer : MonoBehaviour
    {
        private IngameMenuScreen[] m_screens;
        // Use this for initialization
        void Awake()
        {
            m_screens = GetComponentsInChildren<IngameMenuScreen>(true);
        }

        void OnEnable()
        {
            for(int i = 0; i < m_screens.Length; i++)
            {
                m_screens[i].Initialize();
            }
        }

        void OnDisable()
        {
            for (int i = 0; i < m_screens.Length; i++)
            {
                m_screens[i].Terminate();
            }
        }
    }
}
