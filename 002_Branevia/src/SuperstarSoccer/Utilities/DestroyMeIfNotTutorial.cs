/*
 * Destroys its own GameObject at Start unless the game flow reports training mode.
 */
using Branevia.SuperstarSoccer.GameFlow.Facade;

using UnityEngine;

namespace Branevia.SuperstarSoccer.Utilities
{
    public class DestroyMeIfNotTutorial : MonoBehaviour
    {
       private void Start()
        {
            if(!GameFlowFacade.IsTrainingMode)
                Destroy(gameObject);
        }
    }
}
