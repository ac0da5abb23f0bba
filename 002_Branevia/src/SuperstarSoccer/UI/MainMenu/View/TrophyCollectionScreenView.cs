/*
 * Runs the trophy collection screen. Initialize binds each captain button to a captain by
 * position, Setup refreshes their locked and gold states from ProfileFacade, and SelectCaptain
 * shows one captain's trophy and counts. Clicks come in through a static signal on
 * TrophyCollectionCaptainComponent and go out again as OnCaptainSelected. Because that signal is
 * static, clicks from any captain component reach every enabled instance of this view.
 */
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.UI.MainMenu.Component.Championship;
using Branevia.SuperstarSoccer.UI.MainMenu.Component.TrophyCollection;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.MainMenu.View
{
	public class TrophyCollectionScreenView : MonoBehaviour
	{
		public Signal<CharacterModel> OnCaptainSelected = new Signal<CharacterModel>();
		public ChampionshipTrophyModelComponent TrophyContainer;
		public GameObject TrophyEffectsGO;
		public GameObject TrophyConditionGO;
		public Text CaptainNameLabel;
		public Text GoldTrophiesLabel;
		public Text SilverTrophiesLabel;
		public Text BronzeTrophiesLabel;
		public List<TrophyCollectionCaptainComponent> CaptainComponentList = new List<TrophyCollectionCaptainComponent>();

		private void OnEnable()
		{
			TrophyCollectionCaptainComponent.OnCaptainClicked.AddListener(HandleCaptainClicked);
		}

		private void OnDisable()
		{
			TrophyCollectionCaptainComponent.OnCaptainClicked.RemoveListener(HandleCaptainClicked);
		}

		/// <summary>
		/// Pairs captains and components by index. A count mismatch logs an error and binds none of
		/// them, and Setup and SelectCaptain then work with whatever captains the components
		/// already hold.
		/// </summary>
		public void Initialize(List<CharacterModel> p_captainList)
		{
			if (p_captainList.Count != CaptainComponentList.Count)
			{
				Debug.LogError("[TrophyCollectionScreenView::Initialize] Different number of captains and components.");
				return;
			}

			for (int i = 0; i < CaptainComponentList.Count; i++)
			{
				CaptainComponentList[i].Initialize(p_captainList[i]);
			}
		}

		public void Setup()
		{
			for (int i = 0; i < CaptainComponentList.Count; i++)
			{
				// A captain the profile does not own shows as locked. The gold flag is set when
				// the profile has at least one gold championship for that captain.
				bool captainLocked = !ProfileFacade.HasCaptain(CaptainComponentList[i].Captain);
				bool hasGoldTrophy = ProfileFacade.GetNumberOfGoldChampionships(CaptainComponentList[i].Captain) > 0;
				CaptainComponentList[i].SetupButton(captainLocked, hasGoldTrophy);
			}
		}

		/// <summary>
		/// Marks only the component whose captain equals p_captain as selected. The trophy counts
		/// come from the caller and are not read from the profile here.
		/// </summary>
		public void SelectCaptain(CharacterModel p_captain, int p_goldTrophies, int p_silverTrophies, int p_bronzeTrophies)
		{
			for (int i = 0; i < CaptainComponentList.Count; i++)
			{
				CaptainComponentList[i].SelectCaptain(CaptainComponentList[i].Captain == p_captain);
			}

			bool hasTrophies = p_goldTrophies + p_silverTrophies + p_bronzeTrophies > 0;
			// With no trophies at all, the container gets CharacterModel.None and the condition
			// object shows instead of the effects.
			CharacterModel captain = hasTrophies ? p_captain : CharacterModel.None;
			// The best tier held wins: gold is 1, silver is 2, anything else is 3. E.g. 0 gold and
			// 2 silver give 2, and all zeros also give 3.
			int trophyTier = p_goldTrophies > 0 ? 1 : (p_silverTrophies > 0 ? 2 : 3);
			TrophyContainer.ShowCaptainTrophy(captain, trophyTier);
			TrophyEffectsGO.SetActive(hasTrophies);
			TrophyConditionGO.SetActive(!hasTrophies);

			CaptainNameLabel.text = LocalizationFacade.GetCharacterName(p_captain);
			GoldTrophiesLabel.text = p_goldTrophies.ToString();
			SilverTrophiesLabel.text = p_silverTrophies.ToString();
			BronzeTrophiesLabel.text = p_bronzeTrophies.ToString();
		}

		private void HandleCaptainClicked(CharacterModel p_captain)
		{
			OnCaptainSelected.Dispatch(p_captain);
		}
	}
}
