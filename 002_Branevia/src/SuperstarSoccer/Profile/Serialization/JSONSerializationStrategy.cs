/*
 * Converts objects to and from JSON text using Unity's JsonUtility; Deserialize returns null
 * instead of throwing when there is nothing to parse or the text is rejected.
 */
using System;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Profile.Serialization
{
    public class JSONSerializationStrategy : ISerializationStrategy<string>
    {

        public JSONSerializationStrategy ()
        {
        }
        
        public string Serialize<TData> (TData p_object) where TData : class
        {
            return JsonUtility.ToJson (p_object);
        }
        
        public TData Deserialize<TData> (string p_serializedData) where TData : class
        {
            TData tdataObject = null;
            
            // Null or empty input skips parsing, so the caller gets null and cannot tell missing
            // data from malformed data.
            if (!string.IsNullOrEmpty(p_serializedData))
            {
                try
                {
                    tdataObject = JsonUtility.FromJson<TData> (p_serializedData);
                }
                catch(ArgumentException)
                {
                    // Json in p_serializedData is invalid.
                }
            }
            
            return tdataObject;
        }
    }
}
