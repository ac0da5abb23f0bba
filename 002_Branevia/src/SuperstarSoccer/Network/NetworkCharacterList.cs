/*
 * Maps character id values to registered NetworkCharacter components through a list indexed by id
 * that grows with null slots as needed. Awake stores the single static instance, and the static
 * register, unregister and lookup calls all go through it, so it has to have awoken before
 * characters enable.
 */
using UnityEngine;
using System.Collections.Generic;

using Branevia.SuperstarSoccer.Actor;

namespace Branevia.SuperstarSoccer.Network
{
    public class NetworkCharacterList : MonoBehaviour
    {
        private static NetworkCharacterList m_instance;

        private List<NetworkCharacter> m_charactersById = new List<NetworkCharacter>();

        private void AllocateCharacter(int p_id)
        {
            // Pads with nulls so the id is a valid index, e.g. id 5 on an empty list adds six
            // slots.
            while (m_charactersById.Count <= p_id)
            {
                m_charactersById.Add(null);
            }
        }

        public static void RegisterCharacter(NetworkCharacter p_player)
        {
            int id = p_player.CharacterId.Value;
            m_instance.AllocateCharacter(id);
            m_instance.m_charactersById[id] = p_player;
        }

        public static void UnregisterCharacter(NetworkCharacter p_player)
        {
            int id = p_player.CharacterId.Value;
            m_instance.AllocateCharacter(id);
            // Clears the slot only if it still holds this component, so a newer character
            // registered under the same id is kept.
            if (m_instance.m_charactersById[id] == p_player)
            {
                m_instance.m_charactersById[id] = null;
            }
        }

        public static NetworkCharacter GetCharacter(int p_id)
        {
            // Negative or not-yet-allocated ids return null instead of throwing.
            if (p_id < 0 || m_instance.m_charactersById.Count <= p_id)
            {
                return null;
            }

            return m_instance.m_charactersById[p_id];
        }

        public static NetworkCharacter GetCharacter(CharacterId p_id)
        {
            return GetCharacter(p_id.Value);
        }

        private void Awake()
        {
            m_instance = this;
        }
    }
}
