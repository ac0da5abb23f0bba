/*
 * Declares a component with no fields, state or behaviour of its own.
 */
using UnityEngine;

public class SwitchLanguage : MonoBehaviour
{

}
