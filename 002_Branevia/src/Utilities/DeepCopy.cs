/*
 * Copies a value by round-tripping it through JsonUtility, so only the fields JsonUtility
 * serializes carry over.
 */
using UnityEngine;

namespace Branevia.Utilities
{
    public static class DeepCopy
    {
        public static T Copy<T>(T p_toCopy)
        {
            string serializedString = JsonUtility.ToJson(p_toCopy);
            T copiedValue = JsonUtility.FromJson<T>(serializedString);
            
            return copiedValue;
        }
    }
}
