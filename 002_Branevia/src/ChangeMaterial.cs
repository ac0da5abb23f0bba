/*
 * Flips this renderer's shared material between the assigned one and the one it had at Awake, each
 * ChangeThisMaterial call taking the other.
 */
using UnityEngine;

public class ChangeMaterial : MonoBehaviour
{

    public Material mat;
    private Material currentMat;
    private bool tog = true;

    public void Awake()
    {
        // Captured once here, so every second call puts back this material.
        currentMat = GetComponent<Renderer>().sharedMaterial;
    }

    public void ChangeThisMaterial()
    {
        if (tog == true)
        {
            GetComponent<Renderer>().sharedMaterial = mat;
            tog = false;
        }
        else
        {
            GetComponent<Renderer>().sharedMaterial = currentMat;
            tog = true;
        }
    }

}
