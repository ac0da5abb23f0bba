using UnityEngine;
using System;
using strange.extensions.signal.impl;
using System.Collections.Generic;
using Branevia.Input.Mapping.Axis;


namespace Branevia.Input.Mapping{
/// <summary>
/// Maps keyed input events to defined axes an trigger them.
/// </summary>
public class InputMapper<AxisType,TriggerType>{

    /// <summary>
    /// Held as delegates so the trigger scan can run the same loop for press and release, choosing
    /// the key test per call.
    /// </summary>
    private Func<KeyCode,bool> m_getKeyDown = UnityEngine.Input.GetKeyDown;
    private Func<KeyCode,bool> m_getKeyUp   = UnityEngine.Input.GetKeyUp;

    #region Mapping Settings
    /// <summary>
    /// Indexed by player id; each player's dictionary is created on first access, so a large id
    /// allocates empty dictionaries for every lower id.
    /// </summary>
    private List<Dictionary<AxisType, IAxis1D>> m_axes1D =  new List<Dictionary<AxisType, IAxis1D>>();
    private List<Dictionary<AxisType, IAxis2D>> m_axes2D = new List<Dictionary<AxisType, IAxis2D>>();

    /// <summary>
    /// Stores a list of all of the 1D inputs that need to be updated every tick.
    /// </summary>
    private List<IAxis1D> m_axes1DList = new List<IAxis1D>();
    /// <summary>
    /// Stores a list of all the 2D inputs that need to be updated every tick.
    /// </summary>
    private List<IAxis2D> m_axes2DList = new List<IAxis2D>();


    /// <summary>
    /// Sorted lists of key mappings; each TriggerMappingEntry links a player's key
    /// to the triggers it activates.
    /// </summary>
    private List<TriggerMappingEntry> m_mappingDown = new List<TriggerMappingEntry>();
    /// <summary>
    /// Both lists stay sorted by player id then key, because GetMappingList relies on BinarySearch
    /// and re-sorts after each insert.
    /// </summary>
    private List<TriggerMappingEntry> m_mappingUp = new List<TriggerMappingEntry>();

    #endregion


    /// <summary>
    /// Carries the player id and the trigger; it is dispatched once per trigger per key edge, so a
    /// key mapped to three triggers dispatches three times.
    /// </summary>
    public Signal<int, TriggerType> OnTriggerActivated = new Signal<int, TriggerType>();


    public InputMapper(){            
    }


    /// <summary>
    /// Updates all mapped axes.
    /// OnTriggerActivated is dispatched for each trigger whose
    /// key has been pressed or released.
    /// </summary>
    public void UpdateState()
    {
        // Update axes
        for(int i = 0; i < m_axes1DList.Count; i++)
        {
            m_axes1DList[i].Update();
        }
        for (int i = 0; i < m_axes2DList.Count; i++)
        {
            m_axes2DList[i].Update();
        }

        // Axes are updated before triggers, so listeners of OnTriggerActivated read axis values
        // from the current frame.
        UpdateTriggers(m_mappingDown, m_getKeyDown);
        UpdateTriggers(m_mappingUp, m_getKeyUp);
    }


    private void UpdateTriggers(List<TriggerMappingEntry> p_triggers, Func<KeyCode, bool> p_inputFunc)
    {
        for (int i = 0; i < p_triggers.Count; i++)
        {
            KeyCode code = p_triggers[i].Key;
            List<TriggerType> triggers = p_triggers[i].Triggers;

            // Entries whose triggers were all removed stay in the list; this check skips them
            // without querying the key.
            if (triggers != null && triggers.Count > 0)
            {
                if (p_inputFunc(code))
                {
                    //Trigger any actions for that key.
                    for (int j = 0; j < triggers.Count; j++)
                        OnTriggerActivated.Dispatch(p_triggers[i].PlayerId, triggers[j]);
                }
            }
        }
    }

    /// <summary>
    /// Gets the proper axis dictionary for the specific player,
    /// creating the dictionary if the player has no axes defined yet.
    /// </summary>
    private Dictionary<AxisType, T> GetAxisDictionaryForPlayer<T>(List<Dictionary<AxisType, T>> m_axisList, int p_player)
    {
        // Pads the list so that p_player is a valid index, e.g. player 2 on an empty list adds
        // three dictionaries. A negative id is not padded and the indexer then throws.
        while (m_axisList.Count <= p_player)
        {
            m_axisList.Add(new Dictionary<AxisType, T>());
        }
        return m_axisList[p_player];
    }


    /// <summary>
    /// Returns a single axis for the given AxisType, based
    /// on how the axis is mapped.
    /// </summary>
    public IAxis1D GetAxis1D(AxisType p_axisType, int p_player = 0)
    {
        IAxis1D result;
        // TryGetValue leaves result null when the axis type is not mapped for this player, so
        // callers get null rather than an exception.
        GetAxisDictionaryForPlayer(m_axes1D, p_player).TryGetValue(p_axisType, out result);
        return result;
    }

    /// <summary>
    /// Returns a 2D axis for the give AxisType, based on the
    /// current axis mapping.
    /// </summary>
    public IAxis2D GetAxis2D(AxisType p_axisType, int p_player = 0)
    {
        IAxis2D result;
        GetAxisDictionaryForPlayer(m_axes2D, p_player).TryGetValue(p_axisType, out result);
        return result;
    }

    /// <summary>
    /// Assigns a single axis to the specified AxisType.
    /// (Override existing axis).
    /// </summary>
    public void SetAxis1D(AxisType p_axisType, IAxis1D p_axis, int p_player = 0)
    {
        Dictionary<AxisType, IAxis1D> axisDictionary = GetAxisDictionaryForPlayer(m_axes1D, p_player);
        // Replaces any axis already held under this type for this player.
        axisDictionary[p_axisType] = p_axis;

        //Regenerate a complete list of all 1D axes.
        m_axes1DList = new List<IAxis1D>();
        // The flat list is rebuilt from every player's dictionary, so a replaced axis stops being
        // updated and no axis is listed twice.
        for (int i = 0; i < m_axes1D.Count; i++)
        {
            m_axes1DList.AddRange(m_axes1D[i].Values);
        }
    }

    /// <summary>
    /// Assigns a 2D axis to the specified AxisType
    /// (Overriding existing axis).
    /// </summary>
    public void SetAxis2D(AxisType p_axisType, IAxis2D p_axis, int p_player = 0)
    {
        Dictionary<AxisType, IAxis2D> axisDictionary = GetAxisDictionaryForPlayer(m_axes2D, p_player);

        axisDictionary[p_axisType] = p_axis;

        //Regenerate a complete list of all 2D axes.
        m_axes2DList = new List<IAxis2D>();
        for (int i = 0; i < m_axes2D.Count; i++)
        {
            m_axes2DList.AddRange(m_axes2D[i].Values);
        }
    }

    #region Action Mapping
    private List<TriggerType> GetMappingList(List<TriggerMappingEntry> p_mapping, int p_player, KeyCode p_key)
    {
        // The probe entry only supplies player and key for CompareTo; its empty trigger list plays
        // no part in the search.
        int index = p_mapping.BinarySearch(new TriggerMappingEntry(p_player, p_key));
        if (index < 0)
        {
            //Key is not mapped to any action currently, so simply add a new mapping for it.
            var entry = new TriggerMappingEntry(p_player, p_key);
            // Adding an unmapped key and then sorting keeps the list ordered for later
            // BinarySearch calls. This is O(n log n) per new key, which is acceptable only because
            // mapping happens rarely.
            p_mapping.Add(entry);
            p_mapping.Sort(); //Resort input list.

            // The returned list is the one held by the stored entry, so the caller's additions
            // land in the mapping itself.
            return entry.Triggers;
        }
        else
        {
            return p_mapping[index].Triggers;
        }
    }

    private void ClearMapping(List<TriggerMappingEntry> m_mapping, TriggerType p_action)
    {
        for (int i = 0; i < m_mapping.Count; i++)
        {
            // Clears the action for every player and every key, not just one player.
            while (m_mapping[i].Triggers.Contains(p_action))
            {
                m_mapping[i].Triggers.Remove(p_action);
            }
        }
    }


    private void AddMapping(List<TriggerMappingEntry> p_mapping, int p_player, KeyCode p_key, TriggerType p_action)
    {
        List<TriggerType> andList = GetMappingList(p_mapping, p_player, p_key);

        // Keeps each action at most once per key, so a repeated add does not cause a double
        // dispatch.
        if (!andList.Contains(p_action))
        {
            andList.Add(p_action);
        }
    }

    private void RemoveMapping(List<TriggerMappingEntry> m_mapping, int p_player, KeyCode p_key, TriggerType p_action)
    {
        // When the key is unmapped, GetMappingList creates an empty entry, so removing an unknown
        // mapping still grows the list.
        List<TriggerType> andList = GetMappingList(m_mapping, p_player, p_key);

        while (andList.Contains(p_action))
        {
            andList.Remove(p_action);
        }
    }

    private void GetMapping(List<TriggerMappingEntry> m_mapping, TriggerType p_action, int p_player, List<KeyCode> p_result)
    {
        for (int i = 0; i < m_mapping.Count; i++)
        {
            if (m_mapping[i].PlayerId == p_player && m_mapping[i].Triggers.Contains(p_action))
            {
                // Keys come out in sorted order; a key mapped in both the down and up lists
                // appears twice in the result.
                p_result.Add(m_mapping[i].Key);
            }
        }
    }


    public void ClearTriggerMapping(TriggerType p_action, KeyInputState p_state)
    {
        if (p_state == KeyInputState.Down || p_state ==KeyInputState.Both)
            ClearMapping(m_mappingDown, p_action);

        if (p_state == KeyInputState.Up || p_state == KeyInputState.Both)
            ClearMapping(m_mappingUp, p_action);
    }

    public void AddTriggerMapping(TriggerType p_action, KeyCode p_key, int p_player, KeyInputState p_state)
    {
        if (p_state == KeyInputState.Down || p_state == KeyInputState.Both)
            AddMapping(m_mappingDown, p_player, p_key, p_action);

        if (p_state == KeyInputState.Up || p_state == KeyInputState.Both)
            AddMapping(m_mappingUp, p_player, p_key, p_action);
    }

    /// <summary>
    /// Maps a given key to an action for the first player.
    /// </summary>
    public void AddTriggerMapping(TriggerType p_action, KeyCode p_key, KeyInputState p_state)
    {
        AddTriggerMapping(p_action, p_key, 0, p_state);
    }


    public void RemoveTriggerMapping(TriggerType p_action, KeyCode p_key, KeyInputState p_state)
    {
        RemoveTriggerMapping(p_action, p_key, 0, p_state);
    }

    public void RemoveTriggerMapping(TriggerType p_action, KeyCode p_key, int p_player, KeyInputState p_state)
    {
        if (p_state == KeyInputState.Down || p_state == KeyInputState.Both)
            RemoveMapping(m_mappingDown, p_player, p_key, p_action);

        if (p_state == KeyInputState.Up || p_state == KeyInputState.Both)
            RemoveMapping(m_mappingUp, p_player, p_key, p_action);
    }



    public List<KeyCode> GetTriggerMapping(TriggerType p_action, KeyInputState p_state)
    {
        return GetTriggerMapping(p_action, 0, p_state);
    }

    public List<KeyCode> GetTriggerMapping(TriggerType p_action, int p_player, KeyInputState p_state)
    {
        List<KeyCode> result = new List<KeyCode>();

        if(p_state == KeyInputState.Down || p_state == KeyInputState.Both)
            GetMapping(m_mappingDown, p_action, p_player, result);

        if (p_state == KeyInputState.Up || p_state == KeyInputState.Both)
            GetMapping(m_mappingUp, p_action, p_player, result);

        return result;
    }

    /// <summary>
    /// Element for TriggerMappingEntries storing the PlayerId, KeyCode and List of activated Trigger.
    /// </summary>
    private class TriggerMappingEntry : IComparable<TriggerMappingEntry>
    {
        public int PlayerId;
        public KeyCode Key;
        public List<TriggerType> Triggers;

        public TriggerMappingEntry(int p_playerId, KeyCode p_key)
        {
            PlayerId = p_playerId;
            Key = p_key;

            Triggers = new List<TriggerType>();
        }

        /// <summary>
        /// Orders entries by player id first and then by key, the order BinarySearch depends on.
        /// </summary>
        public int CompareTo(TriggerMappingEntry other)
        {
            if (PlayerId != other.PlayerId)
                return PlayerId.CompareTo(other.PlayerId);

            return Key.CompareTo(other.Key);
        }
    }

    #endregion
}}//End Namespaces
