/*
 * Exposes this frame's vertical scroll delta as a 1D axis, refreshed on each Update.
 */
using UnityEngine;

namespace Branevia.Input.Mapping.Axis
{
    public class MouseWheel : IAxis1D
    {
        public MouseWheel()
        {
        }

        public float Value { get; private set; }

        public void Update()
        {
            Value = UnityEngine.Input.mouseScrollDelta.y;
        }
    }
}
