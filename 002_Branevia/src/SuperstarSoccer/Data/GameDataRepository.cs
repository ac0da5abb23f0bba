/*
 * A static key-value store keyed by GameDataType, with one list per value kind (int, float,
 * string) indexed by the enum's integer value. Setters write the slot, dispatch the matching
 * signal only when the value actually changed, then record which kind was last set for that key.
 * Getters grow the list first, so an unset key reads as the kind's default.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Data
{
    public class GameDataRepository
    {
        #region Events
        public static Signal<GameDataType, int> OnIntUpdated = new Signal<GameDataType, int>();
        public static Signal<GameDataType, float> OnFloatUpdated = new Signal<GameDataType, float>();
        public static Signal<GameDataType, string> OnStringUpdated = new Signal<GameDataType, string>();
        #endregion

        #region Private static fields
        private static List<int> m_dataInt = new List<int>();
        private static List<float> m_dataFloat = new List<float>();
        private static List<string> m_dataString = new List<string>();
        /// <summary>
        /// Remembers for each key which SetData overload ran last, so readers can tell which list
        /// holds the meaningful value.
        /// </summary>
        private static Dictionary<GameDataType, GameDataValueType> _lastValueTypeSet = new Dictionary<GameDataType, GameDataValueType>();
        #endregion

        #region Setters
        /// <summary>
        /// Pads with default values until p_index is valid; for key 3 on an empty list it adds four
        /// entries, indices 0 to 3.
        /// </summary>
        private static void ReserveListSpace<U>(List<U> p_list, int p_index)
        {
            while (p_list.Count <= p_index)
            {
                p_list.Add(default(U));
            }
        }

        public static void SetData(GameDataType p_key, int p_value)
        {
            int key = (int) p_key;            

            ReserveListSpace(m_dataInt, key);

            int oldInt = m_dataInt[key];
            m_dataInt[key] = p_value;

            // A fresh slot starts at 0, so setting 0 on a never-set key dispatches nothing, while
            // setting 5 dispatches (key, 5).
            if(oldInt != p_value)
            {
                OnIntUpdated.Dispatch(p_key, p_value);
            }

            // Recorded even when the value did not change.
            UpdateLastValueTypeSet(p_key, GameDataValueType.Int);
        }

        public static void SetData(GameDataType p_key, float p_value)
        {
            int key = (int) p_key;            

            ReserveListSpace(m_dataFloat, key);

            float oldFloat = m_dataFloat[key];
            m_dataFloat[key] = p_value;

            // Exact float comparison, so any difference, however small, dispatches.
            if (oldFloat != p_value)
            {
                OnFloatUpdated.Dispatch(p_key, p_value);
            }

            UpdateLastValueTypeSet(p_key, GameDataValueType.Float);
        }

        public static void SetData(GameDataType p_key, string p_value)
        {
            int key = (int) p_key;            

            ReserveListSpace(m_dataString, key);

            string oldString = m_dataString[key];
            m_dataString[key] = p_value;

            // String != compares contents, so assigning an equal string dispatches nothing; a
            // fresh slot starts at null.
            if (oldString != p_value)
            {
                OnStringUpdated.Dispatch(p_key, p_value);
            }

            UpdateLastValueTypeSet(p_key, GameDataValueType.String);
        }
        #endregion

        #region Getters
        public static int GetInt(GameDataType p_key)
        {
            int key = (int) p_key;

            // Reading grows the list too, so a get on a new key returns 0 and fills the slot.
            ReserveListSpace(m_dataInt, key);

            return m_dataInt[key];
        }

        public static float GetFloat(GameDataType p_key)
        {
            int key = (int) p_key;

            ReserveListSpace(m_dataFloat, key);
            
            return m_dataFloat[key];
        }

        public static string GetString(GameDataType p_key)
        {
            int key = (int) p_key;

            ReserveListSpace(m_dataString, key);

            return m_dataString[key];
        }
        #endregion

        public enum GameDataValueType
        {
            Int,
            Float,
            String
        }

        private static void UpdateLastValueTypeSet(GameDataType pType, GameDataValueType pLastSet)
        {
            _lastValueTypeSet[pType] = pLastSet;
        }

        public static GameDataValueType GetLastValueTypeSet(GameDataType pType)
        {
            if (_lastValueTypeSet.ContainsKey(pType))
            {
                return _lastValueTypeSet[pType];
            }
            else
            {
                // Keys never set report Int.
                return GameDataValueType.Int;
            }
        }
    }
}
