using UnityEngine;
using System.Collections.Generic;

public class SetMultipleRemoteAnimatorParameter : MonoBehaviour
{
    [System.Serializable]
    public class AnimatorEntry
    {
        public Animator TargetAnimator;
        public string Parameter;
        public bool ToggleParameter;
    }

    public List<AnimatorEntry> SendTriggers;
    /// <summary>
    /// The stored flag is flipped, then the animator gets its new value. Starting from false,
    /// the first call sets true. The index must be within SendTriggers.
    /// </summary>
    public void SetMultipleParameters(int pTargetAnimatorIndex)
    {
        AnimatorEntry entry = SendTriggers[pTargetAnimatorIndex];
        entry.ToggleParameter = !entry.ToggleParameter;
        entry.TargetAnimator.SetBool(entry.Parameter, entry.ToggleParameter);
    }
}
