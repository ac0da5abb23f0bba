/*
 * Base class for screen controllers that work with a ScreenDefinition on the same object. Enabling
 * subscribes to its spawn and despawn events. A spawn then subscribes to custom actions and marks
 * the view spawned, and a despawn undoes both. Overrides of the virtual hooks must call base, or
 * the listener pairs stop matching.
 */
using Branevia.SuperstarSoccer.UI.MainMenu.Model;
using Branevia.SuperstarSoccer.UI.MainMenu.Screen;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.Common.Controller
{
	public class BaseScreenController : MonoBehaviour {

		protected ScreenDefinition m_view;
		protected bool m_isViewSpawned { get; private set; }

		/// <summary>
		/// The view is looked up again on each enable, so a ScreenDefinition added later is picked
		/// up.
		/// </summary>
		protected virtual void OnEnable() {
			m_view = GetComponent<ScreenDefinition>();
			if(m_view!=null){
				m_view.OnSpawn.AddListener(OnScreenSpawned);
				m_view.OnDespawn.AddListener(OnScreenDespawned);
			}
		}

		protected virtual void OnDisable() {
			if(m_view!=null){
				m_view.OnSpawn.RemoveListener(OnScreenSpawned);
				m_view.OnDespawn.RemoveListener(OnScreenDespawned);
			}
		}

		protected virtual void OnScreenSpawned(BaseScreenData p_data){
			m_view.OnCustomAction.AddListener(OnCustomAction);
			m_isViewSpawned = true;
		}

		protected virtual void OnScreenDespawned(){
			m_view.OnCustomAction.RemoveListener(OnCustomAction);
			m_isViewSpawned = false;
		}

		/// <summary>
		/// Does nothing by default; it is only reached while the view is spawned.
		/// </summary>
		protected virtual void OnCustomAction(ECustomAction p_action, UnityEngine.Component p_sender){}
	}
}
