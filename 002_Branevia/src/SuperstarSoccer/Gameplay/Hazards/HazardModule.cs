/*
 * Contract for one set of hazard variations: the controller initializes it, activates it at random
 * or by id, and deactivates, pauses or resumes it.
 */
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Hazards
{
	public abstract class HazardModule : MonoBehaviour
	{
		public abstract int ActivateRandomModule ();

		public abstract void ForceActivateModule (int p_id);

		public abstract void DeactivateModule ();

		public virtual void PauseModule ()
		{
		}

		public virtual void ResumeModule ()
		{
		}

		public virtual void Initialize(HazardController p_controller)
		{

		}
	}
}
