/*
 * Forwards a pointer click on this UI object to ScreensManager.HandleActionEntry. It passes the
 * configured action, this component as the source, and its transition and announcer flags. The
 * handler is virtual, so subclasses can replace it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Branevia.SuperstarSoccer.UI.MainMenu.Screen;
using Branevia.SuperstarSoccer.Input;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component
{
    public class ActionButtonComponent : MonoBehaviour, IPointerClickHandler
    {
        public ActionEntry Action;
        public bool IgnoreTransition;
        public bool InterruptAnnouncer = true;


        public virtual void OnPointerClick(PointerEventData eventData)
        {
            ScreensManager.HandleActionEntry(Action, this, IgnoreTransition, InterruptAnnouncer);
        }
    }
}
