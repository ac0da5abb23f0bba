/*
 * Base for one tutorial step. StartAssist shows the step and announces its object name, index and
 * total; CloseAssist announces the outcome and hides it. Subclasses call Success to finish with a
 * positive result.
 */
using UnityEngine;
using Branevia.SuperstarSoccer.Signals;

namespace Branevia.SuperstarSoccer.Gameplay.Tutorial
{
    public class BaseTrainingAssist : MonoBehaviour
    {
        public void StartAssist(int pIndex, int pTotal)
        {
            gameObject.SetActive(true);

            Signals.Gameplay.OnTutorialStepStart.Dispatch(name, pIndex, pTotal);
        }

        public void CloseAssist(bool pSuccess)
        {
            // The completion signal is sent while the object is still active, before it hides.
            Signals.Gameplay.OnTutorialStepComplete.Dispatch(name, pSuccess);
            
            gameObject.SetActive(false);
        }

        protected void Success()
        {
            CloseAssist(true);
        }
    }
}
