/*
 * Models a priority selector node. For each output connection it keeps a name and an optional
 * Record, in two lists that run parallel to the base Output list. Each override that adds, removes
 * or reorders outputs asks the base class first. It then makes the same change in both lists so
 * that index i always describes Output[i]. Null record slots become the library's shared null
 * record in Pack and turn back into null in Unpack. OnDeserialized pads the record list to one
 * slot per output. In Record mode the node is valid only when every slot holds a valid record.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ProtoBuf;
using Behave;
using Behave.Assets;

namespace Behave.Assets
{
	[ProtoContract(Name = @"PrioritySelector")]
	internal partial class PrioritySelector
	: OutputComponent
	{ 
		
		/// <summary>
		/// Indexed in step with Output: entry i names Output[i].
		/// </summary>
		[ProtoMember(1, Name = @"OutputNames")]
		internal List<string> m_OutputNames = new List<string>();

		[ProtoMember(2, Name = @"Type")]
		internal PrioritySelectorType m_Type;
		
		/// <summary>
		/// Also indexed in step with Output. A null entry means no record is chosen for that
		/// output.
		/// </summary>
		[ProtoMember(3, Name = @"OutputRecords", AsReference = true)]
		internal List<Record> m_OutputRecords = new List<Record>();

		//Protbuf only
		internal PrioritySelector() : base() { }
		
		public PrioritySelector(Tree tree)
		: base(tree)
		{
		}
		
		public PrioritySelector(PrioritySelector original, Tree tree)
		: base(original, tree)
		{
            // Only the names are copied here, not the output records.
            m_OutputNames = new List<string>(original.m_OutputNames);
		}

		[ProtoAfterDeserialization]
		internal void OnDeserialized()
		{
			// Pads with empty slots until there is one per output, so index lookups by output
			// position stay in range.
			while(m_OutputRecords.Count < Output.Count)
			{
				m_OutputRecords.Add(null);
			}
		}
		
		internal override void Pack()
		{
			base.Pack();
			
			for(int i = 0; i < m_OutputRecords.Count; i++)
			{
				// Each empty slot is written as the library's null record instead of null. Unpack
				// reverses this.
				if(m_OutputRecords[i] == null) m_OutputRecords[i] = m_Tree.m_Library.m_NullRecord;
			}
		}

		internal override void Unpack()
		{
			base.Unpack();
			
			// Without a library there is no null record to recognise, so the slots are left as
			// they are.
			if(m_Tree.m_Library == null) return;
			
			for(int i = 0; i < m_OutputRecords.Count; i++)
			{
				if(m_OutputRecords[i] == m_Tree.m_Library.m_NullRecord) m_OutputRecords[i] = null;
			}
		}
		
		public override bool Valid
		{
			get 
			{ 
#pragma warning disable 162 // disable warning for unreachable code if default pri selector is written alone
				// Standard selectors are always valid. Record selectors need every slot set and
				// valid, and any other type throws.
				if(m_Type == PrioritySelectorType.Standard) return true;
				else if(m_Type == PrioritySelectorType.Record) 
				{
					foreach(Record record in m_OutputRecords)
					{
						if(record == null || !record.Valid) return false; 
					}
					return true;
				}
				else throw new ApplicationException("Unknown priority selector type: " + m_Type);
#pragma warning restore 162
			}
		}

		public PrioritySelectorType Type
		{
			get { return m_Type; } 
			set
			{
				if(value == m_Type) return;
				m_Type = value;
				IsDirty = true;
			}
		}

        public ReadOnlyCollection<string> OutputNames
		{
			get 
			{ 
				return m_OutputNames.AsReadOnly();
			}
		}
		
		public string UniqueOutputName
		{
            get
            {
                // Returns the first unused name counting from 1. With PriorityOutput1 and
                // PriorityOutput3 taken, this gives PriorityOutput2.
                for (int i = 0; ; i++)
                {
                    if (!m_OutputNames.Contains("PriorityOutput" + (i + 1))) return "PriorityOutput" + (i + 1);
                }
            }
		}
		
		public string SelectedOutputName
		{
			// No selected output gives null rather than a lookup.
			get { return SelectedOutput == null ? null : GetOutputName(SelectedOutput); }
			set { SetOutputName(SelectedOutput, value); }
		}
		
		public Record SelectedOutputRecord
		{
			get { return GetOutputRecord(SelectedOutput); }
			set { SetOutputRecord(SelectedOutput, value); }
		}

        public string GetOutputName(Connection connection)
		{ 
            int index = Output.IndexOf(connection);
            // Connections that are not outputs of this node give null.
            if (index == -1) return null;
			return m_OutputNames[index];
		}
		
		public bool SetOutputName(Connection connection, string name)
		{
			int index = Output.IndexOf(connection);
            if (index == -1) return false; 

            // The test uses the raw name, and the stored name is cleaned. A match still reports
            // success.
            if (m_OutputNames[index] == name) return true;
            
            m_OutputNames[index] = Behave.Assets.Library.CleanName(name);
			IsDirty = true;
			return true;
		}

		public ReadOnlyCollection<Record> OutputRecords
		{
			get 
			{ 
				return m_OutputRecords.AsReadOnly();
			}
		}
	
        public Record GetOutputRecord(Connection connection)
		{ 
            int index = Output.IndexOf(connection);
            if (index == -1) return null;
			return m_OutputRecords[index];
		}
		
		public bool SetOutputRecord(Connection connection, Record record)
		{
			int index = Output.IndexOf(connection); 
            if (index == -1) return false; 

            // Setting the same record counts as success without marking the node dirty.
            if (m_OutputRecords[index] == record) return true;

            m_OutputRecords[index] = record;

			IsDirty = true;
			return true;
		}

		public override Connection AddOutput(Connection connection)
		{
			// An existing output is returned without adding extra slots, which keeps the lists
			// aligned.
			if(Output.Contains(connection)) return connection;
            // A name and an empty record slot are appended only when the base accepts the
            // connection. Otherwise null is returned.
            if (base.AddOutput(connection) == connection) 
            {	
                m_OutputNames.Add(UniqueOutputName);
                m_OutputRecords.Add(null);
                return connection;
            }
            return null;
		}

		public override bool RemoveOutput(Connection connection)
		{
			// The index is read before the base removes the connection, since afterwards IndexOf
			// would return -1.
			int index = Output.IndexOf(connection);
			if(base.RemoveOutput(connection))
			{ 
				m_OutputNames.RemoveAt(index);
				m_OutputRecords.RemoveAt(index);
				return true;
			}
			return false;
		}
		
		public override bool MoveBack(Connection connection)
		{
			// The index is taken before the base moves the connection. The same move is then
			// replayed on both lists.
			int index = Output.IndexOf(connection); 
			if(!base.MoveBack(connection)) return false; 

            string name = m_OutputNames[index];
            Record record = m_OutputRecords[index];

			m_OutputNames.RemoveAt(index);
			m_OutputRecords.RemoveAt(index);

			// Moving back wraps: for [A,B,C], moving A gives [B,C,A], and moving C gives [A,C,B].
			if(index == 0)
			{
                m_OutputNames.Add(name);
                m_OutputRecords.Add(record);
			}
			else 
			{
                m_OutputNames.Insert(index - 1, name);
                m_OutputRecords.Insert(index - 1, record);
			}

            return true;
		}

		public override bool MoveForward(Connection connection)
		{
			int index = Output.IndexOf(connection);
			if(!base.MoveForward(connection)) return false;

            string name = m_OutputNames[index];
            Record record = m_OutputRecords[index];

			m_OutputNames.RemoveAt(index);
			m_OutputRecords.RemoveAt(index);

			// After the removal the count is one less, so index == count means the entry was last.
			// It wraps to the front: moving C in [A,B,C] gives [C,A,B].
			if(index == m_OutputNames.Count)
			{
				m_OutputNames.Insert(0, name);
                m_OutputRecords.Insert(0, record);
			}
			else 
			{
                m_OutputNames.Insert(index + 1, name);
                m_OutputRecords.Insert(index + 1, record);
			}

            IsDirty = true;
            return true;
		}

		public override bool ReplaceReferences(Asset original, Asset replacement)
		{
			// Only a Record or null may replace. Null clears the matching slots, and the result
			// tells whether any slot changed.
			if(original == null || (replacement != null && !(replacement is Record))) return false;
			bool dirty = false;
			for(int i = 0; i < m_OutputRecords.Count; i++)
			{
				if(m_OutputRecords[i] == original) 
				{
					m_OutputRecords[i] = replacement as Record;
					dirty = true;
				}
			}
			return dirty;
		} 

		public override string Description
		{
			get
			{
				return
@"When ticked, a standard Priority Selector will query the agent for the highest priority of its outgoing connections. The connection corresponding to the returned id will then be ticked by the Priority Selector and its return value passed on.

Priority Selectors driven by Records will in stead get the values of the specified Records from the currently set collection, ticking the connection corresponding to the highest of these. If no collection is set, Failure is returned.

If the ticked connection returns Running, then the Priority Selector will not re-query priority on next tick.

If a priority query returns the Unknown priority id or an id outside the queried set, the Priority Selector will return Failure.";
			}
		}
	}
}
