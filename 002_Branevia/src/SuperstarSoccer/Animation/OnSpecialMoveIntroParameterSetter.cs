/*
 * Copies the static SpecialMoveIntro.IsRunning flag into a bool parameter on this GameObject's
 * Animator every frame, by polling instead of reacting to a signal.
 */
namespace Branevia.SuperstarSoccer.Animation
{
    using Gameplay.Mechanics.SpecialMoves;

    using UnityEngine;

    public class OnSpecialMoveIntroParameterSetter : MonoBehaviour
    {
        #region Private Members

        public string SpecialMoveIntroParameterName = "inSpecialMoveIntro";    
        private Animator _animator;

        #endregion /Private Members

        #region Monobehaviour

        private void Start()
        {
            // Cached once in Start, which Unity runs before the first Update.
            _animator = GetComponent<Animator>();
        }

        private void Update()
        {
            _animator.SetBool(SpecialMoveIntroParameterName, SpecialMoveIntro.IsRunning);
        }

        #endregion /Monobehaviour
    }
}
