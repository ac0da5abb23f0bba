/*
 * On Awake, this removes any GazeInputModule that shares this EventSystem's object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(EventSystem))]
public class EventSystemComponent : MonoBehaviour {
	void Awake()
	{
		GazeInputModule gim = GetComponent<GazeInputModule>();
		if(gim!=null) Destroy(gim);
	}
}
