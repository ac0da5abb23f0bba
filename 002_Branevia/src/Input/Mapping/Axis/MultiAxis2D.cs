/*
 * Merges several 2D axes into one. Each Update refreshes every child and keeps, per component, the
 * value with the largest magnitude, so the strongest input wins.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Branevia.Input.Mapping.Axis
{
    public class MultiAxis2D : IAxis2D
    {
        public List<IAxis2D> m_axes = new List<IAxis2D>();

        public MultiAxis2D(params IAxis2D[] p_axes)
        {
            foreach(IAxis2D axis in p_axes)
            {
                m_axes.Add(axis);
            }
        }

        public Vector2 Value { get; private set; }

        public void Update()
        {
            Vector2 maxValue = Vector2.zero;
            for(int i = 0; i < m_axes.Count; i++)
            {
                m_axes[i].Update();
                Vector2 val = m_axes[i].Value;

                // The strict > keeps the earlier axis on ties. For example, (0.5,-1) and
                // (-0.8,0.2) give (-0.8,-1), and an empty list gives zero.
                if(Mathf.Abs(val.x) > Mathf.Abs(maxValue.x))
                {
                    maxValue.x = val.x;
                }
                if (Mathf.Abs(val.y) > Mathf.Abs(maxValue.y))
                {
                    maxValue.y = val.y;
                }
            }

            Value = maxValue;
        }
    }
}
