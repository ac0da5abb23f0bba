using UnityEngine;

/// <summary>
/// Used to move/scale/rotate a game object parallel to the ground, mimicking the target game object's shadow. 
/// </summary>
public class GameObjectShadow : MonoBehaviour
{
    // Transform to mimic from. If unset, uses the parent transform.
    public Transform Target;

    private Vector3 m_initialPosition;
    private Quaternion m_initialRotation;
    private Vector3 m_initialScale;

    // Distance at which the shadow will be at its smallest.
    public float MaxHeight = 1.0f;
    // Scale factor applied at maximum height (1.0f equals no scale decrease).
    public float ScaleAtMaxHeight = 0.1f;

    /// <summary>
    /// Initial position, rotation and scale are captured at Start, so the ground height is the
    /// shadow's Y at that moment.
    /// </summary>
    void Start()
    {
        m_initialPosition = transform.position;
        m_initialRotation = transform.rotation;
        m_initialScale = transform.localScale;

        if (Target == null)
            Target = transform.parent;
    }

    void LateUpdate()
    {
        transform.position = new Vector3(Target.position.x, m_initialPosition.y, Target.position.z);
        // Height above the starting ground level; divided by MaxHeight it becomes the blend, e.g.
        // height 0.5 with MaxHeight 1 gives half the way to ScaleAtMaxHeight. Lerp clamps, so
        // heights above MaxHeight stay at the smallest scale.
        float heightPercentage = Target.position.y - m_initialPosition.y;
        transform.localScale = Vector3.Lerp(m_initialScale, m_initialScale * ScaleAtMaxHeight, heightPercentage / MaxHeight);

        // Sanity counter-rotation to ensure it will not rotate like the object
        transform.rotation = m_initialRotation;
    }
}
