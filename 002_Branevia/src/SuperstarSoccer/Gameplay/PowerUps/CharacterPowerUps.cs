/*
 * Central registry that turns a collected power-up into a team-wide effect. It picks random types
 * from its configured list and works out each activation's duration. It then broadcasts
 * OnPowerUpBegin, which each PowerUp component filters for itself. The last Awake sets the static
 * Instance.
 */
using System;
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Signals;
using Branevia.Utilities;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.PowerUps
{
	public class CharacterPowerUps : MonoBehaviour
	{
		public static CharacterPowerUps Instance;

		[Serializable]
		public class PowerUpData
		{
			public PowerUp.PowerUpTypes PowerUp;
			public float PowerUpDefaultDuration;
		}

		public List<PowerUpData> PowerUps;

		public PowerUp.PowerUpTypes LastPowerupActivated { get; private set; }

		void Awake()
		{
			Instance = this;
		}

		public PowerUp.PowerUpTypes GetRandomPowerUp()
		{
			return PowerUps.GetRandomItem().PowerUp;
		}

		public void ActivatePowerUp(CharacterActor pActivatorActor, PowerUp.PowerUpTypes pPowerUpType, float pForcedDuration = 0)
		{
			var duration = pForcedDuration;

			// A forced duration above zero wins. Otherwise the first matching list entry supplies
			// the default. If no entry matches, the duration stays at the value passed in, which
			// is zero or below.
			if (pForcedDuration <= 0)
			{
				var powerUpData = PowerUps.Find(powerUp => powerUp.PowerUp == pPowerUpType);
				if (powerUpData != null) duration = powerUpData.PowerUpDefaultDuration;
			}

			LastPowerupActivated = pPowerUpType;

			Signals.Gameplay.OnPowerUpBegin.Dispatch(pActivatorActor, pPowerUpType, duration);
		}
	}
}
