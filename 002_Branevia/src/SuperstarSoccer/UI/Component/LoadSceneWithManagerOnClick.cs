using UnityEngine;
using UnityEngine.EventSystems;

using Branevia.SuperstarSoccer.GameFlow;

namespace Branevia.SuperstarSoccer.UI.Component
{
    /// <summary>
    /// Dummy input that loads a particular scene with the LoadingManager when its button takes any pointer click.
    /// </summary>
    public class LoadSceneWithManagerOnClick : MonoBehaviour, IPointerClickHandler
	{
		public string SceneToLoad = string.Empty;

        /// <summary>
        /// Passes onto LoadingManager when any pointer click is recorded.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
			// Every click loads in MainMenu mode, whatever the pointer button.
			LoadingManager.Load(LoadingManager.LoadingMode.MainMenu, SceneToLoad);
        }
	}
}
