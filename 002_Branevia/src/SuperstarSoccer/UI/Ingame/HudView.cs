/*
 * Sets up the match HUD once match setup finishes: captain portraits, one head indicator per field
 * player that has a pivot, and the training flag. It then fires an animator trigger for the acting
 * side on each special move. It also converts positions in a chain. A world point becomes
 * gameplay-camera pixels, those pixels are scaled by the UI camera's pixel size into 0–1 values,
 * and the result is mapped between two reference transforms into local HUD space.
 */
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Gameplay;
using Branevia.SuperstarSoccer.Gameplay.Camera;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Signals;
using Branevia.SuperstarSoccer.UI.Ingame.Component;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.Ingame
{
    class HudView : MonoBehaviour
    {
        public CharacterPortrait LeftTeamPortrait;
        public CharacterPortrait RightTeamPortrait;

        public Transform BottomLeftReference;
        public Transform TopRightReference;
        public HeadIndicatorComponent HeadIndicatorTemplate;

        private Camera m_uiCamera;
        private Animator m_animator;

        private void Awake()
        {
            // Taken from the parent Canvas in Awake, so all later screen-size and normalization
            // math uses this camera's pixel size.
            m_uiCamera = GetComponentInParent<Canvas>().worldCamera;
            m_animator = GetComponent<Animator>();
        }

        private void OnEnable()
        {
            Signals.Match.OnMatchSetupFinished.AddListener(HandleMatchSetupFinished);
            Signals.Gameplay.OnSpecialMoveActivate.AddListener(HandleSpecialMoveActivate);
        }

        private void OnDisable()
        {
            Signals.Match.OnMatchSetupFinished.RemoveListener(HandleMatchSetupFinished);
            Signals.Gameplay.OnSpecialMoveActivate.RemoveListener(HandleSpecialMoveActivate);
        }

        private void HandleMatchSetupFinished()
        {
            LeftTeamPortrait.SetCharacter(MatchController.LeftSideCaptain);
            RightTeamPortrait.SetCharacter(MatchController.RightSideCaptain);

            var allCharacters = new System.Collections.Generic.List<CharacterActor>();
            CharacterManager.GetAllCharacters(allCharacters);

            // Without a template no indicators are created, but the portraits and the training
            // flag are still set.
            if (HeadIndicatorTemplate != null)
            {
                foreach (CharacterActor character in allCharacters)
                {
                    // Goalkeepers and characters lacking a HUD pivot are skipped and get no
                    // indicator.
                    if (character.IsGoalKeeper)
                        continue;

                    if (character.ModelInfo.HudIndicatorPivot == null)
                        continue;

                    // Each clone copies the template's parent and local transform, follows its
                    // character's pivot, and is activated explicitly, so the template itself can
                    // stay inactive.
                    HeadIndicatorComponent newIndicator = Instantiate(HeadIndicatorTemplate);

                    newIndicator.transform.SetParent(HeadIndicatorTemplate.transform.parent);
                    newIndicator.transform.localPosition = HeadIndicatorTemplate.transform.localPosition;
                    newIndicator.transform.localRotation = HeadIndicatorTemplate.transform.localRotation;
                    newIndicator.transform.localScale = HeadIndicatorTemplate.transform.localScale;

                    newIndicator.WorldTarget = character.ModelInfo.HudIndicatorPivot;

                    newIndicator.gameObject.SetActive(true);
                }
            }

            m_animator.SetBool("IsTraining", MatchController.IsTrainingMatch);
        }

        private void HandleSpecialMoveActivate(CharacterActor p_character)
        {
            // Any side other than Left, including Undefined, fires "R_Fire".
            if (p_character.Team == FieldSide.Left)
            {
                m_animator.SetTrigger("L_Fire");
            }
            else
            {
                m_animator.SetTrigger("R_Fire");
            }
        }

        public Vector2 GetScreenDimensions()
        {
            return new Vector2(m_uiCamera.pixelWidth, m_uiCamera.pixelHeight);
        }

        public float GetScreenAspectRatio()
        {
            return m_uiCamera.aspect;
        }

        public Vector2 GetAbsoluteScreenPositionFromWorldPos(Vector3 p_worldPos)
        {
            // Projects through the gameplay camera rather than the UI camera. The result is in
            // pixels, and the depth component is dropped.
            Vector3 uiPos = GameplayCamera.Camera.WorldToScreenPoint(p_worldPos);
            return new Vector2(uiPos.x, uiPos.y);
        }

        public Vector2 GetNormalizedScreenPositionFromAbsoluteScreenPosition(Vector2 p_absoluteScreenPos)
        {
            Vector2 screenCoords;
            // Divides by the UI camera's pixel size. Example: x = 480 on a 1920-pixel-wide camera
            // gives 0.25.
            screenCoords.x = p_absoluteScreenPos.x / m_uiCamera.pixelWidth;
            screenCoords.y = p_absoluteScreenPos.y / m_uiCamera.pixelHeight;
            return screenCoords;
        }

        /// <summary>
        /// Returns a Vector3 whose z is 0, from the Vector2 result.
        /// </summary>
        public Vector3 GetNormalizedScreenPositionFromWorldPos(Vector3 p_worldPos)
        {
            return GetNormalizedScreenPositionFromAbsoluteScreenPosition(GetAbsoluteScreenPositionFromWorldPos(p_worldPos));
        }

        public Vector3 GetLocalPositionFromWorldPos(Vector3 p_worldPos, float p_z)
        {
            Vector3 normalizedScreenPos = GetNormalizedScreenPositionFromWorldPos(p_worldPos);
            return GetLocalPositionFromNormalizedScreenPosition(normalizedScreenPos, p_z);
        }

        public Vector3 GetLocalPositionFromAbsoluteScreenPosition(Vector2 p_screenCoords, float p_z)
        {
            return GetLocalPositionFromNormalizedScreenPosition(GetNormalizedScreenPositionFromAbsoluteScreenPosition(p_screenCoords), p_z);
        }

        public Vector3 GetLocalPositionFromNormalizedScreenPosition(Vector2 p_screenCoords, float p_z)
        {
            Vector3 localPosition;
            // Mathf.Lerp clamps t to 0..1, so off-screen points are pinned to the reference edges.
            // Example: refs at x = -100 and 300 with t = 0.5 give 100.
            localPosition.x = Mathf.Lerp(BottomLeftReference.localPosition.x, TopRightReference.localPosition.x, p_screenCoords.x);
            localPosition.y = Mathf.Lerp(BottomLeftReference.localPosition.y, TopRightReference.localPosition.y, p_screenCoords.y);
            localPosition.z = p_z;
            return localPosition;
        }
    }
}
