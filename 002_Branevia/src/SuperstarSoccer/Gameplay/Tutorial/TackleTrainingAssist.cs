/*
 * Completes the tackle step when a tackle succeeds and the tackler is on the left side. Only the
 * success signal is watched, so failed tackle attempts never count, and the victim is not checked.
 */
using UnityEngine;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Gameplay;
using Branevia.SuperstarSoccer.Signals;

namespace Branevia.SuperstarSoccer.Gameplay.Tutorial
{
    public class TackleTrainingAssist : BaseTrainingAssist 
    {
        void OnEnable()
        {
            Signals.Gameplay.OnTackleSuccess.AddListener(HandleTackle);
        }
        void OnDisable()
        {
            Signals.Gameplay.OnTackleSuccess.RemoveListener(HandleTackle);
        }

        void HandleTackle(CharacterActor pTackler, CharacterActor pVictim)
        {
            if(pTackler.Team == FieldSide.Left)
            {
                Success();
            }
        }
    }
}
