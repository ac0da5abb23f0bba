/*
 * Holds the virtual control layouts and exposes static entry points through a single instance
 * registered in Awake. All layouts start hidden, and SetupVirtualInput enables only the layout
 * whose scheme and handedness match. Hide/ShowAllControls toggle two pivots; when showing, the
 * second pivot is enabled two frames after the first. Every static call does nothing until an
 * instance has woken.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Branevia.SuperstarSoccer.Input;

namespace Branevia.SuperstarSoccer.UI.Ingame.VirtualInput
{
    public class VirtualIncontrolsView : MonoBehaviour
    {
        [System.Serializable]
        public struct ControlMap
        {
            public InputSchemeConfig Config;
            public bool IsLeftHanded;
            public GameObject Controls;
        }

        [Space(10)]
        public List<ControlMap> InputList = new List<ControlMap>();
        public GameObject DisablePivot;
        public GameObject DelayedEnablePivot;

        /// <summary>
        /// Set by each Awake, so the most recently woken view receives all static calls.
        /// </summary>
        static VirtualIncontrolsView m_instance;

        void Awake()
        {
            m_instance = this;

            // Keeps every layout hidden until SetupVirtualInput picks one.
            DeactivateAll();
        }

        public static void HideAllControls()
        {
            if (m_instance != null)
            {
                m_instance.DisablePivot.SetActive(false);
                m_instance.DelayedEnablePivot.SetActive(false);
            }
        }

        public static void ShowAllControls()
        {
            if (m_instance != null)
            {
                m_instance.DisablePivot.SetActive(true);

                m_instance.StartCoroutine(DelayedActivateRoutine());
            }
        }

        static IEnumerator DelayedActivateRoutine()
        {
            yield return null;
            yield return null;

            m_instance.DelayedEnablePivot.SetActive(true);
        }

        public static void SetupVirtualInput(InputSchemeConfig p_config,
                                             bool p_isLeftHanded,
                                             int p_localPlayerId = 0)
        {
            // Only local player 0 changes the layout; calls for any other local player are
            // ignored.
            if (m_instance != null &&
                p_localPlayerId == 0)
            {
                m_instance.ActivateInput(p_config, p_isLeftHanded);
            }
        }

        void ActivateInput(InputSchemeConfig p_config,
                           bool p_isLeftHanded)
        {
            for (int i = 0; i < InputList.Count; ++i)
            {
                // Every entry matching both scheme and handedness is enabled and all others are
                // disabled. If no entry matches, every layout ends hidden.
                bool isTargetSetup = (InputList[i].Config == p_config &&
                                      InputList[i].IsLeftHanded == p_isLeftHanded);

                InputList[i].Controls.SetActive(isTargetSetup);
            }
        }

        void DeactivateAll()
        {
            for (int i = 0; i < InputList.Count; ++i)
            {
                InputList[i].Controls.SetActive(false);
            }
        }
    }
}
