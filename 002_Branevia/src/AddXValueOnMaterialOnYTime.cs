/*
 * Every `interval` seconds of real time, this advances a float property on a material by a fixed
 * step and wraps the result into the range 0 to maxAngle.
 */
using UnityEngine;

public class AddXValueOnMaterialOnYTime : MonoBehaviour
{
    public float interval;
    public Material materialToChange;
    public string propertyName;
    public float steps;

    private readonly float maxAngle = 20 * Mathf.PI ;
    private float Counter;
    private float step;
    // Use this for initialization
    private void Start()
    {
        if (!materialToChange)
        {
            materialToChange = gameObject.GetComponent<MeshRenderer>().material;
        }
        // Splits maxAngle into `steps` equal increments; for example, steps = 40 gives a step of
        // 20π/40 = π/2.
        step = maxAngle / steps;
    }

    // Update is called once per frame
    private void Update()
    {
        Counter += Time.unscaledDeltaTime;
        if (Counter >= interval)
        {
            float currentRot = materialToChange.GetFloat(propertyName);
            float nextRotation = Mathf.Repeat((currentRot + step), maxAngle);
            materialToChange.SetFloat(propertyName, nextRotation);

            // Subtracting rather than zeroing keeps the leftover time for the next interval.
            Counter -= interval;
        }
    }
}
