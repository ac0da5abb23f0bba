/*
 * A scrolling wheel for one part of a player name, which shows three neighbouring names. The
 * current index moves without bounds and is wrapped into the name list whenever it is read. Each
 * frame, Update eases a fractional scroll position toward that index. It then picks the three
 * names around the rounded position and shifts NamesRoot by the fractional remainder, which
 * animates the wheel. SetNames must be called before GetName, SetName by string, or any visible
 * output.
 */
using System;
using System.Collections.Generic;

using Branevia.SuperstarSoccer.UI.CharacterVariation;
using Branevia.SuperstarSoccer.UI.MainMenu.View;
using Branevia.SuperstarSoccer.Utilities;

using UnityEngine;
using UnityEngine.UI;

using strange.extensions.signal.impl;

namespace Branevia.SuperstarSoccer.UI.MainMenu.View
{
    public class PickANameScreenNameComponent : MonoBehaviourWithAnimator
    {
		#region Inspector

		public float ScrollSpeed = 5f;

		/// <summary>
		/// Passed to the localization lookup to choose which part of the player name each label
		/// shows.
		/// </summary>
		public int NamePart;

		public Transform NamesRoot;

		public Text FirstNameLabel;

		public Text SecondNameLabel;

		public Text ThirdNameLabel;


		#endregion

		#region Signals

		/// <summary>
		/// Dispatched on every index change, including a SetName to the index already shown.
		/// </summary>
		public Signal OnNameChange = new Signal();

		#endregion

		#region Private

		private List<string> m_names;

		/// <summary>
		/// Not kept inside the list size. It can go negative or past the end, and every read goes
		/// through WrapIndex.
		/// </summary>
		private Int32 m_currentNameIndex;

		/// <summary>
		/// Fractional index that trails m_currentNameIndex, and drives both the label choice and
		/// the root offset.
		/// </summary>
		private Single m_currentNamesScrollPosition;

		private Single m_baseRootPosition;
			
		/// <summary>
		/// Local vertical distance between two neighbouring labels. Moving the root by this amount
		/// shifts the wheel by one name.
		/// </summary>
		private Single m_deltaNamesPosition;

		private void Start()
        {
            // Both values are captured once from the scene layout, so the labels must already be
            // placed when Start runs.
            this.m_baseRootPosition = this.NamesRoot.localPosition.y;
            this.m_deltaNamesPosition = this.SecondNameLabel.transform.localPosition.y - this.FirstNameLabel.transform.localPosition.y;
        }


		#endregion

		#region Public Methods
		public void SetNames(List<String> p_names)
        {
            // Stores a copy, so later changes to the caller's list do not affect the wheel.
            m_names = new List<String>(p_names);
        }

        #region Animation events

        public void PreviousName()
        {
            m_currentNameIndex--;
			OnNameChange.Dispatch();
        }

        public void NextName()
        {
            m_currentNameIndex++;
			OnNameChange.Dispatch();
        }

		#endregion
		#endregion

		public void SetName(String p_name)
        {
            // A name that is not in the list leaves the index unchanged and dispatches nothing.
            Int32 t_nameIndex = m_names.IndexOf(p_name);

            if (t_nameIndex >= 0)
                SetName(t_nameIndex);
        }

        public void SetName(Int32 p_nameIndex)
        {
            m_currentNameIndex = p_nameIndex;
            OnNameChange.Dispatch();
        }

        public String GetName()
        {
            return m_names[WrapIndex(m_currentNameIndex)];
        }

        /// <summary>
        /// Maps any integer into the list range. For example, with 5 names, -7 becomes -2, then 3,
        /// and 3 % 5 = 3.
        /// </summary>
        private Int32 WrapIndex(Int32 p_index)
        {
            while (p_index < 0)
                p_index += m_names.Count;

            return p_index % m_names.Count;
        }

        private void Update()
        {
            // Nothing is drawn until SetNames has been called.
            if (this.m_names != null)
            {
                // Lerping by ScrollSpeed times frame time moves a share of the remaining distance
                // each frame, so the wheel slows down as it nears the target.
                this.m_currentNamesScrollPosition = Mathf.Lerp(this.m_currentNamesScrollPosition, (float)this.m_currentNameIndex, this.ScrollSpeed * Time.deltaTime);

                // Gives the distance from the nearest whole index, in [-0.5, 0.5). For example,
                // 2.3 gives 0.3 with base 2, and 2.7 gives -0.3 with base 3, so the labels switch
                // exactly when the offset wraps.
                Single t_offsetPosition = -0.5f + Mathf.Repeat(this.m_currentNamesScrollPosition + 0.5f, 1f);
                Int32 t_baseNameIndex = Mathf.RoundToInt(this.m_currentNamesScrollPosition);

                String t_firstIndex = this.m_names[WrapIndex(t_baseNameIndex - 1)];
                String t_secondIndex = this.m_names[WrapIndex(t_baseNameIndex)];
                String t_thirdIndex = this.m_names[WrapIndex(t_baseNameIndex + 1)];

                FirstNameLabel.text = LocalizationFacade.GetLocalizedPlayerName(t_firstIndex, NamePart);
                SecondNameLabel.text = LocalizationFacade.GetLocalizedPlayerName(t_secondIndex, NamePart);
                ThirdNameLabel.text = LocalizationFacade.GetLocalizedPlayerName(t_thirdIndex, NamePart);

                Vector3 t_newRootLocalPosition = this.NamesRoot.localPosition;
                // Moves the root against the offset by label spacing, so at a whole index the root
                // sits at its base position with the middle name centred.
                t_newRootLocalPosition.y = this.m_baseRootPosition - t_offsetPosition * this.m_deltaNamesPosition;
                this.NamesRoot.localPosition = t_newRootLocalPosition;
            }
        }
    }
}
