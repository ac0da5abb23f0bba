/*
 * Runs a timed hazard schedule for a match. Update advances a timer while the match clock runs; on
 * entering any start-time window it activates a random module, and on leaving it deactivates the
 * latest one. Awake initializes every module with this controller first. While the component is
 * enabled, match pause and resume signals are forwarded to the latest module.
 */
using static Branevia.SuperstarSoccer.Signals.Gameplay;
using Branevia.SuperstarSoccer.Match;
using static Branevia.SuperstarSoccer.Signals.Match;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Hazards
{
	public abstract class HazardController : MonoBehaviour
	{
		#region Inspector Info Fields
		public float[] HazardStartTime;
		public float HazardDuration;
		#endregion

		#region Public Fields
		/// <summary>
		/// Static, so one switch covers every controller; while it is false, Update returns before
		/// the timer advances.
		/// </summary>
		public static bool LocallyActive = true;
		#endregion

		#region Public Members
		public HazardModule[] AvailableModules;
		#endregion

		#region Private Members
		private float m_hazardTimer;
		private bool m_isHazardActive;
		#endregion

		#region Protected Members
		protected HazardModule _latestModule;
		#endregion

		#region Hazard Controller Methods
		protected virtual void Awake()
		{
			// initialize hazard modules
			for (int i = 0; i < AvailableModules.Length; i++)
			{
				AvailableModules [i].Initialize (this);
			}
		}

		protected virtual void Update()
		{
			if (!LocallyActive)
			{
				return;
			}

			if (MatchController.MatchTimerRunning)
			{
				// The timer counts only time while the match timer runs, not time since the scene
				// loaded.
				m_hazardTimer += Time.deltaTime;

				bool insideWindow = IsInsideSpawnWindow ();

				// activate on entering a window, deactivate on leaving it
				if (!m_isHazardActive && insideWindow)
				{
					// spawn stuff
					m_isHazardActive = true;
					ActivateHazard ();
				}
				else if (m_isHazardActive && !insideWindow)
				{
					m_isHazardActive = false;
					DeactivateHazard ();
				}
			}
		}

		protected virtual void ActivateHazard()
		{
			// module to spawn
			int moduleId = Random.Range (0, AvailableModules.Length);
			_latestModule = AvailableModules [moduleId];

			int activatedHazardId = _latestModule.ActivateRandomModule ();
			OnClarenceHazardStart.Dispatch (moduleId, activatedHazardId);
		}

		/// <summary>
		/// Forced activation by ids does not dispatch OnClarenceHazardStart.
		/// </summary>
		protected virtual void ActivateHazard (int p_moduleId, int p_variationId)
		{
			// module to spawn
			_latestModule = AvailableModules [p_moduleId];
			_latestModule.ForceActivateModule (p_variationId);
		}

		protected virtual void DeactivateHazard()
		{
			// _latestModule stays set after deactivation, so pause and resume still reach it.
			if (_latestModule != null)
			{
				_latestModule.DeactivateModule ();
				OnClarenceHazardEnd.Dispatch ();
			}
		}

		protected virtual void PauseHazard()
		{
			if (_latestModule != null)
			{
				_latestModule.PauseModule ();
			}
		}

		protected virtual void ResumeHazard()
		{
			if (_latestModule != null)
			{
				_latestModule.ResumeModule ();
			}
		}
		#endregion

		#region Unity Events
		void OnEnable()
		{
			OnMatchPaused.AddListener (HandleMatchPaused);
			OnMatchResumed.AddListener (HandleMatchResumed);
		}

		private void OnDisable()
		{
			OnMatchPaused.RemoveListener (HandleMatchPaused);
			OnMatchResumed.RemoveListener (HandleMatchResumed);
		}
		#endregion

		private void HandleMatchPaused()
		{
			PauseHazard ();
		}

		private void HandleMatchResumed()
		{
			ResumeHazard ();
		}

		private bool IsInsideSpawnWindow ()
		{
			for (int i = 0; i < HazardStartTime.Length; i++)
			{
				// Both bounds are inclusive; overlapping windows act as one continuous active
				// period.
				if (HazardStartTime [i] <= m_hazardTimer && m_hazardTimer <= HazardStartTime [i] + HazardDuration)
				{
					return true;
				}
			}

			return false;
		}
	}
}
