using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using Branevia.Input.Pointer.Presentation;

namespace Branevia.Input.Pointer
{
/// <summary>
/// Allows pointer events to be sent first to the object that is highest priority. If two instances are of
/// the same tag priority, falls back to sorting by camera distance.
/// </summary>
public class PointerModuleComparer : IComparer<PointerInteractionBehaviour>
{
    ReadOnlyCollection<int> m_priority;

    public PointerModuleComparer(ReadOnlyCollection<int> p_priority)
    {
        m_priority = p_priority;
    }


    public int Compare(PointerInteractionBehaviour x, PointerInteractionBehaviour y)
    {
        // The rank is the tag's index in the priority list, so index 0 comes first.
        int x_priority = m_priority.IndexOf(x.TagValue);
        int y_priority = m_priority.IndexOf(y.TagValue);

        if(x_priority == -1)
        {
            Debug.LogError(string.Format("Priority for {0} not set.", x.gameObject.name));
            // Unlisted tags sort after all listed ones but still receive events.
            x_priority = int.MaxValue;
        }
        if (y_priority == -1)
        {
            Debug.LogError(string.Format("Priority for {0} not set.", y.gameObject.name));
            y_priority = int.MaxValue;
        }

        if (x_priority == y_priority)
        {
            //Compare by camera distance if equal priority

            float x_dist = x.SqrCameraDistance;
            float y_dist = y.SqrCameraDistance;
            // Nearer objects come first; squared distance keeps the same order without a square
            // root.
            return x_dist.CompareTo(y_dist);
        }
        else
        {
            return x_priority.CompareTo(y_priority);
        }
    }
}
}
