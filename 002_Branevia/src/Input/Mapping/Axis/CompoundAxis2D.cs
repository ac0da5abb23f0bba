/*
 * Combines two 1D axes into one 2D axis. Each Update refreshes both axes, then uses the first as x
 * and the second as y.
 */
using UnityEngine;

namespace Branevia.Input.Mapping.Axis
{
    public class CompoundAxis2D : IAxis2D
    {
        public IAxis1D[] m_axes;

        public CompoundAxis2D(IAxis1D p_axis1, IAxis1D p_axis2)
        {
            m_axes = new IAxis1D[] { p_axis1, p_axis2 };
        }

        public Vector2 Value { get; private set; }

        public void Update()
        {
            // With fewer than two axes, Value keeps whatever it held before.
            if (m_axes != null && m_axes.Length >= 2)
            {
                m_axes[0].Update();
                m_axes[1].Update();

                Value = new Vector2(m_axes[0].Value, m_axes[1].Value);
            }
        }
    }
}
