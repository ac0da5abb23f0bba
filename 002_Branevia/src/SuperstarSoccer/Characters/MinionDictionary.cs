/*
 * Holds a serialized table of minions, plus the prefab to use for each role, and answers static
 * lookups against one shared instance loaded lazily from Resources. Callers find a MinionEntry by
 * name key, then pass a captain to pick which of that entry's appearances applies.
 * GetRandomMinionForRole draws a key by role. In the editor, TestMinion spawns one prefab per
 * captain under a test root, and while it runs it points the shared instance at this component so
 * static queries read this object's data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Branevia.SuperstarSoccer.Balance.Character;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Characters
{ 
    /// <summary>
    /// The singleton that holds a database of minions, which are meant to be black-box objects.
    /// Crazy warning if you use this class for other purposes besides validating internal data!
    /// </summary>
    [ExecuteInEditMode]
    public class MinionDictionary : MonoBehaviour
    {
        public enum FaceTypes
        {
            Male,
            Female,
            Asian
        }

        /// <summary>
        /// One minion in the table: its role, face type and lookup key, plus the appearances it can
        /// take depending on the captain it plays for.
        /// </summary>
        [Serializable]
        public class MinionEntry
        {
            public CharacterRole Role;
            public FaceTypes FaceType;

            /// <summary>
            /// A string used to search for the minion as a Resource.
            /// </summary>
            public string NameKey = "josh";            

            /// <summary>
            /// Searched in order by GetAppearanceForCaptain; if a captain is listed in more than
            /// one appearance, the earliest one wins and null means no appearance lists the
            /// captain.
            /// </summary>
            public List<MinionAppearance> Appearances = new List<MinionAppearance>();

            #region Testing
            [Header("Testing")]
            public Transform TestingRoot; // Set in scene
            public bool DoTestNow;
            #endregion

            public MinionAppearance GetAppearanceForCaptain(CharacterModel p_captain)
            {
                for (int i = 0; i < Appearances.Count; i++)
                    if (Appearances[i].Captains.Contains(p_captain))
                        return Appearances[i];

                return null;
            }
        }

        [Serializable]
        public class MinionAppearance
        {
            public Texture2D SkinTexture;
            /// <summary>
            /// Membership in this list is the only link between a captain and this appearance,
            /// tested with Contains.
            /// </summary>
            public List<CharacterModel> Captains = new List<CharacterModel>(); // These are used here to know if we need to use the alt color materials AND the only way to know a certain character has these shader properties is to have a list of character - appearance

            /// <summary>
            /// Not edited in the inspector; GetAppearance copies the owning entry's FaceType onto
            /// this object each time it returns it.
            /// </summary>
            [HideInInspector]
            public FaceTypes FaceType;
            public string HairMeshName = "hair";
        }

        [Serializable]
        public class MinionPrefabEntry
        {
            public CharacterRole Role;
            public CharacterModelInfo Prefab;
        }

        private static MinionDictionary _instance = null;
        private static MinionDictionary m_instance
        {
            get
            {
                // Loads Resources/Logic/MinionDictionary on first access; if the asset or
                // component is missing, the instance stays null and the load is retried on the
                // next access.
                if (_instance == null)
                {
                    GameObject dictObj = Resources.Load<GameObject>("Logic/MinionDictionary");
                    _instance = dictObj != null ? dictObj.GetComponent<MinionDictionary>() : null;
                }

                return _instance;
            }
        }

        public List<MinionPrefabEntry> MinionPrefabs = new List<MinionPrefabEntry>();
        public List<MinionEntry> Minions = new List<MinionEntry>();

        #region Queries
        public static List<MinionEntry> AllMinions
        {
            get { return m_instance != null ? m_instance.Minions : null; }
        }

        public static MinionEntry GetMinionInfo(string p_nameKey)
        {
            if (string.IsNullOrEmpty(p_nameKey))
                return null;   

            // An exact, case-sensitive match is tried first, so a key that differs only in case
            // can never shadow an exact one; the lower-cased pass runs only if that fails, e.g.
            // "Josh" finds an entry keyed "josh" only in the second pass.
            for (int i = 0; i < m_instance.Minions.Count; i++)
                if (m_instance.Minions[i].NameKey == p_nameKey)
                    return m_instance.Minions[i];

            string lookingForLowerCase = p_nameKey.ToLowerInvariant();

            for (int i = 0; i < m_instance.Minions.Count; i++)
            {
                if (m_instance.Minions[i].NameKey.ToLowerInvariant() == lookingForLowerCase)
                    return m_instance.Minions[i];
            }

            return null;
        }

        /// <summary>
        /// Given a captain character, will fetch the minion that meets the facial requirements of that character.
        /// </summary>
        public static MinionAppearance GetAppearance(string p_nameKey, CharacterModel p_captain)
        {
            if (m_instance == null)
            {
                Debug.LogError("[MinionDictionary] Could not load dictionary prefab from resources");
                return null;
            }

            // A null or empty key gives a null entry, so the method returns null.
            MinionEntry entry = GetMinionInfo(p_nameKey);

            if (entry != null)
            {
                MinionAppearance appearance = entry.GetAppearanceForCaptain(p_captain);
                // The face type lives on the entry, so it is written onto the shared appearance
                // object before that object is returned.
                if (appearance != null)
                    appearance.FaceType = entry.FaceType;
                return appearance;
            }
                
            return null;
        }

        public static string GetRandomMinionForRole(CharacterRole p_role, params string[] p_ignoredKeys )
        {
            // Except removes every ignored key and also collapses duplicate keys, so an entry
            // listed twice is drawn no more often than one listed once.
            string[] matchingKeys = m_instance.Minions.Where( x => x.Role == p_role).Select(x => x.NameKey).Except(p_ignoredKeys).ToArray();
            string result = Branevia.Utilities.RandomTools.GetRandomItem( matchingKeys );
            return result;
        }

        CharacterModelInfo GetPrefabForRole(CharacterRole p_role)
        {
            for (int i = 0; i < MinionPrefabs.Count; i++)
                if (MinionPrefabs[i].Role == p_role)
                    return MinionPrefabs[i].Prefab;

            return null;
        }
        #endregion

        /// <summary>
        /// Editor test: points the shared instance at this component and clears the test root, then
        /// for each captain in the CharacterModel enum spawns the role's prefab and initializes it
        /// with that captain's minion uniform.
        /// </summary>
        void TestMinion( MinionEntry p_minion )
        {
            // Be aware! This is a crazy, unsafe thing -- only use this method here!
            _instance = this;

            // Clear all present minions
            for (int i=0; i<p_minion.TestingRoot.childCount; i--, i++)
                DestroyImmediate( p_minion.TestingRoot.GetChild(i).gameObject );

            // Column index: each minion sits 0.8 units further along local X and is turned 180
            // degrees about Y, so the third captain lands at x = 1.6.
            int line = 0;

            foreach (CharacterModel capt in Enum.GetValues(typeof(CharacterModel)))
                if (capt.IsCaptain())
                {
                    CharacterModelInfo prefab = GetPrefabForRole(p_minion.Role);
                    CharacterModelInfo instance = Instantiate(prefab);
                    instance.transform.parent = p_minion.TestingRoot;
                    instance.transform.localPosition = new Vector3(line * 0.8f, 0, 0);
                    instance.transform.localRotation = Quaternion.AngleAxis(180.0f, Vector3.up);
                    instance.transform.localScale = Vector3.one;
                    instance.name = instance.name.Replace("(Clone)", string.Empty) + "_" + capt;

                    // The captain prefab is loaded from Resources by the enum value's name;
                    // without CharacterUniforms on it, the spawned minion is left uninitialized.
                    GameObject captainObj = Resources.Load<GameObject>(capt.ToString());
                    CharacterUniforms captUniforms = captainObj.GetComponent<CharacterUniforms>();

                    if (captUniforms != null)
                    {
                        CharacterModel minionModel = p_minion.Role.GetMinionModelFromRole();

                        instance.InitializeModel(
                            minionModel,
                            capt,
                            captUniforms.MinionPrimaryUniform,
                            p_minion.NameKey, null
                            );


                    }

                    line++;
                }

            // Undo dangerous state being set
            _instance = null;
        }
    }
}
