/*
 * Appends the text form of the number 1 to this GameObject's name when it starts.
 */
using UnityEngine;

public class RandomNameGenerator : MonoBehaviour 
{
	void Start () 
    {
        this.gameObject.name += (1f).ToString();
	}
}
