/*
 * Ties a scene object's active state to the mechanic: Awake hides it, CustomExecute shows it and
 * CustomFinish hides it again, so the object is active only between an execute and its finish.
 */
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Mechanics.Basic
{
    public class TriggerBasedMechanic : BaseMechanic
    {
        #region UI Members

        public GameObject EffectTrigger;

        #endregion

        #region MonoBehaviour Callbacks

        void Awake()
        {
            EffectTrigger.SetActive(false);
        }
        
        #endregion
        
        #region BaseMechanic overrides

        protected override void CustomExecute()
        {    
            EffectTrigger.SetActive(true);
        }

        protected override void CustomFinish()
        {
            EffectTrigger.SetActive(false);
        }

        #endregion
    }
}
