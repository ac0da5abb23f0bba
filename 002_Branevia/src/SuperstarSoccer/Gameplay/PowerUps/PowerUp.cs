/*
 * A per-character effect for one power-up type, switched on and off through the component's
 * enabled flag. Its OnEnable and OnDisable add and remove this type's stat modifier on both of the
 * actor's data providers. OnPowerUpBegin enables it for every character on the activator's team.
 * Update counts the duration down only while the match timer runs, and a goal or the end of the
 * match switches it off.
 */
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Balance;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Signals;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.PowerUps
{
	public class PowerUp : ActorComponent<CharacterActor>
	{
		public enum PowerUpTypes
		{
			UNKNOWN = -1,
			RunningPowerUp,
			PassingPowerUp,
			ShootingPowerUp,
			TacklingPowerUp,
			SpecialMoveBarBonus
		}


		public PowerUpTypes PowerUpType;

		public ParticleSystem Particle;
		public GameObject Label;

		CharacterDataProvider m_dataProvider;
		float _durationTimer;

		private void Awake()
		{
			m_dataProvider = SuperstarSoccerBalance.GetPowerUpDataProvider(PowerUpType);

			// The listeners are added in Awake rather than OnEnable, because the component has to
			// hear OnPowerUpBegin while it is disabled.
			Signals.Gameplay.OnPowerUpBegin.AddListener(OnPowerUpBegin);
			Signals.Match.OnGoalScored.AddListener(HandleGoalScored);
			Signals.Match.OnMatchEnded.AddListener(HandleMatchEnded);
		}

        void OnDestroy()
        {
            Signals.Gameplay.OnPowerUpBegin.RemoveListener(OnPowerUpBegin);
            Signals.Match.OnGoalScored.RemoveListener(HandleGoalScored);
            Signals.Match.OnMatchEnded.RemoveListener(HandleMatchEnded);
        }

		void OnPowerUpBegin(CharacterActor p_activatorActor, PowerUpTypes p_powerUp, float p_duration)
		{
			if (PowerUpType != p_powerUp) return;
			// The team is compared, not the actor, so the activator's teammates receive the effect
			// too.
			if (Actor.Team != p_activatorActor.Team) return;

			_durationTimer = p_duration;
			// If the effect is already active, this only restarts the timer. OnEnable does not run
			// again, so the modifier is never added twice.
			enabled = true;
		}

		void HandleGoalScored (FieldSide pScoringTeam, CharacterActor pScoringCharacter)
		{
			enabled = false;
		}

		void HandleMatchEnded ()
		{
			enabled = false;
		}

		void OnEnable()
		{
			// SpecialMoveBarBonus changes no stats here; it only shows the particle and label.
			if (PowerUpType != PowerUpTypes.SpecialMoveBarBonus)
			{
				Actor.RegularDataProvider.AddPowerUp(m_dataProvider);
				Actor.SpecialDataProvider.AddPowerUp(m_dataProvider);
			}

			Particle.Play();
			Label.SetActive(true);
		}

		void Update()
		{
			// A duration of zero or below never counts down, so the effect lasts until a goal or
			// the end of the match.
			if (MatchController.MatchTimerRunning && _durationTimer > 0)
			{
				_durationTimer -= Time.deltaTime;

				if (_durationTimer <= 0)
				{
					enabled = false;
				}
			}
		}

		void OnDisable()
		{
			if (PowerUpType != PowerUpTypes.SpecialMoveBarBonus)
			{
				Actor.RegularDataProvider.RemovePowerUp(m_dataProvider);
				Actor.SpecialDataProvider.RemovePowerUp(m_dataProvider);
			}

			Particle.Stop();
			Label.SetActive(false);
		}
	}
}
