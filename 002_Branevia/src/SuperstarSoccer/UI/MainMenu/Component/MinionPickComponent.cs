/*
 * One minion slot on the pick screen. ShowMinion loads the minion's model into Container and fills
 * the name, role, icon and stat sliders of both the slot and its detail card. Whether the card is
 * open lives only in the Animator bool "OpenCard", which CardClickedNotification toggles, and
 * OnCardOpened fires only when it opens. The arrow handlers report this slot's TeamPosition, set
 * by Initialize. Once a look-at target is given, LateUpdate turns the slot about the vertical axis
 * relative to that target.
 */
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.UI.Component;
using Branevia.SuperstarSoccer.UI.MainMenu.Model;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component
{
    public class MinionPickComponent : MonoBehaviour
    {
        [Header("Rotation Pivot")] public Transform RotationPivot;
        [Header("Model Loader")] public CharacterContainerComponent Container;
        [Header("Role Images")] public Sprite DefensiveIconImage;
        public Sprite OffensiveIconImage;
        public Sprite PlaymakerIconImage;
        [Header("Screen Components")] public CompoundLabel RoleName;
        public CompoundLabel MinionName;
        public Image Icon;
        
        public CompoundLabel CardRoleName;
        public Image CardIcon;
        public Text CardMinionName;
        public Text CardMinionDescription;
        public SliderLerp CardRunningSlider;
        public SliderLerp CardPassingSlider;
        public SliderLerp CardTacklingSlider;
        public SliderLerp CardShootingSlider;

        public Signal<MinionPickComponent> OnCardOpened = new Signal<MinionPickComponent>();
        public Signal<TeamPosition> OnLeftArrowClick = new Signal<TeamPosition>();
        public Signal<TeamPosition> OnRightArrowClick = new Signal<TeamPosition>();

        private Transform m_lookAtTarget;
        private Animator m_animator;

        /// <summary>
        /// Reads the animator parameter, so there is no separate field that could disagree with it.
        /// </summary>
        public bool CardShowing { get { return m_animator.GetBool("OpenCard"); } }

        public TeamPosition TeamPosition { get; private set; }

        void Awake()
        {
            m_animator = GetComponent<Animator>();
        }

        void LateUpdate()
        {
            // No rotation happens until Initialize supplies a target.
            if (m_lookAtTarget == null) return;

            // The vector from the target to this object makes the slot face away from the target.
            Quaternion lookAtRotation = Quaternion.LookRotation(transform.position - m_lookAtTarget.position);

            // Only the yaw is taken, and the current pitch and roll are kept, so the slot turns
            // about the vertical axis only.
            Quaternion pivotRotation = Quaternion.Euler(transform.eulerAngles.x, lookAtRotation.eulerAngles.y,
                transform.eulerAngles.z);

            transform.rotation = pivotRotation;
        }

        public void Initialize(Transform p_lookAtTarget, TeamPosition p_position)
        {
            m_lookAtTarget = p_lookAtTarget;
            TeamPosition = p_position;
        }

        public void ShowMinion(MinionStatsData p_data, CharacterModel p_captain, bool p_instantSlider = false)
        {
            Container.InstantiateCharacter(
                p_data.Model,
                p_captain,
                false,
                p_data.NameKey,
                false,
                true,
                true,
                true,
                null);
            
            Container.SetAnimatorTrigger("CharacterSelectIdle");

            // The role icon is chosen once and reused for the card icon below.
            RoleName.Text = LocalizationFacade.GetRoleName(p_data.Role);
            MinionName.Text = LocalizationFacade.GetMinionName(p_data.NameKey);
            Icon.sprite = GetSpriteForRole(p_data.Role);
            
            CardRoleName.Text = LocalizationFacade.GetRoleName(p_data.Role);
            CardIcon.sprite = Icon.sprite;
            CardMinionName.text = LocalizationFacade.GetMinionNameWithAge(p_data.NameKey);
            CardMinionDescription.text = LocalizationFacade.GetMinionDescription(p_data.NameKey);
            // Each stat is divided by 10 for the slider, so a Running value of 7 becomes 0.7.
            // p_instantSlider is passed through to every slider.
            CardRunningSlider.SetValue(p_data.Running / 10f, p_instantSlider);
            CardPassingSlider.SetValue(p_data.Passing / 10f, p_instantSlider);
            CardTacklingSlider.SetValue(p_data.Tackling / 10f, p_instantSlider);
            CardShootingSlider.SetValue(p_data.Shooting / 10f, p_instantSlider);
        }

        public void CardClickedNotification()
        {
            // The click toggles the card, and listeners hear only about openings, not closings.
            if (CardShowing)
            {
                CloseCard();
            }
            else
            {
                OpenCard();
                OnCardOpened.Dispatch(this);
            }
        }

        public void ArrowLeftClick()
        {
            OnLeftArrowClick.Dispatch(TeamPosition);
        }

        public void ArrowRightClick()
        {
            OnRightArrowClick.Dispatch(TeamPosition);
        }

        public void OpenCard()
        {
            m_animator.SetBool("OpenCard", true);
        }

        public void CloseCard()
        {
            m_animator.SetBool("OpenCard", false);
        }

        private Sprite GetSpriteForRole(CharacterRole p_role)
        {
            switch (p_role)
            {
                case CharacterRole.Offensive:
                    return OffensiveIconImage;
                case CharacterRole.Defensive:
                    return DefensiveIconImage;
                case CharacterRole.Playmaker:
                    return PlaymakerIconImage;
                // Any role without its own case falls back to the defensive icon.
                default:
                    return DefensiveIconImage;
            }
        }
    }
}
