/*
 * Each SetParameter call flips a stored flag and writes it to the named Animator bool. The first
 * call sets true.
 */
using UnityEngine;

public class SetRemoteAnimatorParameter : MonoBehaviour
{
    public Animator TargetAnimator;
    public string AnimatorParameter;

    private bool ToggleParameter;

    void SetParameter()
    {
        ToggleParameter = !ToggleParameter;
        TargetAnimator.SetBool(AnimatorParameter, ToggleParameter);
    }
}
