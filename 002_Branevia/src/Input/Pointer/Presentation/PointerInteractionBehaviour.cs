using UnityEngine;
using Branevia.Module.Pointer;

namespace Branevia.Input.Pointer.Presentation
{
    /// <summary>
    /// Store essential information about a module, such that certain actions 
    /// can be performed by pointer events.
    /// </summary>
    public class PointerInteractionBehaviour : MonoBehaviour
    {
        public PointerInteractionModule Module { get; set; }
        public int TagValue { get; set; }

        public float CameraDistance
        {
            get { return (transform.position - Camera.main.transform.position).magnitude; }
        }

        public float SqrCameraDistance
        {
            get { return (transform.position - Camera.main.transform.position).sqrMagnitude; }
        }

        void Awake()
        {
            // -1 marks the tag as unset so that PointerInputHandler assigns it on first hit.
            TagValue = -1;
        }
    }
}
