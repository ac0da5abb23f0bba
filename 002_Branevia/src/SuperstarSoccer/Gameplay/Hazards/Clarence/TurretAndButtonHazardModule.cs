/*
 * Spawns paired turret and button hazards at locations supplied by the Clarence hazard controller,
 * and turns a button press into a turret sweep that fires gum projectiles. Initialize must run
 * first, because both activation paths read spawn locations from the controller object it stores.
 * Activation fills the turret and button location lists. SpawnTurretsAndButtons then takes both
 * objects from pools under a scale parent and ties each one to a gate, which spawns it when opened
 * and is closed when it despawns. A press, real or forced, reloads balance, hooks the projectile
 * signals and starts shooting; a projectile hit slows the character and is re-dispatched as a
 * gameplay signal.
 */
using System;
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Match;
using static Branevia.SuperstarSoccer.Signals.Gameplay;
using Branevia.SuperstarSoccer.Utilities;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Hazards.Clarence
{
	public class TurretAndButtonHazardModule : HazardModule
	{
		/// <summary>
		/// Prefabs for the pools that Awake creates, two objects each.
		/// </summary>
		public TurretHazard Turret;
		public ButtonHazard Button;
		[Header("Balance")]
		public TurretHazard.TurretBalanceData TurretBalance;
		[Space]
		public GumProjectileHazard.ProjectileBalanceData ProjectileBalance;

		/// <summary>
		/// Child transform created in Awake; spawned turrets and buttons are parented to it and
		/// placed in its local space.
		/// </summary>
		private Transform m_hazardParent;
		private ClarenceHazardSpawnLocations m_spawnLocations;
		/// <summary>
		/// Index i in both spawned lists is the pair built from the i-th turret and button
		/// locations, and that index is the button id sent in signals.
		/// </summary>
		private List<TurretHazard> m_spawnedTurretList = new List<TurretHazard>(2);
		private List<ButtonHazard> m_spawnedButtonList = new List<ButtonHazard>(2);
		private List<ClarenceHazardSpawnData> m_turretLocations = new List<ClarenceHazardSpawnData>(2);
		private List<ClarenceHazardSpawnData> m_buttonLocations = new List<ClarenceHazardSpawnData>(2);

		public override void Initialize(HazardController p_controller)
		{
			// The cast is unchecked, so the module expects a ClarenceHazardController; any other
			// controller leaves clarenceController null and the next line throws.
			ClarenceHazardController clarenceController = p_controller as ClarenceHazardController;
			m_spawnLocations = clarenceController.SpawnLocations;
		}

		public override void ForceActivateModule (int p_variationId)
		{
			// Cleared first because GetTurretSpawnLocations is handed these lists to fill for this
			// activation.
			m_turretLocations.Clear ();
			m_buttonLocations.Clear ();
			m_spawnLocations.GetTurretSpawnLocations (m_turretLocations, m_buttonLocations, p_variationId);

			SpawnTurretsAndButtons ();
		}

		public override int ActivateRandomModule ()
		{
			m_turretLocations.Clear ();
			m_buttonLocations.Clear ();
			// This overload receives no variation id; the id it returns goes back to
			// HazardController, which dispatches it with OnClarenceHazardStart.
			int activatedHazardId = m_spawnLocations.GetTurretSpawnLocations (m_turretLocations, m_buttonLocations);

			SpawnTurretsAndButtons ();

			return activatedHazardId;
		}

		public void ForcePressButton (int p_buttonId, FieldSide p_side)
		{
			// Ids beyond the spawned pairs are ignored, e.g. id 2 when two pairs were spawned.
			if (p_buttonId >= m_spawnedButtonList.Count)
			{
				return;
			}

			TurretHazard turret = m_spawnedTurretList[p_buttonId];
			ButtonHazard button = m_spawnedButtonList[p_buttonId];

			// if turret not was spawned, spawn it
			if (!turret.gameObject.activeSelf)
			{
				turret.Spawn();
			}
			// restart the turret if it is not running
			else if (!turret.IsRunning)
			{
				// An active turret that is not running is inside its despawn coroutine; stopping
				// it cancels the pending recycle before Spawn marks it running again.
				turret.StopAllCoroutines();
				turret.Spawn();
			}

			ApplyButtonPress(button, turret, p_buttonId, p_side);
		}

		public void ForceTurretAllegiance(int p_turretId, FieldSide p_side)
		{
			if (p_turretId >= m_spawnedTurretList.Count)
			{
				return;
			}
			
			var turret = m_spawnedTurretList [p_turretId];
			// The turret aims at the team opposite the given side; StartShooting sets TargetSide
			// the same way from the presser's side.
			turret.TargetSide = MatchEnums.GetOppositeTeam (p_side);
		}

		public void ForceProjectileEffect(CharacterActor p_actor)
		{
			// Unlike hits raised by projectiles, this path tells the signal not to send a network
			// event.
			OnProjectileHit (p_actor, false);
		}

		private void SpawnTurretsAndButtons ()
		{
			// The lists hold only the pairs of the current activation.
			m_spawnedButtonList.Clear ();
			m_spawnedTurretList.Clear ();

			// Buttons are read with the turret index, so the location lists come in pairs, with at
			// least as many button entries as turret entries.
			for (int i = 0; i < m_turretLocations.Count; i++)
			{
				// turret
				TurretHazard turret = ObjectPool.Spawn ( Turret, 
					m_hazardParent, 
					m_hazardParent.InverseTransformPoint (m_turretLocations[i].position));

				// button
				ButtonHazard button = ObjectPool.Spawn ( Button, 
					m_hazardParent, 
					m_hazardParent.InverseTransformPoint (m_buttonLocations[i].position));

				ClarenceHazardGate turretGate = m_turretLocations[i].gate;
				ClarenceHazardGate buttonGate = m_buttonLocations[i].gate;

				// Copied per iteration because the for variable i is a single variable shared by
				// all iterations; a lambda capturing i would see its final value for every button.
				int buttonId = i;

				button.OnPress.AddListener (
					(FieldSide fieldSide) =>
					{
						ApplyButtonPress (button, turret, buttonId, fieldSide);
					});

				// set up despawn
				turret.AddDespawnListener ( turretGate.CloseGate );
				button.AddDespawnListener ( buttonGate.CloseGate );

				// The turret and button are spawned by the gate's open listener, not directly
				// here.
				turretGate.AddOpenListener ( turret.Spawn );
				buttonGate.AddOpenListener ( button.Spawn );

				turretGate.OpenGate ();
				buttonGate.OpenGate ();

				m_spawnedTurretList.Add ( turret );
				m_spawnedButtonList.Add ( button );
			}
		}

		private void ApplyButtonPress (
			ButtonHazard p_button, 
			TurretHazard p_turret, 
			int p_buttonId, 
			FieldSide p_side)
		{
			// dispatch signal
			OnClarenceButtonPress.Dispatch (p_buttonId, p_side);

			// Apply balance to the turret
			p_turret.LoadTurretBalance (TurretBalance, ProjectileBalance);

			// start firing
			p_turret.OnProjectileSpawn.AddListener (OnProjectileSpawn);
			p_turret.StartShooting (p_side);

			// despawn the button
			p_button.Despawn ();
		}

		public override void DeactivateModule ()
		{
			// Only running objects are asked; a turret's Despawn lets a sweep in progress finish
			// before the turret hides.
			for (int i = 0; i < m_spawnedTurretList.Count; i++)
			{
				if (m_spawnedTurretList[i] != null && m_spawnedTurretList[i].IsRunning)
				{
					// force despawn
					m_spawnedTurretList[i].Despawn ();
				}
			}

			for (int i = 0; i < m_spawnedButtonList.Count; i++)
			{
				if (m_spawnedButtonList[i] != null && m_spawnedButtonList[i].IsRunning)
				{
					// force despawn
					m_spawnedButtonList[i].Despawn ();
				}
			}
		}

		public override void PauseModule ()
		{
			// Only shooting turrets are stopped, through ForceDespawn, which ends the sweep at
			// once; ResumeModule is not overridden, so nothing restarts on resume.
			for (int i = 0; i < m_spawnedTurretList.Count; i++)
			{
				if (m_spawnedTurretList[i] != null && m_spawnedTurretList[i].IsRunning && m_spawnedTurretList[i].IsShooting)
				{
					// force despawn
					m_spawnedTurretList[i].ForceDespawn ();
				}
			}
		}

		#region Unity Events

		private void Awake ()
		{
			// create pools
			ObjectPool.CreatePool<TurretHazard> (Turret, 2);
			ObjectPool.CreatePool<ButtonHazard> (Button, 2);

			// create scale parent
			m_hazardParent = new GameObject ("ScaleParent").transform;
			m_hazardParent.transform.SetParent (transform, true);
		}

		#endregion

		private void OnProjectileSpawn (GumProjectileHazard p_bullet)
		{
			// Hits from projectiles go to the one-argument overload, which sends a network event.
			p_bullet.OnActorHit.AddListener (OnProjectileHit);
			p_bullet.OnProjectileExpired.AddListener (OnProjectileDespawn);

			OnClarenceGumSpawned.Dispatch (p_bullet);
		}

		private void OnProjectileDespawn (GumProjectileHazard p_bullet, bool p_sendNetworkEvent)
		{
			OnClarenceGumDespawned.Dispatch (p_bullet, p_sendNetworkEvent);
		}

		private void OnProjectileHit (CharacterActor p_target)
		{
			OnProjectileHit (p_target, true);
		}

		private void OnProjectileHit (CharacterActor p_target, bool p_sendNetworkEvent)
		{
			// Slow values come from this module's ProjectileBalance, not from the turret's copy.
			p_target.Mechanics.Slow (ProjectileBalance.SlowDuration, ProjectileBalance.SlowPotency, ProjectileBalance.EffectParticle);

			OnClarenceGumHitCharacter.Dispatch (p_target, p_sendNetworkEvent);
		}
	}
}
