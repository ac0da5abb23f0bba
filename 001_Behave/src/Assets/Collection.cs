using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ProtoBuf;

#pragma warning disable 1591

namespace Behave.Assets {
	/// <summary>
	/// The <see cref="Collection"/> class represents a collection of <see cref="Record"/> objects
	/// serializable in a <see cref="Library"/>.
	/// </summary>
	[ProtoContract (Name = @"Collection")]
	class Collection: Asset
	{
		#region Fields
		/// <summary/>
		[ProtoMember (1, Name = @"Library", AsReference = true)]
		internal Library	m_Library;
		/// <summary/>
		[ProtoMember (2, Name = @"Name")]
		internal string	m_Name;
		/// <summary/>
		[ProtoMember (3, Name = @"Records", AsReference = true)]
		internal List<Record>	m_Records = new List<Record> ();
		#endregion Fields
		#region Constructors
		/// <summary>
		/// Constructor used only for <see cref="ProtoBuf"/> serialization/deserialization.
		/// </summary>
		internal			Collection() {}
		/// <summary>
		/// Instantiates a <see cref="Collection"/> with the specified name.
		/// </summary>
		/// <param name="name">Name of the <see cref="Collection"/>.</param>
		/// <originalname>Collection</originalname>
		public				Collection(string name)
		{
			m_Name = name;
		}
		/// <summary>
		/// Creates a copy of the specified <see cref="Collection"/> and adds it to the specified
		/// <see cref="Library"/> object.
		/// </summary>
		/// <param name="original"><see cref="Collection"/> to duplicate.</param>
		/// <param name="library">Asset library to add the new <see cref="Collection"/> object to.</param>
		/// <originalname>Collection</originalname>
		public				Collection( string name, Collection original, Library library )
		{
			m_Name = name;
			// Records are shared with the original, not copied.
			m_Records.AddRange (original.Records);
			m_Library = library;
			library.Add (this);
		}
		#endregion Constructors
		#region Properties
		/// <summary>
		/// Gets or sets the name of the <see cref="Collection"/>.
		/// </summary>
		public string Name
		{
			get { return m_Name; }
			set
			{
				if (m_Name == value)
					return;
				m_Name = Library.CleanName (value);
				IsDirty = true;
			}
		}
		/// <summary>
		/// Gets whether this <see cref="Collection"/> and the <see cref="Record"/> objects contained
		/// in it are valid.
		/// </summary>
		public bool Valid
		{
			get
			{
				// An empty collection counts as valid.
				foreach (Record record in Records)
				{
					if (!record.Valid)
						return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Returns the index of this <see cref="Collection"/> in the <see cref="Library"/> which
		/// contains this object.
		/// </summary>
		/// <remarks>
		/// Because <see cref="Collection"/> objects can be adding to and removed from
		/// <see cref="Library"/> objects, the index returned by this property can change
		/// in the future.
		/// </remarks>
		public int ID
		{
			// The ID is derived from the current list position, so it returns -1 once the
			// collection is removed from its library.
			get {return m_Library.Collections.IndexOf (this); }
		}
		#endregion Properties
		#region Records
		/// <summary/>
		public ReadOnlyCollection<Record>	Records
		{
			get { return m_Records.AsReadOnly(); }
		}
		/// <summary/>
		public Record Add(Record record)
		{
			// A null record is ignored and returned unchanged, without marking the collection
			// dirty.
			if (record == null)
				return record;

			if (m_Records.Contains (record))
				return record;
			m_Records.Add (record);
			IsDirty = true;
			return record;
		}
		/// <summary/>
		public bool Remove(Record record)
		{
			if (!m_Records.Contains (record))
				return false;
			m_Records.Remove (record);
			IsDirty = true;
			return true;
		}
		#endregion Records
		public override string ToString()
		{
			return m_Name;
		}
	}
}
