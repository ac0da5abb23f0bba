/*
 * Moves a number toward a target at Speed units per second and writes each step to whichever Text,
 * filled Image or Slider sits on the same GameObject. SetValue records the start, the target, the
 * direction and the callbacks, and Update advances the value frame by frame. On the step that
 * would overshoot, Update snaps to the target and calls the finish callback, then the update
 * callback, then Reset. The Testing fields start a roll from the inspector.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.Ingame.Component
{
    public class RollingValueComponent : MonoBehaviour
    {
        public float            Speed        = 10.0f;
        public bool             RoundValue;

        [Header( "Testing" )]
        public bool             TestNow      = false;
        public float            TestValue    = 300.0f;
        public float            TestFrom     = 100.0f;
        public bool             TestFromCurrent;

        private Image           m_filledSprite;
        private Slider          m_slider;
        private Text            m_text;

        private float           m_currentValue;
        private float           m_targetValue;
        /// <summary>
        /// The sign of the distance at the time SetValue is called. Update only moves while the
        /// live sign still equals it, and the 0 set by Reset or at start-up stops all movement.
        /// </summary>
        private float           m_targetDirection;

        private Action<float>   m_onUpdateCallback;
        private Action          m_onFinishCallback;

        private bool            m_initialized;

        public Boolean IsRolling
        {
            // Stays false after Reset even if the values differ, because the direction is then 0.
            get { return Mathf.Abs( m_targetValue - m_currentValue ) > 0.0001f && m_targetDirection != 0.0f; }
        }    

        void Initialize()
        {
            if( m_initialized )
                return;
            
            m_text = GetComponent<Text>();
            m_slider = GetComponent<Slider>();
            m_filledSprite = GetComponent<Image>();

            // A non-filled Image is ignored, so fillAmount is only read and written on filled
            // images.
            if( m_filledSprite != null && m_filledSprite.type != Image.Type.Filled )
            {
                m_filledSprite = null;
            }

            m_initialized = true;
        }

        public void SetValueInstant( float p_value )
        {
            // Leaves m_currentValue and m_targetValue alone, so a roll in progress overwrites this
            // value on its next Update.
            ApplyValue( p_value );
        }

        public void SetValue( float p_value, Action<float> p_onUpdateCallback = null, Action p_onFinishCallback = null )
        {
            Initialize();

            // When several components are present, the later checks overwrite this, so the Slider
            // wins over the Image and the Image wins over the Text. A Text that does not parse
            // gives 0, because TryParse sets its out value to 0 when it fails.
            float l_currentValue = 0.0f;

            if( m_text != null )
            {
                Single.TryParse( m_text.text, out l_currentValue );
            }

            if( m_filledSprite != null )
            {
                l_currentValue = m_filledSprite.fillAmount;
            }

            if( m_slider != null )
            {
                l_currentValue = m_slider.value;
            }

            SetValue( p_value, l_currentValue, p_onUpdateCallback, p_onFinishCallback );
        }

        public void SetValue( float p_value, float p_startValue, Action<float> p_onUpdateCallback = null, Action p_onFinishCallback = null )
        {
            m_currentValue = p_startValue;
            m_targetValue = p_value;
            // Mathf.Sign returns 1 for zero, so a target equal to the start still gets direction
            // 1. The next Update then oversteps, snaps back and fires both callbacks.
            m_targetDirection = Mathf.Sign(m_targetValue - m_currentValue);
            m_onUpdateCallback = p_onUpdateCallback;
            m_onFinishCallback = p_onFinishCallback;
        }

        public void Reset()
        {
            m_targetValue = m_currentValue;
            m_targetDirection = 0.0f;

            m_onUpdateCallback = null;
            m_onFinishCallback = null;
        }

        private float ApplyValue( float p_value )
        {
            Initialize();

            if( RoundValue )
            {
                p_value = Mathf.Round( p_value );
            }

            if( m_text != null )
            {
                // With RoundValue set, the text is cast to int so it shows no decimal part.
                m_text.text = ( RoundValue ? ( int ) p_value : p_value ).ToString();
            }

            if( m_filledSprite != null )
            {
                m_filledSprite.fillAmount = p_value;
            }

            if( m_slider != null )
            {
                m_slider.value = p_value;
            }

            // Returns the rounded value, so the update callback gets what is displayed.
            return p_value;
        }

        void Update()
        {
            if( TestNow )
            {
                TestNow = false;
                if( TestFromCurrent )
                {
                    SetValue( TestValue );
                }
                else
                {
                    SetValue( TestValue, TestFrom );
                }
            }

            float l_direction = Mathf.Sign( m_targetValue - m_currentValue );
            if( l_direction != 0.0f && l_direction == m_targetDirection )
            {
                // Example: current 100, target 300, Speed 10, deltaTime 0.02 gives 100.2. Near the
                // end, 299.9 gives 300.1, the sign becomes -1, and the value snaps to 300.
                float l_targetNewValue = m_currentValue + l_direction * Speed * Time.deltaTime;
                float l_targetNewDirection = Mathf.Sign(m_targetValue - l_targetNewValue);
                if( l_targetNewDirection != l_direction )
                {
                    if( m_onFinishCallback != null )
                    {
                        // Runs before the final value is applied and before the last update
                        // callback.
                        m_onFinishCallback();
                    }

                    l_targetNewValue = m_targetValue;
                }
                
                m_currentValue = l_targetNewValue;
                float l_rolledValue = ApplyValue( m_currentValue );

                if( m_onUpdateCallback != null )
                {
                    m_onUpdateCallback( l_rolledValue );
                }

                if( l_targetNewDirection != l_direction )
                {
                    // Runs after both callbacks, so a SetValue made from inside either callback is
                    // cleared here.
                    Reset();
                }
            }
        }
    }
}
