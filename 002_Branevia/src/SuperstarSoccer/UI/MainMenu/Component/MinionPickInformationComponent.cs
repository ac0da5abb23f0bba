/*
 * Manages the row of minion portraits on the pick screen. Initialize names each portrait after its
 * GameObject. UpdateSelectedMinions marks the active minion as selected and the three passed names
 * as unavailable. Portrait clicks reach this component through the static
 * MinionPickPortraitComponent.OnPortraitClicked signal while it is enabled, and are re-dispatched
 * by name through OnMinionPortraitClicked. Joystick selection calls
 * ScreensManager.EnableFlowButtons with all-false arguments and focuses the active minion's
 * portrait. DeactivateJoystickSelection clears the focus and calls EnableFlowButtons(true, false,
 * true) one frame later.
 */
using System;
using System.Collections.Generic;
using Branevia.SuperstarSoccer.UI.Component;
using Branevia.SuperstarSoccer.UI.MainMenu.Screen;
using Branevia.Utilities;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component
{
    public class MinionPickInformationComponent : MonoBehaviour
    {
        public Signal<string> OnMinionPortraitClicked = new Signal<string>();

        private Animator m_animatorCache;
        
        public List<MinionPickPortraitComponent> PortraitList = new List<MinionPickPortraitComponent>();

        private Animator m_animator
        {
            get { return m_animatorCache ?? (m_animatorCache = GetComponent<Animator>()); }
        }

        private void OnEnable()
        {
            // The portrait signal is static, so every enabled instance receives clicks from every
            // portrait.
            MinionPickPortraitComponent.OnPortraitClicked.AddListener(PortraitClicked);
        }

        private void OnDisable()
        {
            MinionPickPortraitComponent.OnPortraitClicked.RemoveListener(PortraitClicked);
        }

        public void Initialize()
        {
            for (int i = 0; i < PortraitList.Count; i++)
            {
                // Must run before the name comparisons below, since they read MinionName.
                PortraitList[i].MinionName = PortraitList[i].transform.name.ToLowerInvariant();
            }
        }

        public void SwapInformation()
        {
            m_animator.SetTrigger("Swap");
        }

        public void UpdateSelectedMinions(string p_activeMinion, string p_child1, string p_child2, string p_child3)
        {
            for (int i = 0; i < PortraitList.Count; i++)
            {
                // Inactive portraits keep whatever flags they had before.
                if (!PortraitList[i].gameObject.activeInHierarchy)
                {
                    continue;
                }

                // The two flags are computed independently, so a name that is both the active
                // minion and a listed child gets both.
                bool isSelected = PortraitList[i].MinionName.Equals(p_activeMinion,
                    StringComparison.InvariantCultureIgnoreCase);
                bool isNotAvailable = PortraitList[i].MinionName.Equals(p_child1,
                                          StringComparison.InvariantCultureIgnoreCase) ||
                                      PortraitList[i].MinionName.Equals(p_child2,
                                          StringComparison.InvariantCultureIgnoreCase) ||
                                      PortraitList[i].MinionName.Equals(p_child3,
                                          StringComparison.InvariantCultureIgnoreCase);

                PortraitList[i].SetSelected(isSelected);
                PortraitList[i].SetNotAvailable(isNotAvailable);
            }
        }

        public void ActivateJoystickSelection(string p_activeMinion)
        {
            ScreensManager.EnableFlowButtons(false, false, false);

            for (int i = 0; i < PortraitList.Count; i++)
            {
                if (PortraitList[i].MinionName.Equals(p_activeMinion, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Each matching portrait in turn becomes the navigation target, so with
                    // duplicate names the last one wins. Its selected and unavailable marks are
                    // cleared.
                    NavigationElementComponent.SetCurrentTarget(PortraitList[i].GetComponent<NavigationElementComponent>());

                    PortraitList[i].SetSelected(false);
                    PortraitList[i].SetNotAvailable(false);
                }
            }
        }

        public void DeactivateJoystickSelection()
        {
            // Deferred by one frame, and both the focus reset and the EnableFlowButtons call
            // happen inside that deferred step.
            CoroutineTools.InvokeNextFrame(
                ()
                    =>
                {
                    NavigationElementComponent.SetCurrentTarget(null);
                    ScreensManager.EnableFlowButtons(true, false, true);
                });
        }

        public void PingPortrait(string p_minionName)
        {
            for (int i = 0; i < PortraitList.Count; i++)
            {
                if (PortraitList[i].MinionName.Equals(p_minionName, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Every portrait whose name matches is pinged, not just the first.
                    PortraitList[i].Ping();
                }
            }
        }

        private void PortraitClicked(string p_name)
        {
            OnMinionPortraitClicked.Dispatch(p_name);
        }
    }
}
