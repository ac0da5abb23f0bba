/*
 * Timed pooled hazard: while the match timer runs it counts up from enabling, keeps the stun
 * trigger off during the charge phase, turns it on once ChargeTime is reached and, after a further
 * ActiveTime, disables itself and returns to the object pool.
 */
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Utilities;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Mechanics.SpecialMoves
{
    public class ChargingSpecialMoveObject : MonoBehaviour
    {
        #region UI Members

        public GameObject StunTrigger;
        public float ChargeTime;
        public float ActiveTime;

        #endregion

        #region Private Fields

        private float m_timer;

        #endregion
        
        #region Public Properties

        /// <summary>
        /// Both values are clamped to 0..1; e.g. ChargeTime 2 and ActiveTime 1 at 2.5 s give charge
        /// 1 and active 0.5.
        /// </summary>
        public float ChargePercentage { get { return Mathf.Clamp01(m_timer / ChargeTime); } }
        public float ActivePercentage { get { return Mathf.Clamp01((m_timer - ChargeTime) / ActiveTime); } }
        
        public CharacterActor TargetActor { get; set; }
        public Vector3 SpawnPivot { get; set; }

        #endregion

        #region MonoBehaviour Callbacks

        void OnEnable()
        {
            // Resetting on enable lets a recycled instance start a fresh charge.
            m_timer = 0;
            StunTrigger.SetActive(false);
        }

        void Update()
        {
            if (MatchController.MatchTimerRunning)
            {
                m_timer += Time.deltaTime;

                if (m_timer >= ChargeTime && !StunTrigger.activeSelf)
                {
                    StunTrigger.SetActive(true);
                }
                
                if (m_timer >= ChargeTime + ActiveTime )
                {
                    StunTrigger.SetActive(false);
                    gameObject.SetActive(false);
                    ObjectPool.Recycle(gameObject);
                }
            }
        }

        #endregion
    }
}
