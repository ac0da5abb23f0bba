/*
 * Shows a spinning trophy model for a captain. ShowCaptainTrophy destroys any previous instance,
 * instantiates the prefab from TrophyList whose Captain matches, parents it here, adds a
 * SimpleRotation and sets the animator's TrophyLevel. If the new object is not yet active in the
 * hierarchy, the level is stored and OnEnable applies it when this component is next enabled.
 */
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.Utilities.Components;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component.Championship
{
    public class ChampionshipTrophyModelComponent : MonoBehaviour 
    {
        private GameObject m_trophyInstance;
        /// <summary>
        /// Holds a trophy level waiting for OnEnable; RequiresInitialization is true only while a
        /// level is pending.
        /// </summary>
        private SetupTrophyParameters m_trophyParameters = new SetupTrophyParameters();
        private class SetupTrophyParameters
        {
            public bool RequiresInitialization {get;set;}
            public int TrophyLevel {get;set;}
        }

        [System.Serializable]
        public class CaptainTrophyPrefab
        {
            public GameObject TrophyPrefab;
            public CharacterModel Captain = CharacterModel.None;
        }

        public List<CaptainTrophyPrefab> TrophyList = new List<CaptainTrophyPrefab>();

        private void OnEnable() 
        {
            if (m_trophyParameters.RequiresInitialization)
            {
                // Cleared before applying so each pending level is applied once.
                m_trophyParameters.RequiresInitialization = false;
                m_trophyInstance.GetComponent<Animator>().SetInteger("TrophyLevel", m_trophyParameters.TrophyLevel);
            }
        }

        public void ShowCaptainTrophy(CharacterModel p_captain, int p_trophyLevel)
        {
            if (m_trophyInstance != null)
            {
                Destroy(m_trophyInstance);
                // Drops any pending level so OnEnable cannot apply it to a trophy created later.
                m_trophyParameters.RequiresInitialization = false;
            }

            // With None, the old trophy is gone and nothing replaces it.
            if (p_captain == CharacterModel.None)
            {
                return;
            }

            // The first TrophyList entry with a matching Captain wins; every captain shown needs
            // an entry, because Unity's Instantiate throws on a null original.
            GameObject trophyToInstantiate = GetTrophyPrefab(p_captain);
            m_trophyInstance = Instantiate(trophyToInstantiate);

            // Passing false keeps the prefab's local values on parenting; position is then zeroed
            // and the model turned 90 degrees on Y.
            m_trophyInstance.transform.SetParent(transform, false);
            m_trophyInstance.transform.localPosition = Vector3.zero;
            m_trophyInstance.transform.localRotation = Quaternion.Euler(0, 90, 0);

            SimpleRotation rotator = m_trophyInstance.AddComponent<SimpleRotation>();
            rotator.Speed = new Vector3(0, 50, 0);
            
            m_trophyInstance.SetActive(true);

            // False when this object or any parent is inactive, even though the trophy itself was
            // just activated.
            if (m_trophyInstance.activeInHierarchy)
            {
                m_trophyInstance.GetComponent<Animator>().SetInteger("TrophyLevel", p_trophyLevel);
            }
            else
            {
                //We need to wait until the gameobject is enabled to play the animation.
                //Why? Animations are played only if the object is enabled. Yep. That's it.

                m_trophyParameters.RequiresInitialization = true;
                m_trophyParameters.TrophyLevel = p_trophyLevel;
            }
        }

        /// <summary>
        /// Linear scan of TrophyList, returning null when no entry has the captain.
        /// </summary>
        private GameObject GetTrophyPrefab(CharacterModel p_model)
        {
            for (int i = 0; i < TrophyList.Count; i++)
            {
                if (TrophyList[i].Captain == p_model)
                {
                    return TrophyList[i].TrophyPrefab;
                }
            }

            return null;
        }
    }
}
