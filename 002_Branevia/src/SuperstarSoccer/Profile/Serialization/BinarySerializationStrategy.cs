/*
 * Serializes objects to UTF-8 bytes by first turning them into JSON text with an internal
 * JSONSerializationStrategy, and reverses the two steps on read.
 */
using System.Text;

namespace Branevia.SuperstarSoccer.Profile.Serialization
{
    public class BinarySerializationStrategy : ISerializationStrategy<byte[]>
    {

        JSONSerializationStrategy m_jsonSerializer;

        public BinarySerializationStrategy ()
        {
            m_jsonSerializer = new JSONSerializationStrategy ();
        }
        
        public byte[] Serialize<TData> (TData p_object) where TData : class
        {
            // Null passes straight through in both directions, so a null object gives null bytes
            // and null bytes give a null object.
            if(p_object == null)
            {
                return null;    
            }
            
            return Encoding.UTF8.GetBytes (m_jsonSerializer.Serialize (p_object));
        }
        
        public TData Deserialize<TData> (byte[] p_serializedData) where TData : class
        {
            if(p_serializedData == null)
            {
                return null;    
            }
            
            return m_jsonSerializer.Deserialize<TData> (Encoding.UTF8.GetString (p_serializedData));
        }
    }
}
