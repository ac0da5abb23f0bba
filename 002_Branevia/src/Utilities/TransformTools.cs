/*
 * Static helpers over transform hierarchies, on a class deriving from MonoBehaviour. GetPath
 * builds a slash-separated name path from a node up to a root. GetSame follows that path under
 * another root to find the matching object, and FindInParents returns the first component of a
 * type on a node or its ancestors.
 */
using UnityEngine;

namespace Branevia.Utilities
{
	public class TransformTools : MonoBehaviour {

    //-------------------------------------------------------------------------------------
    public static string GetPath(Component p_node, Component p_root = null)
    {
        // Recursion stops at the child of p_root, which must be an ancestor or null. Root/Arm/Hand
        // with root Root yields Arm/Hand; with null it reaches the top-level object and yields
        // Root/Arm/Hand.
        var str = p_node.transform.name;
        if (p_node.transform.parent == p_root)
        {
            return str;
        }
        else
        {
            return GetPath(p_node.transform.parent, p_root) + "/" + str;
        }
    }

    //-------------------------------------------------------------------------------------
    public static T GetSame<T>(Component p_root, Component p_originalRoot, T p_original) where T : Component
    {
        // The same relative path must exist under p_root; a null p_originalRoot gives a path from
        // the top level.
        return p_root.transform.Find(GetPath(p_original, p_originalRoot != null ? p_originalRoot.transform : null)).GetComponent<T>();
    }
    
    //-------------------------------------------------------------------------------------
    public static T GetSame<T>(GameObject p_root, GameObject p_originalRoot, T p_original) where T : Component
    {
        // Unlike the Component overload, p_originalRoot must not be null here.
        return p_root.transform.Find(GetPath(p_original, p_originalRoot.transform)).GetComponent<T>();
    }
    
    //-------------------------------------------------------------------------------------
    public static GameObject GetSame(GameObject p_root, GameObject p_originalRoot, GameObject p_original)
    {
        return p_root.transform.Find(GetPath(p_original.transform, p_originalRoot.transform)).gameObject;
    }

    //-------------------------------------------------------------------------------------
    [System.Obsolete("Use UnityEngine.Component.GetComponentInParents<T>")]
    public static T FindInParents<T>(Transform p_object) where T : Component
    {
        if (p_object == null)
        {
            return default(T);
        }

        // Checks the node itself before its parents.
        var comp = p_object.GetComponent<T>();

        if (comp != null)
        {
            return comp;
        }

        var parent = p_object.parent;
        if (parent == null)
        {
            //No more parents.
            return default(T);
        }
        
        return FindInParents<T>(parent);
    }

	}
}
