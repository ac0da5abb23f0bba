/*
 * Adds a random offset to position, rotation and scale each time the object is enabled. Each
 * offset is either drawn per axis from its min/max vectors or drawn once and applied to all three
 * axes.
 */
using UnityEngine;

public class RandomTransformOnEnable : MonoBehaviour
{
    public bool uniformPosition = false;
    public Vector3 randomPositionMin;
    public Vector3 randomPositionMax;
    public bool uniformRotation = false;
    public Vector3 randomRotationMin;
    public Vector3 randomRotationMax;
    public bool uniformScale = false;
    public Vector3 randomScaleMin;
    public Vector3 randomScaleMax;

    void OnEnable()      
    {
        if (!uniformPosition)
        {
            // The offset is added to the current position, so repeated enables keep moving the
            // object rather than drawing around a fixed origin.
            transform.position += new Vector3(Random.Range(randomPositionMin.x, randomPositionMax.x),
                                              Random.Range(randomPositionMin.y, randomPositionMax.y),
                                              Random.Range(randomPositionMin.z, randomPositionMax.z));
        }
        else
        {
            // Uniform mode averages the three min components and the three max components into one
            // range. Example: min (0,3,6) gives 3 and max (3,6,9) gives 6, so one value from 3 to
            // 6 goes on every axis.
            float newPos = Random.Range((randomPositionMin.x + randomPositionMin.y + randomPositionMin.z) / 3, (randomPositionMax.x + randomPositionMax.y + randomPositionMax.z) / 3);
            transform.position += new Vector3(newPos, newPos, newPos);
        }

        if (!uniformRotation)
        {
            // Euler angles are offset in degrees and added to the current rotation, so rotation
            // also accumulates across enables.
            transform.eulerAngles += new Vector3(Random.Range(randomRotationMin.x, randomRotationMax.x),
                                              Random.Range(randomRotationMin.y, randomRotationMax.y),
                                              Random.Range(randomRotationMin.z, randomRotationMax.z));
        }
        else
        {
            float newRot = Random.Range((randomRotationMin.x + randomRotationMin.y + randomRotationMin.z) / 3, (randomRotationMax.x + randomRotationMax.y + randomRotationMax.z) / 3);
            transform.eulerAngles += new Vector3(newRot, newRot, newRot);
        }

        if (!uniformScale)
        {
            // Scale is added, not multiplied, so a range of 0 to 0 leaves scale unchanged and a
            // range of 1 to 1 grows every axis by one.
            transform.localScale += new Vector3(Random.Range(randomScaleMin.x, randomScaleMax.x),
                                                Random.Range(randomScaleMin.y, randomScaleMax.y), 
                                                Random.Range(randomScaleMin.z, randomScaleMax.z)); 
        }
        else
        {
            float newScale = Random.Range((randomScaleMin.x + randomScaleMin.y + randomScaleMin.z) / 3, (randomScaleMax.x + randomScaleMax.y + randomScaleMax.z) / 3);
            transform.localScale += new Vector3(newScale, newScale, newScale); 
        }
    }
}
