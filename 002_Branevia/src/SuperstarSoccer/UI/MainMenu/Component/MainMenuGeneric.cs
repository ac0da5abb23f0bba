/*
 * The base for menu widgets that belong to a ScreenDefinition. Show and Hide use Animator triggers
 * when an Animator is present and toggle the GameObject otherwise, then call the OnShow and OnHide
 * hooks for subclasses.
 */
using Branevia.SuperstarSoccer.UI.MainMenu.Screen;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component
{
    public class MainMenuGeneric : MonoBehaviour
    {
        private Animator m_animatorCache;

        protected Animator _animator
        {
            // Looked up once and cached. Without an Animator, Show and Hide fall back to
            // SetActive.
            get { return m_animatorCache ?? (m_animatorCache = GetComponent<Animator>()); }
        }

        protected virtual string _showTriggerName
        {
            get { return "Show"; }
        }

        protected virtual string _hideTriggerName
        {
            get { return "Out"; }
        }

        protected ScreenDefinition _owner;
        protected ActionEntry _action;

        /// <summary>
        /// The owner stored here is what subclasses dispatch through, for example
        /// GameplayPauseButton's pause action. Terminate clears it.
        /// </summary>
        public virtual void Initialize(ScreenDefinition p_owner, ActionEntry p_action)
        {
            _owner = p_owner;
            _action = p_action;
        }

        public virtual void Terminate()
        {
            _owner = null;
            _action = null;
        }
        
        protected virtual void OnShow() { }
        protected virtual void OnHide() { }

        public void SetAction(ActionEntry p_actionEntry)
        {
            _action = p_actionEntry;
        }

        public void Show()
        {
            if (_animator == null)
                gameObject.SetActive(true);
            else
            {
                _animator.SetTrigger(_showTriggerName);
                // Show fires the show trigger and also clears a bool named like the hide trigger,
                // and Hide does the mirror image.
                _animator.SetBool(_hideTriggerName, false);
            }

            // The hook runs on both paths, with or without an Animator.
            OnShow();
        }
        
        public void Hide()
        {
            if (_animator == null)
                gameObject.SetActive(false);
            else
            {
                _animator.SetBool(_showTriggerName, false);
                _animator.SetTrigger(_hideTriggerName);
            }

            OnHide();
        }
    }
}
