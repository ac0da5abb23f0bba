/*
 * Keeps a single persistent instance that sets the animator's "Play" trigger and stores a
 * callback. TriggerLogoTransition then runs that stored callback.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.Common.Controller
{
	public class FlyingBallController : MonoBehaviour {
		
		private static FlyingBallController m_instance = null;
		private static Animator m_animator;
		private static System.Action m_callback;

		void Awake()
		{
			// A second copy destroys its own object, so the first one survives scene loads.
			if(m_instance == null) 
			{
				m_instance = this;
				DontDestroyOnLoad(this);
			} 
			else 
			{
				DestroyImmediate(gameObject);
				return;
			}

			m_animator = GetComponent<Animator>();
		}
		
		public static void PlayTransition(System.Action p_callback){
			// With no instance, the callback is dropped and never runs.
			if(m_instance==null) return;
			m_callback = p_callback;
			m_animator.SetTrigger("Play");
		}

		void TriggerLogoTransition(){
			if(m_callback!=null) m_callback.Invoke();
		}
	}
}
