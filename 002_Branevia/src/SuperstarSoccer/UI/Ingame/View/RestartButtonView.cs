using Branevia.SuperstarSoccer.GameFlow.Facade;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.Ingame.View
{
    /// <summary>
    /// Hides itself as soon as it is enabled, except in exhibition matches.
    /// </summary>
    public class RestartButtonView : MonoBehaviour
    {
        private void OnEnable()
        {
            //the restart button only works with exhibition matches
            gameObject.SetActive(GameFlowFacade.IsExhibitionMatch);
        }
    }
}
