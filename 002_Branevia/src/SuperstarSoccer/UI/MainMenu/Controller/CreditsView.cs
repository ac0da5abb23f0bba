using System.IO;
using Branevia.SuperstarSoccer.UI.MainMenu.Component;
using Branevia.SuperstarSoccer.UI.MainMenu.Screen;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Controller
{
    /// <summary>
    /// Visual presentation of the credits. There is no controller since there is no data handling.
    /// All this script does is read the credits ASCII file and fill in a layout group with
    /// the people and their team/role.
    /// </summary>
    class CreditsView : MonoBehaviour
    {
        public TextAsset CreditsFile;
        public float ScrollSpeed = 100;

        public RectTransform CreditsArea;

        public VerticalLayoutGroup LayoutGroupRoot;

        public Transform BraneviaLogo;
        public Transform TallaVexLogo;

        public CreditsTeamComponent TeamGroup;
        public CreditsRolePersonComponent PersonGroup;
        public CreditsRolePersonComponent RolePersonGroup;

        private float m_currentSize = 0.0f;

        private bool m_initted = false;

        private string m_lastRole = null;

        private Vector3 m_startPosition;
        private float m_totalMovement;

        public void AddCompany(string p_name)
        {
            // Company names match without regard to case; any other name adds no logo but still
            // resets the role.
            if (p_name.ToLower().Equals("branevia"))
                Add(BraneviaLogo);
            else if (p_name.ToLower().Equals("tallavex"))
                Add(TallaVexLogo);

            // Clearing the last role makes the next role_person line show its role label again.
            m_lastRole = null;
        }
        public void AddPerson(string p_personName)
        {
            CreditsRolePersonComponent comp = Add(PersonGroup);
            comp.PersonName = p_personName;

            m_lastRole = null;
        }
        /// <summary>
        /// Adds someone in the current team section.
        /// </summary>
        public void AddRolePerson(string p_roleKey, string p_personName)
        {
            CreditsRolePersonComponent comp = Add(RolePersonGroup);

            // The role label shows only when it differs from the line before; e.g. two "art" lines
            // in a row show "art" once.
            if (!string.IsNullOrEmpty(p_roleKey) && m_lastRole != p_roleKey)
                comp.RoleKey = p_roleKey;
            else
                comp.RoleKey = null;

            comp.PersonName = p_personName;

            m_lastRole = p_roleKey;
        }
        /// <summary>
        /// Begins a new team
        /// </summary>
        public void AddTeam(string p_key)
        {
            CreditsTeamComponent comp = Add(TeamGroup);

            comp.TeamKey = p_key;

            m_lastRole = null;
        }

        /// <summary>
        /// Adds a duplicate of the prototype to the layout group.
        /// </summary>
        private T Add<T>(T p_template) where T : UnityEngine.Component
        {
            // The local transform is copied after parenting because SetParent keeps the world
            // position by default.
            T instance = Object.Instantiate<T>(p_template);
            instance.transform.SetParent(LayoutGroupRoot.transform);

            instance.transform.localPosition = p_template.transform.localPosition;
            instance.transform.localScale = p_template.transform.localScale;
            instance.transform.localRotation = p_template.transform.localRotation;
            instance.transform.SetAsLastSibling();
            instance.gameObject.SetActive(true);
            // The running height total sets the layout size and the point where scrolling ends.
            m_currentSize += (instance.transform as RectTransform).rect.height;

            UpdateHeight();

            return instance;
        }

        void OnEnable()
        {
            // Skipped on the first enable, which comes before Start has recorded the start
            // position.
            if(m_initted)
                ResetPosition();

        }

        void Start()
        {
            // Captured before filling, while the content is still at its starting place.
            m_startPosition = LayoutGroupRoot.transform.position;

            // pre-calculate the size of all added elements
            UpdateHeight();

            Fill(CreditsFile);

            m_initted = true;
        }

        void Update()
        {
            float moveAmount = ScrollSpeed * Time.unscaledDeltaTime;

            // scroll the content
            LayoutGroupRoot.transform.localPosition += moveAmount * Vector3.up;

            m_totalMovement += moveAmount;

            // close the credit screen after moving the entire height of the area
            if(m_totalMovement > (CreditsArea.rect.height + m_currentSize))
            {
                EndCredits();
            }
        }

        /// <summary>
        /// Makes sure the height of the island matches the contents.
        /// </summary>
        private void UpdateHeight()
        {
            (LayoutGroupRoot.transform as RectTransform).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, m_currentSize);
        }

        /// <summary>
        /// Close the screen
        /// </summary>
        private void EndCredits()
        {
            ScreensManager.CloseScreen(EScreenType.Credits, true);
        }

        /// <summary>
        /// Places the credits back into its starting position.
        /// </summary>
        public void ResetPosition()
        {
            LayoutGroupRoot.transform.position = m_startPosition;
            m_totalMovement = 0;
        }

        /// <summary>
        /// Parses the text file split in lines and split each line in space-separated keywords.
        /// Then fills the credits according to each keyword.
        /// </summary>
        public void Fill(TextAsset p_creditsFile)
        {
            StringReader reader = new StringReader(p_creditsFile.text);
            // Peek returns -1 only at the end of the text.
            while (reader.Peek() != -1)
            {
                string line = reader.ReadLine().Trim();

                // Empty entries are dropped, so repeated spaces between words are allowed and
                // blank lines are skipped.
                string[] commands = line.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (commands == null || commands.Length == 0)
                    continue;

                switch (commands[0])
                {
                    case "company":
                        // company and team lines need a second word, or indexing commands[1]
                        // throws.
                        AddCompany(commands[1]);
                        break;
                    case "team":
                        AddTeam(commands[1]);
                        break;
                    case "role_person":
                        string roleName = commands[1];
                        // The person name is the rest of the line after the role word and one
                        // space, so names keep inner spaces; e.g. "role_person art Some Name"
                        // gives "Some Name".
                        string personName = line.Substring(line.IndexOf(roleName) + roleName.Length + 1);
                        AddRolePerson(roleName, personName);
                        break;
                    case "person":
                        // Same rule as role_person: everything after "person" and one space is the
                        // name.
                        personName = line.Substring(line.IndexOf("person") + "person".Length + 1);
                        AddPerson(personName);
                        break;
                }
            }

        }
    }
}
