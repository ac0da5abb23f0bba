using UnityEngine;
using Branevia.SuperstarSoccer.Gameplay;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Environment.Particles;
using static Branevia.SuperstarSoccer.Signals.Gameplay;

namespace Branevia.SuperstarSoccer.Gameplay.Mechanics.Basic
{
	/// <summary>
	/// Plays tackle or dribble success particles, but only for success signals that belong to this
	/// actor.
	/// </summary>
	public class MechanicSuccessParticles : ActorComponent<CharacterActor>
	{
		public ParticleInstance TackleSuccessParticles = null;
		public ParticleInstance DribbleSuccessParticles = null;

		void Start()
		{
			// Listeners are added only when the matching particle is assigned; because this
			// happens in Start, a component disabled and enabled again gets no listeners back.
			if (TackleSuccessParticles != null)
			{
				OnTackleSuccess.AddListener (HandleTackleSuccess);
			}

			if (DribbleSuccessParticles != null)
			{
				OnDribbleSuccess.AddListener (HandleDribbleSuccess);
			}
		}

		void OnDisable()
		{
			OnTackleSuccess.RemoveListener (HandleTackleSuccess);
			OnDribbleSuccess.RemoveListener (HandleDribbleSuccess);
		}

		private void HandleTackleSuccess(CharacterActor p_tacklingActor, CharacterActor p_victimActor)
		{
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
