using UnityEngine;

/// <summary>
/// Also runs in edit mode, so the object turns toward the target in the editor without entering
/// play.
/// </summary>
[ExecuteInEditMode]
public class SimpleLookAt : MonoBehaviour 
{
    public Transform Target;
    public bool DoLookAt;
    
	// Update is called once per frame
	void Update ()
    {
        if (Target && DoLookAt)
            transform.LookAt(Target.position);
	}
}
