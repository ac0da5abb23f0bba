/*
 * Offers two private methods: one switches off this object's Animator if it has one, and the other
 * deactivates its parent object if it has a parent.
 */
using Branevia.SuperstarSoccer.GameFlow.Facade;

using UnityEngine;

namespace Branevia.SuperstarSoccer.Utilities
{
    public class DeactivateAnimator : MonoBehaviour
    {
        private void DeactiveAnimator()
        {
            if (GetComponent<Animator>())
                GetComponent<Animator>().enabled = false;
        }
        private void DeactivateParent()
        {
            if(transform.parent)
                transform.parent.gameObject.SetActive(false);
        }

        
    }
}
