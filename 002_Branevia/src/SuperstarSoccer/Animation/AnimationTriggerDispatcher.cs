using Branevia.SuperstarSoccer.Environment;
using static Branevia.SuperstarSoccer.Signals.Environment;
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Animation
{
    /// <summary>
    /// Sends one named trigger to a configurable list of animators at once.
    /// </summary>
    public class AnimationTriggerDispatcher : MonoBehaviour
    {
        /// <summary>
        /// List of animators directly targeted for various functions of the game.
        /// Would be used typically for manual triggers and busy checks.
        /// </summary>
        public List<Animator> TargetAnimators = new List<Animator>();

        #region UTILITARIES

        private void Start()
        {
            foreach (var anim in TargetAnimators)
            {
                // Animator warnings are muted, as not every listed animator need define every
                // trigger sent.
                anim.logWarnings = false;
            }
        }

        public void SendTrigger(string p_trigger)
        {
            foreach (var anim in TargetAnimators)
            {
                // Every listed animator gets the trigger; the list must hold no null entries.
                anim.SetTrigger(p_trigger);
            }
        }

        #endregion
    }
}
