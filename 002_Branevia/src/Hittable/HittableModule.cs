/*
 * On Init, this module creates a HitEventSignal and adds a HittableBehaviour to the owner view's
 * GameObject, giving it the view and the signal so that hits reach this module's signal.
 */
using UnityEngine;
using Branevia.Actors.Presentation;
using Branevia.Engine.Events;
using Branevia.Hittable.Signals;
using Branevia.Module;
using Branevia.Module.Presentation;

namespace Branevia.Hittable
{
	public class HittableModule : BaseModule<IActorView>, IDestructable, IModule, IViewModule
	{
		private HitEventSignal m_signal;

		IActorView IViewModule.Owner { get { return this.Owner; } }

		public override void Init(IActorView p_owner)
		{
			base.Init(p_owner);

			m_signal = new HitEventSignal();
			var behaviour = p_owner as MonoBehaviour;

			// A view that is not a MonoBehaviour has no GameObject, so only a warning is logged
			// and no behaviour is added.
			if (behaviour == null)
			{
				Debug.LogWarning("Attached to a non-MonoBehaviour ActorView (" + p_owner + ") HittableModule won't work.");
				return;
			}

			var inGameHittable = behaviour.gameObject.AddComponent<HittableBehaviour>();
			inGameHittable.View = p_owner;
			inGameHittable.HitSignal = m_signal;
		}
	}
}
