/*
 * Shows one team slot's minion on a pick screen: the 3D model, its role icons, its name and the
 * slot's position label. Initialize stores the slot's TeamPosition and fills its label. While the
 * component is enabled, clicks from PickComponent are re-sent through OnModelClick with that
 * position, so a listener can tell which slot was clicked. ShowMinion rebuilds the model and the
 * labels, and it remembers what it last showed so that repeat calls do nothing.
 */
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Characters;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.UI.CharacterVariation;
using System;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component
{
    public class MinionPickModelComponent : MonoBehaviour
    {
        /// <summary>
        /// Starts empty rather than null so the case-insensitive Equals in ShowMinion can always be
        /// called on it.
        /// </summary>
        private string m_showingMinionName = string.Empty;
        /// <summary>
        /// Starts as None, so the first ShowMinion call for any real captain passes the repeat
        /// check.
        /// </summary>
        private CharacterModel m_showingCaptain = CharacterModel.None;
        private bool m_showingSecondaryUniform;

        /// <summary>
        /// Carries this slot's TeamPosition, so listeners shared by several slots can tell which
        /// one was clicked.
        /// </summary>
        public Signal<TeamPosition> OnModelClick = new Signal<TeamPosition>();

        #region Inspector
        [Header("Functional components")]
        public CharacterContainerComponent MinionContainer;
        public MinionPickPositionClickComponent PickComponent;
        public Animator SelectionAnimator;

        [Header("Team position")]
        public Text TeamPositionLabel;

        [Header("Minion details")]
        public Text NameLabel;
        public GameObject DefensiveRole;
        public GameObject OffensiveRole;
        public GameObject PlaymakerRole;
        #endregion

        #region Properties
        public TeamPosition TeamPosition { get; private set; }
        #endregion

        #region MonoBehaviour
        private void OnEnable()
        {
            // The subscription is paired with the removal in OnDisable, so a disabled slot never
            // forwards clicks and re-enabling does not add a second listener.
            PickComponent.OnClick.AddListener(ComponentClicked);
        }

        private void OnDisable()
        {
            PickComponent.OnClick.RemoveListener(ComponentClicked);
        }
        #endregion

        /// <summary>
        /// Call before clicks matter, because ComponentClicked sends whatever TeamPosition holds at
        /// the time.
        /// </summary>
        public void Initialize(TeamPosition p_position)
        {
            TeamPosition = p_position;
            TeamPositionLabel.text = LocalizationFacade.GetMinionFieldPosition(p_position);
        }

        public void Select(bool p_selected)
        {
            SelectionAnimator.SetBool("Selected", p_selected);
        }

        /// <summary>
        /// Skips all work when the same name (ignoring case) is already shown for the same captain
        /// and uniform, so the model is not rebuilt and its animation not restarted.
        /// </summary>
        public void ShowMinion(CharacterModel p_captain, CharacterModel p_minion, string p_minionName, bool p_useSecondaryUniform, bool p_isSelected = true)
        {
            // Only the name, captain and uniform are compared. A call that differs only in
            // p_minion or p_isSelected is also skipped, so the animator trigger is not re-sent.
            if (m_showingMinionName.Equals(p_minionName, StringComparison.InvariantCultureIgnoreCase)
                && m_showingCaptain == p_captain && m_showingSecondaryUniform == p_useSecondaryUniform)
                return;

            // The model is created first, so the trigger on the next line reaches the new
            // character's animator.
            MinionContainer.InstantiateCharacter(p_minion, p_captain, p_useSecondaryUniform, p_minionName, false, false, true, true, null);
            MinionContainer.SetAnimatorTrigger(p_isSelected ? "Selected" : "CharacterSelectIdle");

            CharacterRole t_characterRole = CharacterInfoFacade.GetCharacterRole(p_minion);
            // The role goes to the slot's own animator as an integer, next to the "Selected" bool
            // that Select sets.
            SelectionAnimator.SetInteger("Role", (int)t_characterRole);
            ShowRole(t_characterRole);

            NameLabel.text = LocalizationFacade.GetMinionName(p_minionName);
            // A null name is stored as empty, so the next Equals call on the field still works.
            m_showingMinionName = p_minionName ?? string.Empty;
            m_showingCaptain = p_captain;
            m_showingSecondaryUniform = p_useSecondaryUniform;
        }

        private void ComponentClicked()
        {
            OnModelClick.Dispatch(TeamPosition);
        }

        /// <summary>
        /// Turns on at most one of the three role objects. A role matching none of the three hides
        /// all of them.
        /// </summary>
        private void ShowRole(CharacterRole p_role)
        {
            DefensiveRole.SetActive(p_role == CharacterRole.Defensive);
            OffensiveRole.SetActive(p_role == CharacterRole.Offensive);
            PlaymakerRole.SetActive(p_role == CharacterRole.Playmaker);
        }
    }
}
