/*
 * Moves a single static UI selection between linked elements in response to direction signals, and
 * clicks the selected element on Confirm. Every enabled instance listens, but only CurrentTarget
 * reacts, only for the current UI player and only while no generic popup is visible. Selection is
 * shown through an Animator bool. A neighbour can be linked directly or resolved from the spawned
 * screen's cards by index.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Branevia.SuperstarSoccer.UI.Common.Controller;
using Branevia.SuperstarSoccer.Input;

namespace Branevia.SuperstarSoccer.UI.Component
{
    public class NavigationElementComponent : MonoBehaviour
    {
        [Serializable]
        public class NavigationTargetEntry
        {
            public NavigationElementComponent Target;
            /// <summary>
            /// -1 disables the card lookup; a non-negative index is used only while Target is
            /// unset.
            /// </summary>
            public int CardTargetIndex = -1;

            public NavigationElementComponent GetTarget()
            {
                // A found card's component is stored in Target, so later calls reuse it. A missing
                // spawned screen or an index out of range leaves the result null.
                if(Target == null && CardTargetIndex >= 0)
                    if(Branevia.SuperstarSoccer.UI.MainMenu.Screen.ScreensManager.SpawnedScreen != null && CardTargetIndex < Branevia.SuperstarSoccer.UI.MainMenu.Screen.ScreensManager.SpawnedScreen.InstantiatedCards.Count)
                        Target = Branevia.SuperstarSoccer.UI.MainMenu.Screen.ScreensManager.SpawnedScreen.InstantiatedCards[CardTargetIndex].GetComponent<NavigationElementComponent>();
                
                return Target;
            }
        }

        public NavigationTargetEntry OnLeft;
        public NavigationTargetEntry OnRight;
        public NavigationTargetEntry OnUp;
        public NavigationTargetEntry OnDown;

        public string SelectedParameterName = "Selected";
		public bool TryToForwardWhenDisabled = true;

        /// <summary>
        /// Shared by all instances, so after one element moves the selection, the newly selected
        /// element ignores the same direction signal in that frame.
        /// </summary>
        private static int m_lastFrameProcessed = -1;

        public static NavigationElementComponent CurrentTarget
        {
            get;
            private set;
        }

        /// <summary>
        /// Clears the bool on the old target before setting it on the new one. Passing null just
        /// deselects, and a target without an Animator only changes the reference.
        /// </summary>
        public static void SetCurrentTarget(NavigationElementComponent p_newTarget)
        {
            if(CurrentTarget != null && CurrentTarget.GetComponent<Animator>() != null)
            {
                CurrentTarget.GetComponent<Animator>().SetBool(CurrentTarget.SelectedParameterName, false);
            }

            CurrentTarget = p_newTarget;
            if (CurrentTarget != null && CurrentTarget.GetComponent<Animator>() != null)
            {
                CurrentTarget.GetComponent<Animator>().SetBool(CurrentTarget.SelectedParameterName, true);
            }
        }
        
        private void OnEnable()
        {
            Signals.Input.OnUIAction.AddListener(HandleUIAction);
            Signals.Input.OnUIDirection.AddListener(HandleUIDirection);
        }
        
        private void OnDisable()
        {
            Signals.Input.OnUIAction.RemoveListener(HandleUIAction);
            Signals.Input.OnUIDirection.RemoveListener(HandleUIDirection);
        }

        private void HandleUIAction(int p_playerID, Signals.Input.UIAction p_action)
        {
            if (p_playerID == UIInputManager.CurrentPlayer && CurrentTarget == this && p_action == Signals.Input.UIAction.Confirm && !GenericPopupController.IsVisible)
            {
                var click = new PointerEventData(EventSystem.current);
                // Pointer down is sent before the click so that handlers reacting to either behave
                // as they would for a real press.
                ExecuteEvents.Execute(gameObject, click, ExecuteEvents.pointerDownHandler);
                ExecuteEvents.Execute(gameObject, click, ExecuteEvents.pointerClickHandler);
            }
        }

        private void Navigate(Signals.Input.UIDirection p_direction)
        {
            NavigationElementComponent target = null;
            switch (p_direction)
            {
                case Signals.Input.UIDirection.Up:
                    target = OnUp.GetTarget();
                    break;
                case Signals.Input.UIDirection.Down:
                    target = OnDown.GetTarget();
                    break;
                case Signals.Input.UIDirection.Left:
                    target = OnLeft.GetTarget();
                    break;
                case Signals.Input.UIDirection.Right:
                    target = OnRight.GetTarget();
                    break;
            }
            
            if (target != null)
            {
                // A disabled or inactive neighbour, if forwarding is allowed, passes the same
                // direction on to its own neighbour, skipping over itself.
                if (target.enabled && target.gameObject.activeInHierarchy)
                {
                    SetCurrentTarget(target);
                }
                else if(TryToForwardWhenDisabled)
                {
                    target.Navigate(p_direction);
                }
            }
        }
        
        private void HandleUIDirection(int p_playerID, Signals.Input.UIDirection p_direction)
        {
            if (p_playerID == UIInputManager.CurrentPlayer && CurrentTarget == this && !GenericPopupController.IsVisible)
            {
                //HACK: Avoid multiple avanced actions.
                if (Time.frameCount == m_lastFrameProcessed)
                    return;
                
                m_lastFrameProcessed = Time.frameCount;
                
                Navigate(p_direction);
            }
        }
    }
}
