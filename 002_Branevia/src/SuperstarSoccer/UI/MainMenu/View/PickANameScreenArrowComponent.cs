/*
 * An arrow that scrolls a name picker while it is held. Pointer-down steps one name right away.
 * While the pointer stays down, Update waits RepeatDelay seconds, then repeats the step at a
 * period that shrinks from RepeatStartPeriod to RepeatEndPeriod over RepeatPeriodPeriod seconds.
 * Pointer-up stops the repeat and resets both timers.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Branevia.SuperstarSoccer.UI.MainMenu.View
{
    public class PickANameScreenArrowComponent : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        #region Type
        public enum DirectionTypes
        {
            Up,
            Down
        }
        #endregion

        #region Inspector

        public PickANameScreenNameComponent TargetNameComponent;

        public DirectionTypes Direction;

        /// <summary>
        /// Seconds the pointer must be held after the first step before repeating begins.
        /// </summary>
        public float RepeatDelay = 0.5f;

        public float RepeatStartPeriod = 0.3f;

        public float RepeatEndPeriod = 0.03f;

        /// <summary>
        /// Seconds after RepeatDelay over which the period goes from start to end. After that, Lerp
        /// clamps it at RepeatEndPeriod.
        /// </summary>
        public float RepeatPeriodPeriod = 3f;
        #endregion

        #region Private
        private bool m_isScrolling;

        private float m_timeScrolling;

        /// <summary>
        /// Countdown to the next repeat. It is reset to 0 on release, so the first repeat fires on
        /// the first frame after the delay.
        /// </summary>
        private float m_timeToDoAction;

        private void DoAction()
        {
            // Up moves to the previous name and Down moves to the next one.
            if (Direction == DirectionTypes.Up)
            {
                TargetNameComponent.PreviousName();
            }
            else
            {
                TargetNameComponent.NextName();
            }
        }
        #endregion

        #region IPointerDownHandler
        public void OnPointerDown(PointerEventData eventData)
        {
            m_isScrolling = true;
            DoAction();
        }
        #endregion

        #region IPointerUpHandler
        public void OnPointerUp(PointerEventData eventData)
        {
            m_isScrolling = false;
            m_timeScrolling = 0f;
            m_timeToDoAction = 0f;
        }
        #endregion

        #region MonoBehaviour
        private void Update()
        {
            if (m_isScrolling)
            {
                m_timeScrolling += Time.deltaTime;
                if (m_timeScrolling > this.RepeatDelay)
                {
                    // Only frame time after the delay counts down the next repeat.
                    m_timeToDoAction -= Time.deltaTime;
                    if (m_timeToDoAction < 0f)
                    {
                        DoAction();
                        // With the defaults, holding for 2 s gives t = (2 - 0.5) / 3 = 0.5, so the
                        // period is Lerp(0.3, 0.03, 0.5) = 0.165 s.
                        float t_newPeriod = Mathf.Lerp(RepeatStartPeriod, RepeatEndPeriod, (m_timeScrolling - this.RepeatDelay) / this.RepeatPeriodPeriod);
                        m_timeToDoAction = t_newPeriod;
                    }
                }
            }
        }

        #endregion
    }
}
