/*
 * Club choice screen: each choice row receives its list index as its club id, together with
 * whether that index differs from the player's current club. Presses from any row are relayed
 * through OnJoinButtonPress with that id. Listeners are attached in OnEnable and removed in
 * OnDisable, so a disabled screen dispatches nothing.
 */
using System.Collections.Generic;
using Branevia.SuperstarSoccer.UI.MainMenu.Component.Clubs;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.MainMenu.View
{
	public class ChooseClubScreenView : MonoBehaviour
	{
		#region Fields
		[Header("References")]
		public List<ChooseClubScreenChoiceComponent> ClubList = new List<ChooseClubScreenChoiceComponent>();
		#endregion

		#region Properties
		public Signal<int> OnJoinButtonPress = new Signal<int>();
		#endregion
		
		#region Public Methods
				
		public void SetupChooseClubScreen(ChooseClubScreenData p_data)
		{
			for (int i = 0; i < ClubList.Count; ++i)
			{
				ClubList[i].SetupChoice(i, i != p_data.PlayerClubId);
			}
		}
		#endregion
		
		#region Private Methods
		private void OnEnable()
		{
			for (int i = 0; i < ClubList.Count; ++i)
			{
				ClubList[i].OnButtonPressed.AddListener(HandleJoinButtonPressed);
			}
		}

		private void OnDisable()
		{
			for (int i = 0; i < ClubList.Count; ++i)
			{
				ClubList[i].OnButtonPressed.RemoveListener(HandleJoinButtonPressed);
			}
		}

		private void HandleJoinButtonPressed(int p_clubId)
		{
			OnJoinButtonPress.Dispatch(p_clubId);
		}
		#endregion
	}
}
