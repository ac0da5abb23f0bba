/*
 * Mirrors one GameDataRepository value into an Animator parameter and, on each change, raises a
 * show bool for TimeToHide seconds. OnEnable subscribes to the int and float signals and pushes
 * the current value at once. Update counts the show timer down and clears the bool when it runs
 * out, and OnDisable unsubscribes.
 */
using UnityEngine;

namespace Branevia.SuperstarSoccer.Data
{
    [RequireComponent(typeof(Animator))]
    class GameDataAnimatorParameter : MonoBehaviour
    {
        public GameDataType DataType;        
        public string ParameterName = string.Empty;

        [Header("'Trigger when changed' settings")]
        public bool ActivateBoolWhenChanged;
        public float TimeToHide= 0.5f;
        public string ShowParameterName = string.Empty;

        private Animator m_animator;
        /// <summary>
        /// Zero means no parameter name was set, and the matching Animator calls are then skipped.
        /// </summary>
        private int m_parameterHash;

        private int m_showParameterHash;
        private float m_remainingTime;

        /// <summary>
        /// Showing is derived from the remaining time: setting it true restarts the countdown at
        /// TimeToHide, and setting it false zeroes it.
        /// </summary>
        private bool m_isShowing
        {
            get
            {
                return m_remainingTime > 0;
            }
            set
            {
                if (value)
                {
                    m_remainingTime = TimeToHide;
                }
                else
                {
                    m_remainingTime = 0;
                }
            }
        }

        void Awake()
        {
            m_animator = GetComponent<Animator>();

            if (!string.IsNullOrEmpty(ParameterName))
            {
                m_parameterHash = Animator.StringToHash(ParameterName);
            }
            if (!string.IsNullOrEmpty(ShowParameterName))
            {
                m_showParameterHash = Animator.StringToHash(ShowParameterName);
            }
        }

        void OnEnable()
        {
            GameDataRepository.OnIntUpdated.AddListener(HandleIntUpdated);
            GameDataRepository.OnFloatUpdated.AddListener(HandleFloatUpdated);

            int currentInt = GameDataRepository.GetInt(DataType);
            float currentFloat = GameDataRepository.GetFloat(DataType);

            // Only one value is pushed: the int if it is non-zero, otherwise the float, which may
            // itself be zero.
            if(currentInt != 0)
            {
                HandleIntUpdated(DataType, currentInt);
            }
            else
            {
                HandleFloatUpdated(DataType, currentFloat);
            }
        }

        void OnDisable()
        {
            GameDataRepository.OnIntUpdated.RemoveListener(HandleIntUpdated);
            GameDataRepository.OnFloatUpdated.RemoveListener(HandleFloatUpdated);
        }

        void Update()
        {
            if (m_isShowing)
            {
                m_remainingTime -= Time.deltaTime;

                // Re-checked after subtracting, so this fires on the frame the timer crosses zero;
                // with TimeToHide 0.5 the bool goes false about 0.5 s after it was raised.
                if (!m_isShowing)
                {
                    if (m_showParameterHash != 0)
                    {
                        m_animator.SetBool(m_showParameterHash, false);                        
                    }
                }
            }
        }

        void RefreshTriggers()
        {
            // While already showing, further changes do not restart the timer, so the bool stays
            // up for TimeToHide measured from the first change only.
            if (!m_isShowing)
            {                
                m_isShowing = true;
                if (m_showParameterHash != 0)
                {
                    m_animator.SetBool(m_showParameterHash, true);                                            
                }
            }
        }

        void HandleIntUpdated(GameDataType p_key, int p_value)
        {
            if (p_key == DataType)
            {
                if (m_parameterHash != 0)
                {
                    m_animator.SetInteger(m_parameterHash, p_value);
                }

                // Int updates raise the show bool even with no ParameterName, whereas float
                // updates need a parameter hash before they do anything.
                RefreshTriggers();
            }
        }

        void HandleFloatUpdated(GameDataType p_key, float p_value)
        {
            if (p_key == DataType && m_parameterHash != 0)
            {
                m_animator.SetFloat(m_parameterHash, p_value);

                RefreshTriggers();
            }
        }

    }
}
