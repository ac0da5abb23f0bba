/*
 * Manages a row of stadium buttons. It turns button clicks and left/right directional input into
 * OnStadiumSelected dispatches. While enabled, it listens to the shared button-click signal and
 * the UI direction signal. Dispatching a stadium does not change highlights by itself:
 * SelectStadium must be called to highlight a button and sync the index that directional input
 * steps from.
 */
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Input;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Signals;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component
{
    public class StadiumSelectComponent : MonoBehaviour
    {
        #region Inspector
        [SerializeField]
        private List<StadiumButtonComponent> m_stadiumButtonList = new List<StadiumButtonComponent>();
        #endregion

        #region Signals
        public Signal<StadiumModel> OnStadiumSelected = new Signal<StadiumModel>();
        #endregion

        #region Private
        /// <summary>
        /// Index into m_stadiumButtonList that directional input moves from. SelectStadium and
        /// directional moves update it.
        /// </summary>
        private int m_selectedIndex;
        #endregion

        #region MonoBehaviour
        private void OnEnable()
        {
            StadiumButtonComponent.OnStadiumClicked.AddListener(ClickedStadium);
            Signals.Input.OnUIDirection.AddListener(HandleUIDirection);
        }

        private void OnDisable()
        {
            StadiumButtonComponent.OnStadiumClicked.RemoveListener(ClickedStadium);
            Signals.Input.OnUIDirection.RemoveListener(HandleUIDirection);
        }
        #endregion

        #region Input
        private void HandleUIDirection(int p_playerID, Signals.Input.UIDirection p_direction)
        {
            // Input from any player other than the current UI player is ignored.
            if (p_playerID == UIInputManager.CurrentPlayer)
            {
                int t_newSelectedIndex = m_selectedIndex;
                if (p_direction == Signals.Input.UIDirection.Left)
                {
                    t_newSelectedIndex--;
                }
                else if (p_direction == Signals.Input.UIDirection.Right)
                {
                    t_newSelectedIndex++;
                }

                // Directions other than Left and Right leave the index unchanged, so they do
                // nothing.
                if (t_newSelectedIndex != m_selectedIndex)
                {
                    // Wraps around the list. For example, with 4 buttons, Left from index 0 gives
                    // (-1 + 4) % 4 = 3, and Right from 3 gives 7 % 4 = 3... more precisely (4 + 4)
                    // % 4 = 0.
                    m_selectedIndex = (t_newSelectedIndex + m_stadiumButtonList.Count) % m_stadiumButtonList.Count;

                    var t_stadiumButton = m_stadiumButtonList[m_selectedIndex];
                    // Goes through the same path as a pointer click, so listeners cannot tell a
                    // directional move from a click.
                    ClickedStadium(t_stadiumButton.Stadium);
                }
            }
        }
        #endregion

        #region Public
        /// <summary>
        /// The two lists are read by the same index, and each listed stadium is expected to have a
        /// matching button, because the lookup result is used directly.
        /// </summary>
        public void Initialize(IList<StadiumModel> p_stadiumList, IList<bool> p_isLockedStadiumList)
        {
            for (int i = 0; i < p_stadiumList.Count; i++)
            {
                GetStadiumButton(p_stadiumList[i]).Initialize(p_isLockedStadiumList[i]);
            }
        }

        private StadiumButtonComponent GetStadiumButton(StadiumModel p_stadium)
        {
            for (int i = 0; i < m_stadiumButtonList.Count; i++)
            {
                if (m_stadiumButtonList[i].Stadium == p_stadium)
                    return m_stadiumButtonList[i];
            }

            // Reached only when no button in the list has this stadium.
            return null;
        }

        private void ClickedStadium(StadiumModel p_stadium)
        {
            OnStadiumSelected.Dispatch(p_stadium);
        }

        /// <summary>
        /// Highlights only the button whose stadium matches and clears all the others. If nothing
        /// matches, every button is cleared and m_selectedIndex keeps its old value.
        /// </summary>
        public void SelectStadium(StadiumModel p_stadium)
        {
            for (int i = 0; i < m_stadiumButtonList.Count; i++)
            {
                m_stadiumButtonList[i].Select(m_stadiumButtonList[i].Stadium == p_stadium);

                if (m_stadiumButtonList[i].Stadium == p_stadium)
                {
                    m_selectedIndex = i;
                }

            }
        }
        #endregion
    }
}
