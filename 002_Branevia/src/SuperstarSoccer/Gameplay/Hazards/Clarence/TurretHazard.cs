/*
 * Runs one turret: it spawns facing along the x axis toward x = 0, sweeps while firing gum
 * projectiles, and despawns once its animation reports it hidden, then returns itself to the pool.
 * A sweep starts only through StartShooting, which relies on LoadTurretBalance having been called.
 * ShootingCR then alternates Shoot and RotateFromTo. Each shot waits for the Fire animation to
 * call FireGumAnimationEvent before the projectile appears. Despawn waits for IsShooting to clear,
 * while ForceDespawn stops every coroutine at once.
 */
using System;
using System.Collections;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Utilities;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Hazards.Clarence
{
	public class TurretHazard : Hazard
	{
		[Serializable]
		public class TurretBalanceData
		{
			public float MaxAngle				= 90;
			public float StartupTime			= .5f;
			public float ShotRecoveryTime		= .25f;
			public float TimeBetweenShots		= 1f;
			/// <summary>
			/// The sweep fires once before turning, then once after each step out and each step
			/// back: with 5 shots one way, 1 + 5 + 5 = 11 shots per press.
			/// </summary>
			[Affix(" (one way)")]
			public int NumberOfShots			= 5;
		}

		#region Hash
		/// <summary>
		/// Animator parameter hashes are computed once and shared by all turrets.
		/// </summary>
		private static int m_activatedBoolHash = Animator.StringToHash ("Up");
		private static int m_hiddenBoolHash = Animator.StringToHash ("Hidden");
		private static int m_fireTriggerHash = Animator.StringToHash ("Fire");
		#endregion

		#region Public Properties
		/// <summary>
		/// True from StartShooting until the sweep ends or ForceDespawn clears it; OnDespawnCR
		/// waits on it.
		/// </summary>
		public bool IsShooting { get; private set; }
		#endregion

		#region Public Members
		[NonSerialized]
		public FieldSide TargetSide;
		#endregion

		#region Inspector Info Fields
		public GumProjectileHazard ProjectilePrefab;
		public Transform RotationPivot;
		public Transform ProjectilePivot;
		#endregion

		#region Private Members
		private Animator m_animator;
		/// <summary>
		/// Private copy filled by LoadTurretBalance; the defaults apply until the first load.
		/// </summary>
		private TurretBalanceData m_balanceData = new TurretBalanceData();
		private GumProjectileHazard.ProjectileBalanceData m_projectileBalanceData = new GumProjectileHazard.ProjectileBalanceData ();
		/// <summary>
		/// Set by the Fire animation event and consumed by Shoot, one shot at a time.
		/// </summary>
		private bool m_shotsFired;
		#endregion

		#region Signal Fields
		public Signal<GumProjectileHazard> OnProjectileSpawn = new Signal<GumProjectileHazard> ();
		#endregion

		#region Unity Events
		private void Awake()
		{
			m_animator = GetComponent<Animator>();
			// The projectile pool is requested here, so ProjectilePrefab must be assigned before
			// Awake.
			ObjectPool.CreatePool<GumProjectileHazard> (ProjectilePrefab, 20);
		}
		#endregion

		#region Starting Methods
		public override void Spawn()
		{
			base.Spawn();

			gameObject.SetActive (true);
			m_animator.SetBool (m_activatedBoolHash, true);

			// orient towards the enemy net
			transform.rotation = Quaternion.LookRotation (Vector3.right * Mathf.Sign (-transform.position.x));
		}
		#endregion

		#region Releasing Methods
		public override void Despawn(bool p_sendNetworkEvent = true)
		{
			// already despawning
			if (!IsRunning)
			{
				return;
			}

			base.Despawn(true);

			StartCoroutine(OnDespawnCR());
		}

		public void ForceDespawn()
		{
			if (!IsRunning)
			{
				return;
			}

			// Stopping coroutines ends the sweep mid-shot; clearing IsShooting lets OnDespawnCR
			// skip its wait for the last shots.
			StopAllCoroutines ();

			IsShooting = false;
			Despawn (true);
		}

		public void LoadTurretBalance(TurretBalanceData p_data, GumProjectileHazard.ProjectileBalanceData p_projData)
		{
			// Turret values are copied field by field into the private instance; the projectile
			// data is stored as given.
			m_balanceData.StartupTime = p_data.StartupTime;
			m_balanceData.ShotRecoveryTime = p_data.ShotRecoveryTime;
			m_balanceData.TimeBetweenShots = p_data.TimeBetweenShots;
			m_balanceData.NumberOfShots = p_data.NumberOfShots;
			m_balanceData.MaxAngle = p_data.MaxAngle;

			m_projectileBalanceData = p_projData;
		}

		private IEnumerator OnDespawnCR()
		{
			// wait gracefully for last shots
			while (IsShooting)
			{
				yield return null;
			}

			// turn off events
			OnProjectileSpawn.Clear ();

			// animate to half to close gate
			m_animator.SetBool (m_activatedBoolHash, false);

			// wait until animation is at half
			while (!m_animator.GetBool (m_hiddenBoolHash))
			{
				yield return null;
			}

			// Dispatched before deactivating and recycling, so listeners such as the gate closer
			// run first; AddOnce listeners are dropped after this dispatch.
			_onDespawn.Dispatch ();

			gameObject.SetActive (false);
			ObjectPool.Recycle<TurretHazard> (this);
		}
		#endregion

		public void StartShooting(FieldSide p_ownerSide)
		{
			IsShooting = true;
			m_shotsFired = false;

			// Stops any running sweep or pending despawn coroutine, so a new press starts from a
			// clean state.
			StopAllCoroutines ();
			m_animator.SetBool (m_hiddenBoolHash, false);

			// fire, rotate, fire
			TargetSide = MatchEnums.GetOppositeTeam (p_ownerSide);

			StartCoroutine (ShootingCR ());
		}

		private IEnumerator ShootingCR ()
		{
			// sweep angles
			float angleSignal = m_balanceData.MaxAngle * Mathf.Sign (transform.position.z);
			float maxAngle = angleSignal * Mathf.Sign (-transform.position.x);
			// With zero shots the step is 0 and both loops are skipped, leaving only the first
			// shot.
			float stepAngle = m_balanceData.NumberOfShots > 0 ? maxAngle / m_balanceData.NumberOfShots : 0;

			// wait for animation
			yield return new WaitForSeconds (m_balanceData.StartupTime);

			// shoot
			yield return StartCoroutine ( Shoot (TargetSide) );

			// rotate right and shoot
			for (int i = 0; i < m_balanceData.NumberOfShots; i++)
			{
				// rotate
				Quaternion initialRotation = RotationPivot.rotation;
				// The pivot is set to the target only so targetRotation can be read back;
				// RotateFromTo overwrites it before the next frame.
				RotationPivot.rotation *= Quaternion.Euler (0, stepAngle, 0);
				Quaternion targetRotation = RotationPivot.rotation;

				yield return StartCoroutine ( RotateFromTo (initialRotation, targetRotation) );

				// shoot
				yield return StartCoroutine ( Shoot (TargetSide) );
			}

			// rotate left and shoot
			for (int i = m_balanceData.NumberOfShots - 1; i >= 0; i--)
			{
				// rotate
				Quaternion initialRotation = RotationPivot.rotation;
				// Steps back by the same amounts, so after the sweep the pivot is at its starting
				// rotation again.
				RotationPivot.rotation *= Quaternion.Euler (0, -stepAngle, 0);
				Quaternion targetRotation = RotationPivot.rotation;

				yield return StartCoroutine ( RotateFromTo (initialRotation, targetRotation) );

				// shoot
				yield return StartCoroutine ( Shoot (TargetSide) );
			}


			IsShooting = false;
			// The flag is cleared first so the despawn coroutine does not wait.
			Despawn ();
		}

		private IEnumerator Shoot (FieldSide p_targetSide)
		{
			m_animator.SetTrigger (m_fireTriggerHash);

			// Polls every frame until FireGumAnimationEvent sets the flag.
			while (!m_shotsFired)
			{
				yield return null;
			}

			// Reset before spawning so that the next Shoot waits for its own animation event.
			m_shotsFired = false;

			// spawn gum, flying towards gate
			GumProjectileHazard projectile = ObjectPool.Spawn<GumProjectileHazard> (
				ProjectilePrefab,
				ProjectilePivot.position,
				RotationPivot.rotation);
			
			projectile.LoadProjectileBalance (m_projectileBalanceData);
			projectile.TargetFieldSide = p_targetSide;
			projectile.Spawn ();

			// send signal
			OnProjectileSpawn.Dispatch (projectile);

			// Pause after each shot, before the next rotation starts.
			yield return new WaitForSeconds (m_balanceData.ShotRecoveryTime);
		}

		private IEnumerator RotateFromTo (Quaternion p_from, Quaternion p_to)
		{
			// rotate
			float step = m_balanceData.TimeBetweenShots > 0 
				? 1f / m_balanceData.TimeBetweenShots
				: 1f;
			// Starts one frame in, so SmoothStep eases from a nonzero t.
			float t = Time.deltaTime * step;

			while (t < 1f)
			{
				RotationPivot.rotation = Quaternion.Lerp ( p_from, p_to, Mathf.SmoothStep (0, 1, t));
				yield return null;

				t += Time.deltaTime * step;
			}

			// Snapped to the exact target, because the last t can stop short of or pass 1.
			RotationPivot.rotation = p_to;
		}

		// animation events
		public void FireGumAnimationEvent()
		{
			// Shoot is waiting on this flag.
			m_shotsFired = true;
		}
	}
}
