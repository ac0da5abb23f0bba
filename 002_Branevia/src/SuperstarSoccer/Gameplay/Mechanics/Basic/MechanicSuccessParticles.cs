/*
 * Plays a tackle or dribble success particle effect on this component's actor whenever a
 * gameplay-wide success signal names that actor.
 */
using UnityEngine;
using Branevia.SuperstarSoccer.Gameplay;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Environment.Particles;
using static Branevia.SuperstarSoccer.Signals.Gameplay;

namespace Branevia.SuperstarSoccer.Gameplay.Mechanics.Basic
{
	public class MechanicSuccessParticles : ActorComponent<CharacterActor>
	{
		public ParticleInstance TackleSuccessParticles = null;
		public ParticleInstance DribbleSuccessParticles = null;

		private bool m_started = false;

		void Start()
		{
			// Listeners are added only when the matching particle is assigned; this happens in
			// Start and again in OnEnable whenever the component is enabled after Start.
			m_started = true;
			if (TackleSuccessParticles != null)
			{
				OnTackleSuccess.AddListener (HandleTackleSuccess);
			}

			if (DribbleSuccessParticles != null)
			{
				OnDribbleSuccess.AddListener (HandleDribbleSuccess);
			}
		}

		void OnEnable()
		{
			// Skipped before Start has run, so the first enable does not subscribe twice.
			if (m_started)
			{
				Start ();
			}
		}

		void OnDisable()
		{
			// Both removals run even if a handler was never added.
			OnTackleSuccess.RemoveListener (HandleTackleSuccess);
			OnDribbleSuccess.RemoveListener (HandleDribbleSuccess);
		}

		private void HandleTackleSuccess(CharacterActor p_tacklingActor, CharacterActor p_victimActor)
		{
			// The signal is raised for every tackle, so only the instance whose actor is the
			// tackler spawns particles.
			if (p_tacklingActor == Actor)
			{
				ParticleSpawner.Spawn (TackleSuccessParticles, p_tacklingActor.transform).Play ();
			}
		}

		private void HandleDribbleSuccess(CharacterActor p_dribblingActor)
		{
			if (p_dribblingActor == Actor)
			{
				ParticleSpawner.Spawn (DribbleSuccessParticles, p_dribblingActor.transform).Play ();
			}
		}
	}
}
