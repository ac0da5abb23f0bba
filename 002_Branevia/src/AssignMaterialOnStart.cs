/*
 * Replaces this object's renderer material with materialToSet once, at Start.
 */
using UnityEngine;

public class AssignMaterialOnStart : MonoBehaviour
{
    public Material materialToSet;
    private void Start()
    {
        this.gameObject.GetComponent<Renderer>().material = materialToSet;
    }
}
