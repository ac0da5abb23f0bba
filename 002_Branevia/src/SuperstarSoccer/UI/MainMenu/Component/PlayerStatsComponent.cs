/*
 * Shows the player's name and XP progress on top of BaseXPStatComponent. It supplies the profile
 * XP, the level curve from ProgressionData and the level-up signal. Awake stores the instance in a
 * static field. The static Show, Hide and Initialize then act on that instance, so an instance
 * must have awakened before they are called, and the last one to awaken is the one they use.
 */
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.Signals;

using UnityEngine;
using UnityEngine.UI;


namespace Branevia.SuperstarSoccer.UI.MainMenu.Component
{
	public class PlayerStatsComponent : BaseXPStatComponent
	{
		#region Inspector
		[Header("Player Data")]
		public Text PlayerNameLabel;
		#endregion


		#region Properties

		/// <summary>
		/// Set in Awake and read by every static method, which has no instance of its own.
		/// </summary>
		private static PlayerStatsComponent _instance;


		#endregion


		#region Implementation

		protected override void Awake()
        {
			base.Awake();
            // A later Awake replaces this reference, so the static calls always target the most
            // recently awakened instance.
            _instance = this;
        }

		public static void Show(bool pHold = false)
		{
			
			// Quando ligamos o PlayerStats queremos atualizar os valores para garantir que o que estamos
			// vendo é o que temos no server
			_instance.LoadFromProfile();
			_instance.StartShow(pHold);
		}

		public static void Hide()
		{
			_instance.StartHide();
		}


		/// <summary>
		/// Level and the XP bounds within that level come from the shared progression data, so this
		/// bar follows the same curve as the profile.
		/// </summary>
		protected override int GetLevelForXP(int p_xp, out int p_currentLevelXP, out int p_currentLevelMaxXP)
		{
			return Profile.Model.ProgressionData.Instance.GetPlayerLevelForXP(p_xp, out p_currentLevelXP, out p_currentLevelMaxXP);
		}
	
		public static void Initialize()
		{
			_instance.LoadFromProfile();
		}

		/// <summary>
		/// Sets the current XP and the displayed value to the profile's XP together, so the bar
		/// jumps straight to it. UpdateXPValues then redraws from those values.
		/// </summary>
		public void LoadFromProfile()
		{
			var t_playerName = ProfileFacade.GetPlayerName(true);
			if (string.IsNullOrEmpty(t_playerName))
			{
				t_playerName = LocalizationFacade.GetGenericPlayerName();
			}
			this.PlayerNameLabel.text = t_playerName.ToUpperInvariant();
			_currentXP = _currentValue = ProfileFacade.GetPlayerXP();

			UpdateXPValues(); 
		}

		protected override int GetProfileStatValue()
		{
			return ProfileFacade.GetPlayerXP();
		}

		/// <summary>
		/// Forwards the level-up to the global profile signal with the XP value it received.
		/// </summary>
		protected override void DispatchLevelUpSignal(int pXp)
		{
			Signals.Profile.OnPlayerLevelUp.Dispatch(pXp);
		}
		#endregion

	}
}
