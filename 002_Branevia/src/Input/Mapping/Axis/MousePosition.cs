/*
 * Exposes the mouse screen position as a 2D axis, sampled on each Update; the Vector3's z is
 * dropped.
 */
using UnityEngine;

namespace Branevia.Input.Mapping.Axis
{
    public class MousePosition : IAxis2D
    {
        public MousePosition()
        {
        }

        public Vector2 Value { get; private set; }

        public void Update()
        {
            Value = UnityEngine.Input.mousePosition;
        }
    }
}
