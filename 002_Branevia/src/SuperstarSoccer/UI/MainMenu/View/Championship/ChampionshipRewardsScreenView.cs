/*
 * Plays the end-of-championship rewards sequence as one coroutine. It looks up the rewards for the
 * player's final standing and captain, shows the base XP and coins, and reveals the first-win and
 * first-captain-win bonuses. It then rolls both counters up to their combined totals and
 * dispatches OnReadyToSubmit. After Continue is called it rolls the counters back to zero, reveals
 * unlockable items and ends by showing Trophies and Home flow buttons. The public float fields are
 * pauses between these phases, in seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Gameplay.Championship;
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.Profile.Model;
using Branevia.SuperstarSoccer.UI.MainMenu.Screen;
using Branevia.SuperstarSoccer.Utilities;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.MainMenu.View.Championship
{
	public class ChampionshipRewardsScreenView: MonoBehaviourWithAnimator
	{
		/// <summary>
		/// Delays in seconds read by RewardingSequenceCR; TimeToFinishStatsRewardsShow is reused as
		/// the pause after each individual bonus or item reveal and after the first-win hide.
		/// </summary>
		public float TimeToFinishBaseRewardsShow = 1.0f;
		public float TimeToFinishStatsRewardsShow = 1.0f;
		public float TimeToFinishBaseRewards = 1.0f;
	
		[Header("BaseRewards")]
		public RollingValuePrizeView XPBaseRewardPrize;
		public RollingValuePrizeView CoinsBaseRewardPrize;
		public RewardView FirstChampionshipPrize;
		public RewardView FirstCaptainChampionshipPrize;
	
		[Header("RewardTotal")]
		public float TimeToFinishStatsRewardsHide = 1.0f;
		public float TimeToFinishRewardsTotalRoll = 1.0f;
		public float TimeToFinishRewardsTotal = 1.0f;
	
		[Header("ItemRewards")]
		public UnlockablePrizeView CaptainItem1;
		public UnlockablePrizeView CaptainItem2;
		public UnlockablePrizeView CNStadium;
	
		[Header("RewardDeliver")]
		public float TimeToFinishRewardsDeliverShow = 1.0f;
		public float TimeToFinishRewardsDeliverRoll = 1.0f;
		public float TimeToFinishRewardsDeliver = 1.0f;
		
		/// <summary>
		/// Dispatched once both counters have reached their totals; the coroutine then polls
		/// _continue every frame until Continue is called.
		/// </summary>
		public Signal OnReadyToSubmit = new Signal();
		/// <summary>
		/// Gate flag polled by the coroutine after OnReadyToSubmit; it is reset to false on each
		/// start so a Continue from an earlier run does not skip the wait.
		/// </summary>
		private bool _continue;
		
		#region Public Methods
		
		/// <summary>
		/// Returns immediately; the whole sequence runs across later frames inside the coroutine.
		/// </summary>
		public void StartRewardingSequence(SinglePlayerChampionshipController p_championship)
		{
			_continue = false;
			StartCoroutine(RewardingSequenceCR(p_championship));
		}

		private IEnumerator RewardingSequenceCR(SinglePlayerChampionshipController p_championship)
		{
			// The standing is cast to int for the lookup; the same champRewards result feeds the
			// base, bonus and unlockable queries further down.
			var champRewards = ProfileFacade.GetChampionshipRewards((int)p_championship.PlayerStanding,
				p_championship.PlayerTeam.Captain);
			
			var baseReward = ProfileFacade.GetChampionshipBaseReward(champRewards);
			// The counters jump to the base values without rolling; the later SetValue calls
			// animate from here to the value that includes the bonuses.
			XPBaseRewardPrize.RollingValue.SetValueInstant(baseReward.Xp);
			CoinsBaseRewardPrize.RollingValue.SetValueInstant(baseReward.Coins);
			
			Branevia.Sound.DoctorAudio.Play("sfx_ui_ingame_endmatch_xpgold");
			
			yield return new WaitForSeconds(TimeToFinishBaseRewardsShow);
			
			// Activating each bonus view from the championship flags lets the isActiveAndEnabled
			// checks below drive both the reveal and the later hide; those checks also need the
			// parent hierarchy to be active.
			FirstChampionshipPrize.gameObject.SetActive(p_championship.IsFirstWin);
			FirstCaptainChampionshipPrize.gameObject.SetActive(p_championship.IsCaptainFirstWin);

			if (FirstChampionshipPrize.isActiveAndEnabled)
			{
				var firstWinReward = ProfileFacade.GetChampionshipFirstWinReward(champRewards);
				FirstChampionshipPrize.SetReward(firstWinReward);
				// The bonus is folded into baseReward with the + operator, so the roll-up below
				// targets the combined reward rather than the base alone.
				baseReward += firstWinReward;
				
				FirstChampionshipPrize.Show();
				
				yield return new WaitForSeconds(TimeToFinishStatsRewardsShow);
			}

			if (FirstCaptainChampionshipPrize.isActiveAndEnabled)
			{
				var firstCaptainWinReward = ProfileFacade.GetChampionshipFirstCaptainWinReward(champRewards);
				FirstCaptainChampionshipPrize.SetReward(firstCaptainWinReward);
				baseReward += firstCaptainWinReward;

				FirstCaptainChampionshipPrize.Show();
			}
			
			yield return new WaitForSeconds(TimeToFinishBaseRewards);
			
			//--- Play and aux sound loop ---
			var audioLoop = Branevia.Sound.DoctorAudio.Play("sfx_ui_ingame_endmatch_pointcount_loop", null, true);
			
			// Completion flags captured by both callbacks; each callback checks the other flag, so
			// the loop stops and the end sound plays only after both counters have finished.
			var xpFinished = false;
			var coinsFinished = false;
			
			XPBaseRewardPrize.RollingValue.SetValue(baseReward.Xp, null, () =>
			{
				xpFinished = true;

				if (coinsFinished)
				{
					audioLoop.Stop();
					Branevia.Sound.DoctorAudio.Play("sfx_ui_ingame_endmatch_pointcount_end");
				}
			});
			
			CoinsBaseRewardPrize.RollingValue.SetValue(baseReward.Coins, null, () =>
			{
				coinsFinished = true;

				if (xpFinished)
				{
					audioLoop.Stop();
					Branevia.Sound.DoctorAudio.Play("sfx_ui_ingame_endmatch_pointcount_end");
				}
			});

			// The bonus views are hidden while the counters are still rolling; the loop below then
			// holds until both callbacks have set their flags.
			if (FirstChampionshipPrize.isActiveAndEnabled)
			{
				FirstChampionshipPrize.Hide();

				yield return new WaitForSeconds(TimeToFinishStatsRewardsShow);
			}

			if (FirstCaptainChampionshipPrize.isActiveAndEnabled)
			{
				FirstCaptainChampionshipPrize.Hide();
			}
			
			while (!xpFinished || !coinsFinished)
			{
				yield return null;	
			}
			
			yield return new WaitForSeconds(TimeToFinishRewardsTotal);
			yield return new WaitForSeconds(TimeToFinishRewardsDeliverShow);
			
			// Control passes outside the view here; nothing after this point runs until Continue
			// sets _continue.
			OnReadyToSubmit.Dispatch();
			
			while (!_continue)
			{
				yield return null;
			}

			// The flags are reused for the roll back to zero, which drains the counters; this
			// second roll plays no sound.
			xpFinished = false;
			coinsFinished = false;
			
			XPBaseRewardPrize.RollingValue.SetValue(0, null, ()=>
			{
				xpFinished = true;
			});
			
			CoinsBaseRewardPrize.RollingValue.SetValue(0, null, ()=>
			{
				coinsFinished = true;
			});

			while (!xpFinished || !coinsFinished)
			{
				yield return null;	
			}
			
			yield return new WaitForSeconds(TimeToFinishRewardsDeliver);
			
			XPBaseRewardPrize.Hide();
			CoinsBaseRewardPrize.Hide();
			
			yield return new WaitForSeconds(TimeToFinishRewardsDeliver);

			// Unlockables come back as strings; the stadium entry is matched by the ToString of
			// the configured stadium value and removed, so any entries that remain are treated as
			// captain items.
			var unlockables = ProfileFacade.GetChampionshipUnlockableRewards(champRewards,
				p_championship.PlayerTeam.Captain);
			
			var receivedCnStadium = unlockables.Contains(ProgressionData.Instance.ChampionshipFirstWinUnlockableStadium.ToString());

			if (receivedCnStadium)
				unlockables.Remove(
					ProgressionData.Instance.ChampionshipFirstWinUnlockableStadium.ToString());
			
			// Only unlockables[0] is displayed, in CaptainItem1; CaptainItem2 is switched off
			// below.
			var receivedCaptainItem1 = unlockables.Count > 0;

			CaptainItem1.gameObject.SetActive(receivedCaptainItem1);
			CaptainItem2.gameObject.SetActive(false);
			CNStadium.gameObject.SetActive(receivedCnStadium);

			if (CaptainItem1.isActiveAndEnabled)
			{
				CaptainItem1.SetUnlockable(unlockables[0]);
				CaptainItem1.Show();

				yield return new WaitForSeconds(TimeToFinishStatsRewardsShow);
			}
			
			if (CaptainItem2.isActiveAndEnabled)
			{
				CaptainItem2.SetUnlockable(unlockables[1]);
				CaptainItem2.Show();

				yield return new WaitForSeconds(TimeToFinishStatsRewardsShow);
			}
			
			if (CNStadium.isActiveAndEnabled)
			{
				CNStadium.Show();

				yield return new WaitForSeconds(TimeToFinishStatsRewardsShow);
			}
			
			//Create button setup
			var trophyButtonSetup = new FlowButtonSetup(EFlowButton.Trophies,
				new ActionEntry{ Action = ENavigationAction.CustomAction, CustomAction = ECustomAction.GoToTrophies });
			
			var homeButtonSetup = new FlowButtonSetup(EFlowButton.Home,
				new ActionEntry{ Action = ENavigationAction.CustomAction, CustomAction = ECustomAction.BackToMenu });
			
			// The finished screen leaves the first flow slot empty and offers Trophies and Home
			// buttons, each mapped to a custom navigation action.
			var endButtons = new ScreenFlowButtons(FlowButtonSetup.None, trophyButtonSetup, homeButtonSetup);
			
			//Show end buttons
			ScreensManager.ShowFlowButtons(endButtons); 
		}

		/// <summary>
		/// Releases the coroutine waiting after OnReadyToSubmit; because _continue is only reset at
		/// start, calling this earlier in the run also lets that wait pass at once.
		/// </summary>
		public void Continue()
		{
			_continue = true;
		}
		#endregion
	}
}
