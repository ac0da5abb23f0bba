using UnityEngine;
using System;
using System.Collections.Generic;
using Branevia.Input.Pointer.Presentation;
using System.Collections.ObjectModel;

namespace Branevia.Input.Pointer
{
    /// <summary>
    /// Determines which modules the pointer is touching (such that they can be updated accordingly).
    /// </summary>
    public abstract class PointerInputHandler
    {
        /// <summary>
        /// Updates pointer input.
        /// </summary>
        public abstract void Update();

        public abstract void SetBehaviourTagValue(PointerInteractionBehaviour p_behaviour);


        protected PointerInputHandler()
        {
        }


        public virtual RaycastHit[] GetHits(float p_x, float p_y)
        {
            Vector2 cursorPosition = new Vector2(p_x, p_y);
            // Requires a camera tagged MainCamera; Camera.main is null otherwise.
            Ray ray = Camera.main.ScreenPointToRay(cursorPosition);
            // RaycastAll returns hits in no guaranteed order, so ordering is left to the priority
            // sort below.
            RaycastHit[] hits = Physics.RaycastAll(ray);
            return hits;
        }

        /// <summary>
        /// For a given array of RaycastHits, uses the provided priority mapping to
        /// generate a queue of modules ordered by priority that can be sent pointer
        /// events via SendEvent.
        /// 
        /// The module with the highest priority will occupy the front of the queue
        /// and will act first (if the event is not invalidated).
        /// 
        /// In the case of two modules that are the same priority, they are then
        /// sorted by their distance from the camera to get the closest module.
        /// (Not useful for 2d games, but works for both for UI)
        /// 
        /// </summary>
        public virtual Queue<PointerInteractionBehaviour> GetInteractionModulesQueue(RaycastHit[] p_hits, ReadOnlyCollection<int> p_priority)
        {
            List<PointerInteractionBehaviour> list = new List<PointerInteractionBehaviour>();

            int count = p_hits.Length;
            for (int i = 0; i < count; i++)
            {
                RaycastHit hit = p_hits[i];
                // Only the hit collider's own GameObject is searched, not its parents.
                PointerInteractionBehaviour behaviour = hit.transform.gameObject.GetComponent<PointerInteractionBehaviour>();

                if (behaviour != null)
                {
                    // -1 is the unassigned marker set in Awake; tags are resolved lazily on first
                    // hit and then cached on the behaviour.
                    if(behaviour.TagValue == -1)
                    {
                        SetBehaviourTagValue(behaviour);
                    }
                    list.Add(behaviour);
                }
            }

            PointerModuleComparer comp = new PointerModuleComparer(p_priority);
            // List.Sort is unstable, so modules with equal priority and equal distance may come
            // out in either order.
            list.Sort(comp);

            Queue<PointerInteractionBehaviour> queue = new Queue<PointerInteractionBehaviour>();
            for (int i = 0; i < list.Count; i++)
            {
                queue.Enqueue(list[i]);
            }

            return queue;
        }
    }
}
