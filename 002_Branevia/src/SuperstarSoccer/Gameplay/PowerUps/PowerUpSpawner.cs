/*
 * Periodically places pooled power-up pickups at random points in SpawnArea during a running
 * non-training match. It waits SpawnStartTime seconds first and then spawns one every
 * SpawnInterval seconds. It keeps a list of live triggers for nearest-pickup queries and prunes
 * entries that were destroyed or disabled by despawning.
 */
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Field;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Signals;
using Branevia.SuperstarSoccer.Utilities;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.PowerUps
{
	public class PowerUpSpawner : MonoBehaviour
	{
		public static PowerUpSpawner Instance;
		public PowerUpTrigger PowerUpTriggerPrefab;

		public FieldArea SpawnArea;

		public float SpawnStartTime;
		public float SpawnInterval;

		float _spawnStartTimer;
		float _spawnTimer;

		/// <summary>
		/// A static flag, so turning it off stops automatic spawning for every spawner instance.
		/// </summary>
		public static bool LocallyActive = true;
		
		List<PowerUpTrigger> _powerUpTriggersList;

		void Awake()
		{
			Instance = this;

			_powerUpTriggersList = new List<PowerUpTrigger>();
			// Pre-creates two pickups so the first spawns need not instantiate.
			ObjectPool.CreatePool (PowerUpTriggerPrefab, 2);
		}

		void Update()
		{
			RemoveExpiredPowerups();

			if (LocallyActive && MatchController.MatchTimerRunning && !MatchController.IsTrainingMatch)
			{
				_spawnStartTimer += Time.deltaTime;

				if (_spawnStartTimer >= SpawnStartTime) 
				{
					_spawnTimer += Time.deltaTime;

					if (_spawnTimer >= SpawnInterval)
					{
						SpawnPowerUpTrigger(CharacterPowerUps.Instance.GetRandomPowerUp(), SpawnArea.RandomInside);
						_spawnTimer = Mathf.Repeat(_spawnTimer, SpawnInterval);
					}
				}
			}
		}

		void RemoveExpiredPowerups()
		{
			var lastIndex = _powerUpTriggersList.Count - 1;
			// Iterating backwards keeps RemoveAt from shifting entries that have not been visited
			// yet.
			for (int i = lastIndex; i >= 0; --i) 
			{
				var powerUp = _powerUpTriggersList[i];

				if (powerUp == null || (powerUp != null && !powerUp.enabled))
				{
					_powerUpTriggersList.RemoveAt(i);
				}
			}
		}

		public  PowerUpTrigger SpawnPowerUpTrigger(PowerUp.PowerUpTypes pPowerUpType, Vector3 pPosition)
		{
			var powerUpTrigger = ObjectPool.Spawn(PowerUpTriggerPrefab);

			powerUpTrigger.gameObject.SetActive(true);
			powerUpTrigger.enabled = true;
            powerUpTrigger.Initialize(pPowerUpType);
			powerUpTrigger.transform.position = pPosition;

			// Every spawn, including one called from outside, restarts the interval countdown.
			_spawnTimer = 0;

			_powerUpTriggersList.Add(powerUpTrigger);

			Signals.Gameplay.OnPowerUpSpawn.Dispatch(powerUpTrigger);

			return powerUpTrigger;
		}

		/// <summary>
		/// Returns null when no pickups are listed. Pickups removed since the last Update prune can
		/// still be returned until that prune runs.
		/// </summary>
		public PowerUpTrigger GetNearestPowerUpTrigger(Vector3 pPosition)
		{
			PowerUpTrigger nearest = null;
			float bestDistance = float.PositiveInfinity;

			for (int i = 0; i < _powerUpTriggersList.Count; ++i)
			{
				var powerUp = _powerUpTriggersList[i];
				var distance = Vector3.Distance(powerUp.transform.position, pPosition);

				if (nearest == null || distance < bestDistance)
				{
					nearest = powerUp;
					bestDistance = distance;
				}
			}

			return nearest;
		}
	}
}
