/*
 * Drives an Animator from the fiery ball level published through GameDataRepository. Each change
 * to that integer is mapped to one of four animation levels by comparing it against the threshold
 * fields, and a rise also fires the charge trigger. The listener is only registered while the
 * component is enabled, and the Animator is fetched in Awake, so it must be on the same
 * GameObject.
 */
using Branevia.SuperstarSoccer.Data;
using UnityEngine;

public class FieryBallView : MonoBehaviour
{
    [Space]
    public int BallLv0FieryLv;
    public int BallLv1FieryLv;
    public int BallLv2FieryLv;
    public int BallLv3FieryLv;
    
    public string BallLevelName = "BallLevel";
    public string BallChargeTrigger = "BallCharge";

    private Animator m_animator;
    /// <summary>
    /// Last level seen, starting at 0. The first update with a positive value therefore counts as a
    /// rise and fires the trigger, while a first value of 0 is ignored entirely.
    /// </summary>
    private int m_previousValue;

    private void Awake()
    {
        m_animator = GetComponent<Animator>();
    }

    private void OnEnable()
    {
        GameDataRepository.OnIntUpdated.AddListener(OnIntUpdated);
    }

    private void OnDisable()
    {
        GameDataRepository.OnIntUpdated.RemoveListener(OnIntUpdated);
    }

    private void OnIntUpdated(GameDataType p_type, int p_value)
    {
        if (p_type != GameDataType.FieryBallLevel)
            return;

        if (m_previousValue != p_value)
        {
            // Thresholds are checked lowest first and are expected in ascending order. For
            // example, with thresholds 2, 4 and 6, a value of 5 fails the first two checks and
            // lands on animation level 2.
            if (p_value < BallLv1FieryLv)
            {
                m_animator.SetInteger(BallLevelName, 0);
            }
            else if (p_value < BallLv2FieryLv)
            {
                m_animator.SetInteger(BallLevelName, 1);
            }
            else if (p_value < BallLv3FieryLv)
            {
                m_animator.SetInteger(BallLevelName, 2);
            }
            else
            {
                m_animator.SetInteger(BallLevelName, 3);
            }

            // Only increases fire the charge trigger; a drop just updates the level integer.
            if (m_previousValue < p_value)
            {
                m_animator.SetTrigger(BallChargeTrigger);
            }

            m_previousValue = p_value;
        }
    }
}
