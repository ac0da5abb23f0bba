/*
 * Clears the Animator's Shown bool whenever the state this behaviour is attached to is entered, so
 * Shown stays true only until that state is reached.
 */
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.Ingame.Component
{
    public class PowerUpNotificationParameterReset : StateMachineBehaviour
    {
        override public void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);
            animator.SetBool( "Shown", false );
        }
    }
}
