using System;
using System.Collections.Generic;
using System.Linq;

namespace Branevia.SuperstarSoccer.Network.Util
{
    /// <summary>
    /// Two parallel lists: m_instanceIds[i] is the ID of m_instances[i]. Every add and remove must
    /// touch both lists so the indexes stay aligned. Lookups are linear.
    /// </summary>
    public class InstanceList<T> 
    {
        private int m_currentId = 0;
        private List<T> m_instances = new List<T>();
        private List<int> m_instanceIds = new List<int>();

        /// <summary>
        /// Adds an instance and returns its instance ID.
        /// </summary>
        public int AddInstance(T p_instance)
        {
            // Generated IDs start at 0 and only increase. IDs given to the other overload do not
            // advance the counter, so the two can coincide. With a duplicate ID, lookups return
            // the first match.
            int ret = m_currentId++;
            AddInstance(p_instance, ret);
            return ret;
        }

        /// <summary>
        /// Adds an instance with a pre-defined ID. Useful to discover other instances.
        /// </summary>
        public void AddInstance(T p_instance, int p_id)
        {
            m_instanceIds.Add(p_id);
            m_instances.Add(p_instance);
        }
        
        /// <summary>
        /// Get the instance ID of an instance.
        /// </summary>
        public int GetId(T p_instance)
        {
            var index = m_instances.IndexOf(p_instance);
            if (index >= 0)
            {
                return m_instanceIds[index];
            }
            
            // -1 means the instance is not in the list.
            return -1;
        }

        /// <summary>
        /// Get an instance of this object from its instance ID.
        /// </summary>
        public T GetInstance(int p_id)
        {
            var index = m_instanceIds.IndexOf(p_id);
            if (index >= 0) {
                return m_instances[index];
            }

            // Returns default(T) when the ID is not in the list.
            return default(T);
        }

        /// <summary>
        /// Remove an instance from the list. Used when destroying, when no more actions can take place.
        /// </summary>
        public void RemoveInstance(int p_id)
        {
            var index = m_instanceIds.IndexOf(p_id);
            if (index >= 0)
            {
                m_instances.RemoveAt(index);
                m_instanceIds.RemoveAt(index);
            }
        }
    }
}
