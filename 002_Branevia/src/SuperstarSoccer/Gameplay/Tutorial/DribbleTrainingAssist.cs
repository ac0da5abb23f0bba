/*
 * Completes the dribble step as soon as any dribble begins. It listens to the dribble-begin signal
 * only while enabled and calls the inherited Success. Unlike the other steps, it does not check
 * which team dribbled.
 */
using UnityEngine;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Gameplay;
using Branevia.SuperstarSoccer.Signals;

namespace Branevia.SuperstarSoccer.Gameplay.Tutorial
{
    public class DribbleTrainingAssist : BaseTrainingAssist 
    {
        public float TackleTimeScale = 0.3f;
        public float TackleTimeScaleChangeDuration = 0.2f;
        
        void OnEnable()
        {
            Signals.Gameplay.OnDribbleBegin.AddListener(HandleDribble);
        }
        
        void OnDisable()
        {
            Signals.Gameplay.OnDribbleBegin.RemoveListener(HandleDribble);
        }

        /// <summary>
        /// The dribbler and direction are ignored, so a dribble by either side counts.
        /// </summary>
        void HandleDribble(CharacterActor pDribbler, Vector3 pDirection)
        {
            Success();
        }
    }
}
