/*
 * Component that receives hits as an IHittable and forwards each AttackData through HitSignal,
 * which must be set before OnHit is called.
 */
using UnityEngine;
using Branevia.Actors.Presentation;
using Branevia.Hittable.Signals;

namespace Branevia.Hittable
{
	public class HittableBehaviour : MonoBehaviour, IHittable
	{
		public HitEventSignal HitSignal { get; set; }

		private IActorView m_view;
		public IActorView View { get { return m_view; } set { m_view = value; } }

		public void OnHit(AttackData p_attackData)
		{
			HitSignal.Dispatch(p_attackData);
		}
	}
}
