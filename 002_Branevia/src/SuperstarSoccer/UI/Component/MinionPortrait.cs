/*
 * Shows a minion portrait by activating only the object group for its role and setting its
 * localized name. The component also runs in edit mode, so ticking a Test flag in the inspector
 * applies that role with TestName once and then clears the flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Branevia.SuperstarSoccer.Balance.Character;

namespace Branevia.SuperstarSoccer.UI.Component
{
    [ExecuteInEditMode]
    public class MinionPortrait : MonoBehaviour
    {
        public List<GameObject> OffensiveObjects = new List<GameObject>();
        public List<GameObject> DefensiveObjects = new List<GameObject>();
        public List<GameObject> PlaymakerObjects = new List<GameObject>();

        public Text NameLabel;
        
		[Header("Testing")]
		public bool TestOffensive;
        public bool TestDefensive;
        public bool TestPlaymaker;
        public string TestName = "alex";

        /// <summary>
        /// Each group is switched on or off explicitly, so a new role hides the previous role's
        /// objects. A role other than these three hides all of them.
        /// </summary>
        public void SetData(CharacterModel p_role, string p_name)
        {
            foreach (var go in OffensiveObjects)
            {
                go.SetActive(p_role == CharacterModel.OffensiveKid);
            }

            foreach (var go in DefensiveObjects)
            {
                go.SetActive(p_role == CharacterModel.DefensiveKid);
            }

            foreach (var go in PlaymakerObjects)
            {
                go.SetActive(p_role == CharacterModel.PlaymakerKid);
            }

            NameLabel.text = LocalizationFacade.GetMinionName(p_name);
        }

        private void Update()
        {
            // Each flag is cleared before SetData, so one tick triggers one call. If several flags
            // are ticked together, they run in order and the last one wins.
            if (TestOffensive)
            {
                TestOffensive = false;
                SetData(CharacterModel.OffensiveKid, TestName);
            }
            
            if (TestDefensive)
            {
                TestDefensive = false;
                SetData(CharacterModel.DefensiveKid, TestName);
            }

            if (TestPlaymaker)
            {
                TestPlaymaker = false;
                SetData(CharacterModel.PlaymakerKid, TestName);
            }
        }
    }
}
