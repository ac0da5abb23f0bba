/*
 * Base for AI characters. It turns a target point into a per-frame input direction on the actor's
 * movement component, adds a push away from nearby characters, and clears that input when
 * disabled. Subclasses call MoveTowards or Stop each frame, and the only state kept between calls
 * is whether the character was moving.
 */
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Gameplay;
using UnityEngine;

namespace Branevia.SuperstarSoccer.AI
{
	public abstract class CharacterAgent : ActorComponent<CharacterActor>
	{
		protected bool	HasBall	{ get { return Actor.HasBall; } }

		public float	IdleRadius	= 1f;

		[Header("This will be loadeed from balance later")]
		public float	CharacterAvoidanceRadius	= 2f;

		private bool												m_isMoving	= false;
		private List<CharacterActor>								m_nearbyCharacters	= new List<CharacterActor>();

		protected void Stop()
		{
			Actor.CharacterMovement.InputDirection = Vector3.zero;
		}

		protected void MoveTowards(Vector3 p_point, float p_radiusOverride = -1f)
		{
			p_point.y = transform.position.y;
			Vector3 diff = p_point - transform.position;
			
			// The stopping radius has hysteresis. A moving character keeps going until it is
			// within 0.5, but an idle one starts only when the point is farther than IdleRadius.
			// With IdleRadius 1, a point 0.8 away leaves an idle character standing and keeps a
			// moving one walking.
			float moveRadius = m_isMoving ? 0.5f : IdleRadius;

			if(p_radiusOverride >= 0f)
			{
				moveRadius = p_radiusOverride;
			}

			Vector3 movement;
			if (diff.magnitude > moveRadius)
			{
				movement = diff.normalized;
				m_isMoving = true;
			}
			else
			{
				movement = Vector3.zero;
				m_isMoving = false;
				Actor.FaceBall();
			}

			m_nearbyCharacters.Clear();
			CharacterManager.GetCharactersNearby(transform.position, CharacterAvoidanceRadius, m_nearbyCharacters);

			for (int i = 0; i < m_nearbyCharacters.Count; i++)
			{
				float distSqr = Vector3.Distance(transform.position, m_nearbyCharacters[i].transform.position);
				Vector3 flee = (transform.position - m_nearbyCharacters[i].transform.position).normalized;

				// The push falls off linearly with distance. With radius 2, a neighbour 0.5 away
				// adds 0.75 of a unit flee vector, and one at 2 or beyond adds nothing because
				// Lerp clamps its factor.
				movement += Vector3.Lerp(flee, Vector3.zero, distSqr / CharacterAvoidanceRadius);
			}

			Actor.CharacterMovement.InputDirection = movement;
		}

		protected virtual void OnDisable()
		{
			Stop();
		}
	}
}
