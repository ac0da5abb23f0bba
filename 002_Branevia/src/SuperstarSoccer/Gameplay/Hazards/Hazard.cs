/*
 * Base for hazards: it tracks whether a hazard is running and keeps one-shot despawn listeners,
 * which subclasses dispatch through _onDespawn. Spawn and Despawn only flip IsRunning, so
 * overrides such as TurretHazard call them.
 */
using System;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Balance.Mechanics;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Hazards
{
	public abstract class Hazard : MonoBehaviour
	{
		#region Public Properties
		public bool IsRunning { get; protected set; }
		public VulnerabilityDataProvider VulnerabilityData { get; protected set; }
		#endregion

		#region Signals
		protected Signal _onDespawn = new Signal ();
		#endregion

		#region Despawning Methods
		public virtual void Spawn()
		{
			IsRunning = true;
		}

		public virtual void Despawn(bool p_sendNetworkEvent = true)
		{
			IsRunning = false;
		}

		public void AddDespawnListener (Action p_action)
		{
			// AddOnce drops each listener after one dispatch.
			_onDespawn.AddOnce (p_action);
		}

		public bool IsDespawnableBy (CharacterActor p_despawner, StunVulnerability.Actions p_stunType)
		{
			return true;
		}
		#endregion
	}
}
