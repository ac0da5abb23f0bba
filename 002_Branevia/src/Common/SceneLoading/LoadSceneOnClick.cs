/*
 * Loads the scene named in SceneToLoad through SceneManager whenever the event system reports a
 * pointer click on this object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Branevia.Common.SceneLoading
{
    public class LoadSceneOnClick : MonoBehaviour, IPointerClickHandler
    {
		public string SceneToLoad = string.Empty;

		#region IPointerClickHandler implementation

		public void OnPointerClick(PointerEventData eventData)
		{
			SceneManager.LoadScene (SceneToLoad);
		}

		#endregion
    }
}
