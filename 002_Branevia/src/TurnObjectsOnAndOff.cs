/*
 * Mirrors this component's enabled state onto a list of GameObjects: it activates them on enable
 * and deactivates them on disable, skipping null entries.
 */
using UnityEngine;

public class TurnObjectsOnAndOff : MonoBehaviour {

    public GameObject[] myObjects;

    void OnEnable () {
        Toggle(true);
    }

    void OnDisable () {
        Toggle(false);
    }

    void Toggle ( bool p_active ) {
        for ( int i = 0; i < myObjects.Length; i++ ) {
            if ( myObjects[i] != null ) {
                myObjects[i].SetActive( p_active );
            }
        }
    }
}
