/*
 * Trigger volume that pushes whatever enters it away from its own center. It first resolves the
 * object to push: the collider's object, or an enclosing Rigidbody, or an enclosing
 * CharacterActor. It then announces the contact through OnPushStart and hands objects on affected
 * layers to ObjectPusher.
 */
using UnityEngine;
using strange.extensions.signal.impl;
using Branevia.SuperstarSoccer.Actor;

namespace Branevia.SuperstarSoccer.Gameplay.Movement
{
	public class PushTrigger : MonoBehaviour
	{
		public float Speed = 7;
		public float Distance = 3;
		public float DefaultCharacterSpeedToCanMove = 3.5f;
		
		/// <summary>
		/// -1 sets every bit, so by default every layer is affected.
		/// </summary>
		public LayerMask AffectedLayers = -1;
		
		public Signal<Vector3, Vector3> OnPushStart = new Signal<Vector3, Vector3>();
		
		private void OnTriggerEnter(Collider p_other)
		{
			var rootObject = p_other.gameObject;
			var otherRigidbody = p_other.GetComponentInParent<Rigidbody>();
			
			if (otherRigidbody != null)
			{
				rootObject = otherRigidbody.gameObject;
			}
			
			var actorComponent = p_other.GetComponentInParent<CharacterActor>();
			
			if (actorComponent != null) 
			{
				rootObject = actorComponent.gameObject;
				
				// Characters that are not local are skipped before the signal is sent, so only
				// local characters trigger effects or pushes.
				if (!actorComponent.IsLocal) return;
			}
			
			var direction = p_other.transform.position - transform.position;
			var colliderPoint = p_other.ClosestPointOnBounds(transform.position);
			
			// This is sent for every local hit, even when the layer check below then prevents the
			// push.
			OnPushStart.Dispatch(colliderPoint, direction.normalized);

			if (((1 << rootObject.layer) & AffectedLayers) != 0)
			{
				ObjectPusher.PushTargetAwayFromPoint(
					rootObject.transform, transform.position, Speed, Distance, DefaultCharacterSpeedToCanMove);
			}
		}
	}
}
