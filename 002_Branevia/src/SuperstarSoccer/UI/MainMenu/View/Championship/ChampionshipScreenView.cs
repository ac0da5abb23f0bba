/*
 * Sets up the championship bracket screen. Initialize creates a pool for the captain cell prefab
 * and hands that prefab and the up/down animator overrides to every match component under this
 * object. It also spawns one extra cell under FailedCellContainer for a captain who has been
 * knocked out. The Setup methods then fill the round name, the brackets and that failed cell from
 * the championship state, and SetTrigger forwards to this object's Animator. Initialize must run
 * before SetupFailedCell, since the failed cell is created there.
 */
using Branevia.SuperstarSoccer.Gameplay;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Gameplay.Championship;
using Branevia.SuperstarSoccer.Gameplay.Championship.Model;
using Branevia.SuperstarSoccer.GameFlow.Facade;
using Branevia.SuperstarSoccer.UI.MainMenu.Component.Championship;
using Branevia.SuperstarSoccer.Utilities;
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.MainMenu.View.Championship
{
	public class ChampionshipScreenView : MonoBehaviour
	{
		#region Fields
		[Header("Prefabs")]
		public GameObject CaptainContainer;
		public AnimatorOverrideController UpController;
		public AnimatorOverrideController DownController;

		[Header("Brackets")]
		public List<ChampionshipBracketComponent> AllBrackets = new List<ChampionshipBracketComponent>();

		[Header("View Components")]
		public ChampionshipRoundNameComponent RoundNameComponent;

		[Header("Failed Cell Container")]
		public Transform FailedCellContainer;
		private ChampionshipCaptainCellComponent m_failedCaptainCell;

		[Header("References")]
		public GameObject LoserFinalGO;
		public GameObject LeaveButtonGO;

		#region Component Fields
		private Animator m_animatorCache = null;

		/// <summary>
		/// Fetched lazily and cached on first use, so SetTrigger works without a separate Awake
		/// step.
		/// </summary>
		private Animator m_animator
		{
			get { return m_animatorCache ?? (m_animatorCache = GetComponent<Animator>()); }
		}
		#endregion
		#endregion

		#region Public Methods

		public void Initialize()
		{
			// Creates the pool that the failed cell below is spawned from.
			ObjectPool.CreatePool(CaptainContainer, 30);

			// Passing true includes inactive children, so match components that are hidden at
			// setup time are still initialized.
			ChampionshipMatchComponent[] brackets = GetComponentsInChildren<ChampionshipMatchComponent>(true);

			foreach(ChampionshipMatchComponent bracket in brackets)
			{
				bracket.Initialize(CaptainContainer, UpController, DownController);
			}
			GameObject cell = ObjectPool.Spawn(CaptainContainer, FailedCellContainer);
			// Scale and local position are set explicitly after the cell is parented to
			// FailedCellContainer.
			cell.transform.localScale = Vector3.one;
			cell.transform.localPosition = Vector3.zero;
			cell.gameObject.SetActive(true);
			m_failedCaptainCell = cell.GetComponent<ChampionshipCaptainCellComponent>();
			m_failedCaptainCell.AnimatorOverride = UpController;
			m_failedCaptainCell.Initialize();
		}

		public void SetupRoundName(ChampionshipStage p_currentStage)
		{
			RoundNameComponent.SetRoundName(p_currentStage);
		}

		public void SetupBrackets(SinglePlayerChampionshipController p_controller, bool p_instantTransition)
		{
			// The loser-final object is reactivated on every setup, before each bracket is
			// refreshed from the controller.
			LoserFinalGO.SetActive(true);
			for (int i = 0; i < AllBrackets.Count; ++i)
			{
				AllBrackets[i].SetupChampionship(p_controller, p_instantTransition);
			}
		}

		public void SetupFailedCell(CharacterModel p_captain)
		{
			m_failedCaptainCell.ShowCaptain(p_captain);
			m_failedCaptainCell.SetupCell(ECaptainCellState.Highlighted, 1, true);
		}

		public void ShowLeaveButton(bool p_show)
		{
			LeaveButtonGO.SetActive(p_show);
		}

		public void SetTrigger(string p_triggerName)
		{
			m_animator.SetTrigger(p_triggerName);
		}
		#endregion
	}
}
