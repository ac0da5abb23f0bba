/*
 * Keeps a set of minion spawners dressed for the chosen captain and uniform, and turns their
 * cameras on for a single frame after each change. Start spawns every minion with defaults and
 * leaves the cameras off. UpdateRTT stores the new captain and uniform and restarts a coroutine.
 * Over three frames, that coroutine changes the uniforms, enables the cameras, then disables them
 * again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Characters;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component
{
    public class MinionPickRTTComponent : MonoBehaviour
    {
        #region Inspector Variables
        /// <summary>
        /// Each entry pairs a spawner with the camera that is switched on and off for it.
        /// </summary>
        public List<RTTInfo> RTTList = new List<RTTInfo>();

        /// <summary>
        /// When empty, spawned minions get no animator trigger.
        /// </summary>
        public string AnimationTriggerName = string.Empty;
        #endregion

        #region Variables

        private CharacterModel m_selectedCaptain = CharacterModel.None;
        #endregion

        private bool m_useSecondaryUniform;

        private Coroutine m_rttCR;

        #region Public
        /// <summary>
        /// Stops any sequence still running before starting a new one. Otherwise an older coroutine
        /// could turn the cameras off during the newer sequence.
        /// </summary>
        public void UpdateRTT(CharacterModel p_selectedCaptain, bool p_useSecondaryUniform)
        {
            m_selectedCaptain = p_selectedCaptain;
            m_useSecondaryUniform = p_useSecondaryUniform;

            if (m_rttCR != null)
                StopCoroutine(m_rttCR);

            m_rttCR = StartCoroutine(RTTCR());
        }
        #endregion

        #region Private
        private void Start()
        {
            // These values override the field defaults, so the first spawn always uses the Finn
            // captain with the primary uniform.
            m_selectedCaptain = CharacterModel.Finn;
            m_useSecondaryUniform = false;
            EnableCameras(false);
            InstantiateCharacters();
            
        }

        private IEnumerator RTTCR()
        {
            // Each yield waits one frame. The uniforms change one frame after the call, the
            // cameras come on the frame after that, and they go off one frame later.
            yield return null;

            ChangeCaptains();

            yield return null;

            EnableCameras(true);

            yield return null;

            EnableCameras(false);
        }

        private void InstantiateCharacters()
        {
            for (int i = 0; i < RTTList.Count; i++)
            {
                // The spawner's GameObject name, lowercased, is the key for the minion lookup, so
                // spawner objects must be named after their minion.
                String t_minionName = ( RTTList[i].MinionSpawner.transform).name.ToLowerInvariant();
                MinionDictionary.MinionEntry t_minionData = MinionDictionary.GetMinionInfo(t_minionName);

                // The minion model comes from the role in the minion data, not from the spawner
                // itself.
                RTTList[i].MinionSpawner.InstantiateCharacter(CharacterEnums.GetMinionModelFromRole(t_minionData.Role),
                                                               m_selectedCaptain,
                                                               m_useSecondaryUniform,
                                                               t_minionName,
                                                               false, false, false, true, null);

                if (!String.IsNullOrEmpty(AnimationTriggerName))
                {
                    RTTList[i].MinionSpawner.SetAnimatorTrigger(AnimationTriggerName);
                }
            }
        }

        private void ChangeCaptains()
        {
            for (int i = 0; i < RTTList.Count; i++)
            {
                // Only the uniform is changed. The minions spawned in Start are kept rather than
                // rebuilt.
                RTTList[i].MinionSpawner.ChangeMinionUniform(m_selectedCaptain, m_useSecondaryUniform, false);
            }
        }

        private void EnableCameras(bool p_enable)
        {
            for (int i = 0; i < RTTList.Count; i++)
            {
                RTTList[i].RTTCamera.enabled = p_enable;
            }
        }
        #endregion

        #region Types

        [Serializable]
        public struct RTTInfo
        {
            public CharacterContainerComponent MinionSpawner;
            public Camera RTTCamera;
        }


        #endregion
    }
}
