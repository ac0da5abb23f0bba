/*
 * Name-picking screen for a captain whose name is built from three parts. A change in any part
 * produces one space-joined name, dispatched through OnSelectedNameChanged. The random button is
 * relayed as OnRandomNameButtonPress. SetNameStatus switches among the checking, valid and invalid
 * outlines.
 */
using System.Collections.Generic;
using Branevia.SuperstarSoccer.UI.MainMenu.Component;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.MainMenu.View
{
	public class PickANameScreenView : MonoBehaviour
	{
		#region Fields
		[Header("References")]
		public SignalButtonComponent RandomNameButton;
		public PickANameScreenNameComponent FirstNameComponent;
		public PickANameScreenNameComponent MiddleNameComponent;
		public PickANameScreenNameComponent LastNameComponent;
		public GameObject ValidNameOutline;
		public GameObject InvalidNameOutline;
		public GameObject CheckingNameOutline;
		#endregion
		
		#region Properties
		public Signal OnRandomNameButtonPress = new Signal();
		public Signal<string> OnSelectedNameChanged = new Signal<string>();
		#endregion

		#region Unity Methods
		
		private void OnEnable()
		{
			RandomNameButton.OnButtonPress.AddListener(Randomize);
		}

		private void OnDisable()
		{
			RandomNameButton.OnButtonPress.RemoveListener(Randomize);
		}

		private void Start()
		{
			// The name-change listeners are subscribed once in Start, while the random button
			// follows OnEnable and OnDisable.
			FirstNameComponent.OnNameChange.AddListener(HandleNameChange);
			MiddleNameComponent.OnNameChange.AddListener(HandleNameChange);
			LastNameComponent.OnNameChange.AddListener(HandleNameChange);
		}
		#endregion

		#region Public Methods
		public void Randomize()
		{
			OnRandomNameButtonPress.Dispatch();
		}
		
		private void HandleNameChange()
		{
			// For example, parts A, B and C give "A B C"; SetName below splits on the same single
			// space.
			string captainName = string.Format("{0} {1} {2}", FirstNameComponent.GetName(), MiddleNameComponent.GetName(), LastNameComponent.GetName());
			OnSelectedNameChanged.Dispatch(captainName);
		}

		public void SetNames(List<string> p_first, List<string> p_second, List<string> p_third)
		{
			FirstNameComponent.SetNames(p_first);
			MiddleNameComponent.SetNames(p_second);
			LastNameComponent.SetNames(p_third);
		}

		public void SetName(string pName)
		{
			// Expects at least three space-separated parts; a part that itself contains a space
			// would shift the later parts.
			var names = pName.Split(' ');
			
			FirstNameComponent.SetName(names[0]);
			MiddleNameComponent.SetName(names[1]);
			LastNameComponent.SetName(names[2]);
		}

		/// <summary>
		/// With p_hasStatus false only the checking outline shows and p_isValid is ignored;
		/// otherwise exactly one of the valid or invalid outlines shows.
		/// </summary>
		public void SetNameStatus(bool p_hasStatus, bool p_isValid = false)
		{
			if (!p_hasStatus)
			{
				ValidNameOutline.SetActive(false);
				InvalidNameOutline.SetActive(false);
				CheckingNameOutline.SetActive(true);
			}
			else
			{
				CheckingNameOutline.SetActive(false);
				if (p_isValid)
				{
					ValidNameOutline.SetActive(true);
					InvalidNameOutline.SetActive(false);
				}
				else
				{
					ValidNameOutline.SetActive(false);
					InvalidNameOutline.SetActive(true);
				}
			}
		}
		#endregion
	}
}
