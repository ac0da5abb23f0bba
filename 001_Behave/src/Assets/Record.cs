/*
 * Base for named assets kept in a Library, with fields, utility graphs and utility curves as
 * protobuf subtypes. The constructors register each record with its library, and ID is its
 * position in the library's record list. Copy finds the subclass's constructor taking a string,
 * its own type and a Library, and invokes it by reflection. The reference methods report no
 * references unless a subclass overrides them, and the base record is always valid.
 */
using System;
using System.Collections.Generic; 
using System.Linq;
using ProtoBuf;

namespace Behave.Assets
{
	[ProtoContract(Name = @"Record")]
	[ProtoInclude(101, typeof(Field))]
	[ProtoInclude(102, typeof(UtilityGraph))]
	[ProtoInclude(103, typeof(UtilityCurve))]
	internal partial class Record
	: Asset
	{ 
		[ProtoMember(1, Name = @"Library", AsReference = true)]
		internal Library m_Library;
		
		[ProtoMember(2, Name = @"Name")]
		internal string m_Name = "NewRecord";

		[ProtoMember(3, Name = @"Comment")]
		internal string m_Comment = string.Empty;
		
		// protobuf only
		internal Record() : base() { }

		public Record(string name, Library library) : base()
		{
			m_Name = name;
			m_Library = library;
            library.Add(this);
		}
		
		public Record(string name, Record original, Library library) : base()
		{
			// The name comes from the original, made unique when the library already has a record
			// with that name.
			m_Name = library.Records.Any(t => t.Name == original.Name)
				? library.GetUniqueRecordName(original.Name)
				: original.Name;
			m_Library = library;
            library.Add(this);
		}
		
        public static Record Copy(string newName, Record original, Library library)
        {
			// If the runtime type lacks a constructor of that shape, GetConstructor yields null
			// and the call fails.
			return (Record)original.GetType().GetConstructor(new Type[] { typeof(string), original.GetType(), typeof(Library) }).Invoke(new object[] { newName, original, library });
        }

		public Library Library
		{
            get { return m_Library; } 
		}
		
		public int ID
		{
            // A record no longer in its library's list gets -1.
            get { return m_Library.Records.IndexOf(this); } 
		}

		public string Name
        {
            get { return m_Name; }
			set 
			{
				// Names already used by a record in the library are refused, checked against the
				// raw value. The stored name is then cleaned with CleanPathName.
				if(value == m_Name || m_Library.Records.Any(t => t.Name == value)) return;
				m_Name = Behave.Assets.Library.CleanPathName(value);
				IsDirty = true;
			}
        }
		
		public string Comment
        {
            get { return m_Comment; }
			set 
			{
				if(m_Comment == value) return;
				m_Comment = value;
				IsDirty = true;
			}
        }
		
        public virtual bool Valid
        {
            get { return true; }
        }
		
		public virtual bool References(Record record)
		{
			return false;
		}
		
		public virtual bool RemoveReferences(Record record)
		{
			return false;
		}
		
		public virtual bool ReplaceReferences(Record original, Record replacement)
		{
			return false;
		}
		
		public virtual void CollectDependencies(HashSet<Record> dependencies)
		{
		}
		
		public override string ToString()
		{
			return Name;
		}
	}
}
