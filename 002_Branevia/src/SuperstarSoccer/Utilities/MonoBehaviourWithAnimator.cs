using UnityEngine;

namespace Branevia.SuperstarSoccer.Utilities
{
	/// <summary>
	/// Base for components driven by the Animator on their own GameObject, fetched once in Awake.
	/// Subclasses that override Awake call base.Awake() first.
	/// </summary>
	public class MonoBehaviourWithAnimator : MonoBehaviour
	{
		protected Animator _animator;

		protected virtual void Awake()
		{
			_animator = GetComponent<Animator>();
		}
	}
}
