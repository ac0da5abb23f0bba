/*
 * Turns a pointer click on this object into a dispatch of its per-instance OnClick signal.
 */
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component
{
    public class MinionPickPositionClickComponent : MonoBehaviour, IPointerClickHandler
    {
        public Signal OnClick = new Signal();

        public void OnPointerClick(PointerEventData eventData)
        {
            OnClick.Dispatch();
        }
    }
}
