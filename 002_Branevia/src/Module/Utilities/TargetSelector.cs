/*
 * Selector kinds, and the parameters (the selector type and the caller's own transform) used when
 * choosing a target.
 */
using UnityEngine;

namespace Branevia.Module.Utilities
{
    public enum TargetSelectorType
    {
        Closest,
        ClosestWithAngle,
    }

    public struct TargetSelectorParams
    {
        public TargetSelectorType SelectorType;
        public Transform OwnTransform;
    }
}
