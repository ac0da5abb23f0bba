/*
 * Holds a design's trees, agent blueprints, records and collections in serialised lists, plus name
 * caches that exist only in memory. The Add methods append an object only when it is not already
 * listed, and mark the library dirty when they do. Around writing, every tree is packed first and
 * unpacked afterwards. After reading, each tree is unpacked and its action and context names are
 * rebuilt with UpdateStrings, which is the only way those caches are filled.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using ProtoBuf;

namespace Behave.Assets
{
	/// <summary>
	/// Root of a design: the trees, agent blueprints, records and collections saved together.
	/// </summary>
	[ProtoContract(Name = @"Library")]
	internal class Library : Asset
	{
		/// <summary>
		/// The first name suggested from this prefix is "NewTree1".
		/// </summary>
		private const string kTreeNamePrefix = "NewTree";
		private const string kRecordNamePrefix = "NewRecord";

		public Library()
		{
			// Stands in for "no record" in priority selector outputs while saving (Tree.Pack).
			m_NullRecord = new Record();
			// The null record gets a name and library like any record but is never added to
			// m_Records, so it is absent from Records and from unique-name checks.
			m_NullRecord.m_Name = "NullRecord";
			m_NullRecord.m_Library = this;
		}

		// An identifier for generated code: only letters, digits and '_' are kept, a leading digit
		// gets a '_' ("2 walk!" gives "_2walk").
		public static string CleanName(string name)
		{
			StringBuilder clean = new StringBuilder();
			// A null name is treated as empty, and a name of only punctuation such as "!!" also
			// gives "".
			foreach (char c in name ?? string.Empty)
				if (char.IsLetterOrDigit(c) || c == '_') clean.Append(c);
			if (clean.Length > 0 && char.IsDigit(clean[0])) clean.Insert(0, '_');
			return clean.ToString();
		}

		// Each '/'-separated part is cleaned and empty parts dropped ("A/ b c//d" gives "A/bc/d").
		public static string CleanPathName(string name)
		{
			// A path made only of separators, such as "//", gives "".
			return string.Join("/", (name ?? string.Empty).Split('/').Select(part => CleanName(part)).Where(part => part.Length > 0).ToArray());
		}

		public ReadOnlyCollection<Tree> Trees { get { return m_Trees.AsReadOnly(); } }
		public ReadOnlyCollection<Record> Records { get { return m_Records.AsReadOnly(); } }
		public ReadOnlyCollection<Collection> Collections { get { return m_Collections.AsReadOnly(); } }

		public Tree Add(Tree tree)
		{
			// A tree already in the list is returned unchanged and does not mark the library
			// dirty.
			if (!m_Trees.Contains(tree)) { m_Trees.Add(tree); IsDirty = true; }
			return tree;
		}

		public Record Add(Record record)
		{
			if (!m_Records.Contains(record)) { m_Records.Add(record); IsDirty = true; }
			return record;
		}

		public Collection Add(Collection collection)
		{
			// The back-reference is set before the duplicate check, so it is set even for a
			// collection already listed.
			collection.m_Library = this;
			if (!m_Collections.Contains(collection)) { m_Collections.Add(collection); IsDirty = true; }
			return collection;
		}

		public AgentBlueprint Add(AgentBlueprint blueprint)
		{
			if (!m_AgentBlueprints.Contains(blueprint)) { m_AgentBlueprints.Add(blueprint); IsDirty = true; }
			return blueprint;
		}

		public string UniqueTreeName { get { return GetUniqueTreeName(kTreeNamePrefix); } }
		public string UniqueRecordName { get { return GetUniqueRecordName(kRecordNamePrefix); } }

		// The first of prefix1, prefix2, ... that is not in use.
		public string GetUniqueTreeName(string prefix)
		{
			// Gaps are filled: with only "NewTree2" in use, "NewTree1" is returned.
			int id = 1;
			while (m_Trees.Any(tree => tree.Name == prefix + id)) ++id;
			return prefix + id;
		}

		public string GetUniqueRecordName(string prefix)
		{
			int id = 1;
			while (m_Records.Any(record => record.Name == prefix + id)) ++id;
			return prefix + id;
		}

		public int TreeID(Tree tree)
		{
			// The ID is the tree's position in the list, and -1 for a tree not in this library.
			return m_Trees.IndexOf(tree);
		}

		// The names the generated code gives actions and contexts: the mandatory ones plus those the
		// trees use, as last refreshed by UpdateStrings.
		public IEnumerable<string> ActionNames { get { return m_MandatoryActions.Union(m_ActionNames.Strings); } }
		/// <summary>
		/// Union drops duplicates, so a mandatory name that a tree also uses appears once.
		/// </summary>
		public IEnumerable<string> ContextNames { get { return m_MandatoryContexts.Union(m_ContextNames.Strings); } }

		public void UpdateStrings(Tree tree)
		{
			// The tree's old references are dropped first, so components no longer in it stop
			// holding names, and Cleanup then deletes names nothing refers to.
			m_ActionNames.RemoveRange(m_ActionNames.References.Where(component => component.Tree == tree));
			m_ContextNames.RemoveRange(m_ContextNames.References.Where(component => component.Tree == tree));
			foreach (Component component in tree.Components)
			{
				if (component is Action) m_ActionNames.UpdateReference(component, ((Action)component).Name);
				// Components with an empty context add nothing to the context names.
				if (component.Context.Length > 0) m_ContextNames.UpdateReference(component, component.Context);
			}
			m_ActionNames.Cleanup();
			m_ContextNames.Cleanup();
		}

		[ProtoBeforeSerialization]
		internal void OnPreSerialization() { foreach (Tree tree in m_Trees) tree.Pack(); }
		[ProtoAfterSerialization]
		internal void OnPostSerialization() { foreach (Tree tree in m_Trees) tree.Unpack(); }
		/// <summary>
		/// Unpacking comes before UpdateStrings because the caches are not serialised and are
		/// rebuilt from each tree's components.
		/// </summary>
		[ProtoAfterDeserialization]
		internal void OnDeserialized() { foreach (Tree tree in m_Trees) { tree.Unpack(); UpdateStrings(tree); } }

		// Serialised data
		[ProtoMember(1, Name = @"Trees", AsReference = true)] internal List<Tree> m_Trees = new List<Tree>();
		[ProtoMember(2, Name = @"AgentBlueprints", AsReference = true)] internal List<AgentBlueprint> m_AgentBlueprints = new List<AgentBlueprint>();
		/// <summary>
		/// Mandatory names appear in ActionNames and ContextNames even when no tree uses them.
		/// </summary>
		[ProtoMember(3, Name = @"MandatoryActions")] internal List<string> m_MandatoryActions = new List<string>();
		[ProtoMember(4, Name = @"MandatoryContexts")] internal List<string> m_MandatoryContexts = new List<string>();
		[ProtoMember(5, Name = @"DebuggerSettings")] internal DebuggerSettings m_DebuggerSettings = new DebuggerSettings();
		[ProtoMember(6, Name = @"Records", AsReference = true)] internal List<Record> m_Records = new List<Record>();
		[ProtoMember(7, Name = @"Collections", AsReference = true)] internal List<Collection> m_Collections = new List<Collection>();
		/// <summary>
		/// Stored as a reference, so priority selector outputs that point at it read back as this
		/// same object.
		/// </summary>
		[ProtoMember(8, Name = @"NullRecord", AsReference = true)] internal Record m_NullRecord;

		// Unserialised data
		private StringReferenceCache<Component> m_ActionNames = new StringReferenceCache<Component>();
		private StringReferenceCache<Component> m_ContextNames = new StringReferenceCache<Component>();
	}
}
