/*
 * Converts behaviour-tree debugger messages and asset objects to and from the protobuf wire format
 * with protobuf-net, as part of a TypeModel. Each Write method first checks that the object's
 * runtime type matches exactly. It then emits the fields in ascending field-number order, each
 * preceded by a field header. Each Read method loops over field headers until the reader reports
 * the end of the message. It creates the target object on first need and registers it with the
 * reader. It merges each field into that object, appending repeated fields to existing
 * collections. Unknown fields are either kept as extension data or skipped, depending on the type.
 */
using System;
namespace Behave.Debugger
{
    internal sealed partial class Serializer : ProtoBuf.Meta.TypeModel
    {
        /// <summary>
        /// Fills a PrioritySelector from the reader, or builds one when value is null, and merges
        /// into the passed instance otherwise. Field 1 appends output names, field 2 sets the
        /// selector type, and field 3 appends output records. Any other field number is discarded.
        /// The result is never null, even for an empty message.
        /// </summary>
        private static Behave.Assets.PrioritySelector Read(Behave.Assets.PrioritySelector value, ProtoBuf.ProtoReader reader)
        {
            // Holds the decoded enum between the range check and the assignment to m_Type. It is
            // set in every branch that does not throw.
            Behave.Assets.PrioritySelectorType prioritySelectorType = default(Behave.Assets.PrioritySelectorType);
            int num;
            // ReadFieldHeader returns 0 at the end of the current message or sub-message, which
            // ends the loop. Each branch either consumes its field's payload or skips it, so the
            // reader always advances.
            while ((num = reader.ReadFieldHeader()) > 0)
            {
                if (num == 1)
                {
                    // The object is created only when the first field arrives, and again in the
                    // fallback after the loop. A caller-supplied instance is therefore kept and
                    // merged into rather than replaced.
                    if (value == null)
                    {
                        Behave.Assets.PrioritySelector result = new Behave.Assets.PrioritySelector();
                        // Registers the fresh instance with the reader before any field is filled
                        // in. This lets reference-tracked objects read later resolve back to it.
                        ProtoBuf.ProtoReader.NoteObject(result, reader);
                        value = result;
                    }
                    Behave.Assets.PrioritySelector prioritySelector = value;
                    // outputNames2 keeps the original reference so the code can tell afterwards
                    // whether a new list had to be allocated.
                    var outputNames = prioritySelector.m_OutputNames;
                    var outputNames2 = outputNames;
                    if (outputNames == null)
                    {
                        outputNames = new System.Collections.Generic.List<string>();
                    }
                    int field = reader.FieldNumber;
                    // A repeated string field arrives as one header per element. The first header
                    // was already consumed by the loop above, so the body runs once before
                    // TryReadFieldHeader checks for another header with the same number.
                    // Consecutive elements are gathered in a single pass, and a header for a
                    // different field is left for the outer loop.
                    do
                    {
                        outputNames.Add(reader.ReadString());
                    } while (reader.TryReadFieldHeader(field));
                    object obj;
                    // The field is reassigned only when a new list was created because
                    // m_OutputNames was null. An existing list was appended to in place. For
                    // example, if m_OutputNames is ["a"] and the stream holds "b" and "c" for
                    // field 1, the same list object ends as ["a","b","c"].
                    if (outputNames2 != outputNames)
                    {
                        obj = outputNames;
                    }
                    else
                    {
                        obj = null;
                    }
                    if (obj != null)
                    {
                        prioritySelector.m_OutputNames = outputNames;
                        continue;
                    }
                    continue;
                }
                else if (num == 2)
                {
                    if (value == null)
                    {
                        Behave.Assets.PrioritySelector result2 = new Behave.Assets.PrioritySelector();
                        ProtoBuf.ProtoReader.NoteObject(result2, reader);
                        value = result2;
                    }
                    Behave.Assets.PrioritySelector prioritySelector2 = value;
                    // Maps the raw integer onto PrioritySelectorType: 0 becomes Standard and 1
                    // becomes Record.
                    int num2 = reader.ReadInt32();
                    if (num2 != 0)
                    {
                        if (num2 != 1)
                        {
                            // Any other integer, for example 2 or -1, is rejected through the
                            // reader's enum exception rather than being cast into an undefined
                            // enum value.
                            reader.ThrowEnumException(typeof(Behave.Assets.PrioritySelectorType), num2);
                        }
                        else
                        {
                            prioritySelectorType = Behave.Assets.PrioritySelectorType.Record;
                        }
                    }
                    else
                    {
                        prioritySelectorType = Behave.Assets.PrioritySelectorType.Standard;
                    }
                    prioritySelector2.m_Type = prioritySelectorType;
                    continue;
                }
                else if (num == 3)
                {
                    if (value == null)
                    {
                        Behave.Assets.PrioritySelector result3 = new Behave.Assets.PrioritySelector();
                        ProtoBuf.ProtoReader.NoteObject(result3, reader);
                        value = result3;
                    }
                    Behave.Assets.PrioritySelector prioritySelector3 = value;
                    // Same merge rule as the output names: records are appended to an existing
                    // m_OutputRecords, and a new list is stored only when the field was null.
                    var outputRecords = prioritySelector3.m_OutputRecords;
                    var outputRecords2 = outputRecords;
                    if (outputRecords == null)
                    {
                        outputRecords = new System.Collections.Generic.List<Behave.Assets.Record>();
                    }
                    int field2 = reader.FieldNumber;
                    do
                    {
                        // Each record is read as a net object with the AsReference and
                        // UseConstructor options and the key 36 as given. When the stream refers
                        // to the same record twice, both entries in the list resolve to the same
                        // instance instead of two copies.
                        outputRecords.Add((Behave.Assets.Record)ProtoBuf.BclHelpers.ReadNetObject(null, reader, 36, typeof(Behave.Assets.Record), ProtoBuf.BclHelpers.NetObjectOptions.AsReference | ProtoBuf.BclHelpers.NetObjectOptions.UseConstructor));
                    } while (reader.TryReadFieldHeader(field2));
                    object obj2;
                    if (outputRecords2 != outputRecords)
                    {
                        obj2 = outputRecords;
                    }
                    else
                    {
                        obj2 = null;
                    }
                    if (obj2 != null)
                    {
                        prioritySelector3.m_OutputRecords = outputRecords;
                        continue;
                    }
                    continue;
                }
                else
                {
                    // Field numbers other than 1, 2 and 3 land here. The object is still created
                    // so that the method returns an instance.
                    if (value == null)
                    {
                        Behave.Assets.PrioritySelector result4 = new Behave.Assets.PrioritySelector();
                        ProtoBuf.ProtoReader.NoteObject(result4, reader);
                        value = result4;
                    }
                    // Unknown fields are dropped rather than stored as extension data, so they are
                    // lost if this selector is written out again.
                    reader.SkipField();
                }
            }
            // Reached with value still null only when the message had no fields at all. A fresh,
            // registered, default selector is returned in that case.
            if (value == null)
            {
                Behave.Assets.PrioritySelector result5 = new Behave.Assets.PrioritySelector();
                ProtoBuf.ProtoReader.NoteObject(result5, reader);
                value = result5;
            }
            return value;
        }

        /// <summary>
        /// Writes an AddAgent as field 1, ID, followed by field 2, Name. Any extension data
        /// captured when the message was read is appended after them.
        /// </summary>
        private static void Write(Behave.Assets.AddAgent message, ProtoBuf.ProtoWriter writer)
        {
            // Only the exact AddAgent type is accepted. A subclass instance throws before anything
            // is written, because fields a subclass adds would not be serialized here.
            if (message.GetType() != typeof(Behave.Assets.AddAgent))
            {
                ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Behave.Assets.AddAgent), message.GetType());
            }
            int id = message.ID;
            // ID is written unconditionally, so an ID of 0 still produces a header and a one-byte
            // varint.
            ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
            ProtoBuf.ProtoWriter.WriteInt32(id, writer);
            string name = message.Name;
            // A null Name is omitted entirely. On reading, the target keeps whatever Name it
            // already had.
            if (name != null)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, writer);
                ProtoBuf.ProtoWriter.WriteString(name, writer);
            }
            // Re-emits unknown fields that Read stored on the message, so data from a newer sender
            // survives a read-then-write round trip.
            ProtoBuf.ProtoWriter.AppendExtensionData(message, writer);
        }

        /// <summary>
        /// Reads an AddAgent field by field, creating the object on first need. Unknown field
        /// numbers are kept as extension data instead of being discarded.
        /// </summary>
        private static Behave.Assets.AddAgent Read(Behave.Assets.AddAgent value, ProtoBuf.ProtoReader reader)
        {
            int num;
            while ((num = reader.ReadFieldHeader()) > 0)
            {
                if (num == 1)
                {
                    if (value == null)
                    {
                        Behave.Assets.AddAgent result = new Behave.Assets.AddAgent();
                        ProtoBuf.ProtoReader.NoteObject(result, reader);
                        value = result;
                    }
                    // A later occurrence of field 1 overwrites an earlier one, so the last ID in
                    // the stream wins.
                    value.ID = reader.ReadInt32();
                    continue;
                }
                if (num == 2)
                {
                    if (value == null)
                    {
                        Behave.Assets.AddAgent result2 = new Behave.Assets.AddAgent();
                        ProtoBuf.ProtoReader.NoteObject(result2, reader);
                        value = result2;
                    }
                    Behave.Assets.AddAgent addAgent = value;
                    string text = reader.ReadString();
                    // A string is assigned only when ReadString yields a non-null value, so an
                    // existing Name is never replaced by null.
                    if (text != null)
                    {
                        addAgent.Name = text;
                        continue;
                    }
                    continue;
                }
                else
                {
                    if (value == null)
                    {
                        Behave.Assets.AddAgent result3 = new Behave.Assets.AddAgent();
                        ProtoBuf.ProtoReader.NoteObject(result3, reader);
                        value = result3;
                    }
                    // Stores the unrecognised field on the message so that the matching Write can
                    // append it again through AppendExtensionData.
                    reader.AppendExtensionData(value);
                }
            }
            // An empty message still yields a new, registered AddAgent with default values instead
            // of null.
            if (value == null)
            {
                Behave.Assets.AddAgent result4 = new Behave.Assets.AddAgent();
                ProtoBuf.ProtoReader.NoteObject(result4, reader);
                value = result4;
            }
            return value;
        }

        /// <summary>
        /// Writes field 1, ID, followed by every element of TreeIDs as field 2.
        /// </summary>
        private static void Write(Behave.Assets.AddAgentTrees message, ProtoBuf.ProtoWriter writer)
        {
            if (message.GetType() != typeof(Behave.Assets.AddAgentTrees))
            {
                ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Behave.Assets.AddAgentTrees), message.GetType());
            }
            int id = message.ID;
            ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
            ProtoBuf.ProtoWriter.WriteInt32(id, writer);
            int[] treeIDs = message.TreeIDs;
            if (treeIDs != null)
            {
                int[] array = treeIDs;
                // Elements are written unpacked, with one header and one varint per ID, in array
                // order. A null TreeIDs writes nothing for field 2, and an empty array writes the
                // same nothing.
                for (int i = 0; i < array.Length; i++)
                {
                    int v = array[i];
                    ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Variant, writer);
                    ProtoBuf.ProtoWriter.WriteInt32(v, writer);
                }
            }
            ProtoBuf.ProtoWriter.AppendExtensionData(message, writer);
        }

        /// <summary>
        /// Reads an AddAgentTrees message. The repeated TreeIDs field can arrive in either protobuf
        /// encoding, and its values are appended to any IDs the object already holds.
        /// </summary>
        private static Behave.Assets.AddAgentTrees Read(Behave.Assets.AddAgentTrees value, ProtoBuf.ProtoReader reader)
        {
            int num;
            while ((num = reader.ReadFieldHeader()) > 0)
            {
                if (num == 1)
                {
                    if (value == null)
                    {
                        Behave.Assets.AddAgentTrees result = new Behave.Assets.AddAgentTrees();
                        ProtoBuf.ProtoReader.NoteObject(result, reader);
                        value = result;
                    }
                    value.ID = reader.ReadInt32();
                    continue;
                }
                if (num == 2)
                {
                    if (value == null)
                    {
                        Behave.Assets.AddAgentTrees result2 = new Behave.Assets.AddAgentTrees();
                        ProtoBuf.ProtoReader.NoteObject(result2, reader);
                        value = result2;
                    }
                    Behave.Assets.AddAgentTrees addAgentTrees = value;
                    int[] treeIDs = addAgentTrees.TreeIDs;
                    // New values are collected in a temporary list first, because an int array
                    // cannot grow in place.
                    int[] array = null;
                    System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
                    // A length-delimited wire type means the packed form, where all IDs sit in one
                    // block. Any other wire type means one header per ID, which is the form the
                    // Write above produces.
                    if (reader.WireType != ProtoBuf.WireType.String)
                    {
                        int field = reader.FieldNumber;
                        do
                        {
                            list.Add(reader.ReadInt32());
                        } while (reader.TryReadFieldHeader(field));
                    }
                    else
                    {
                        // The packed block is entered as a sub-item. HasSubValue stays true until
                        // the block's length is used up, and EndSubItem returns the reader to the
                        // enclosing message.
                        ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
                        while (ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, reader))
                        {
                            list.Add(reader.ReadInt32());
                        }
                        ProtoBuf.ProtoReader.EndSubItem(token, reader);
                    }
                    // The existing length counts as 0 when TreeIDs is null.
                    int[] array2 = treeIDs;
                    int num2;
                    if (treeIDs == null)
                    {
                        num2 = 0;
                    }
                    else
                    {
                        num2 = array2.Length;
                    }
                    int num3 = num2;
                    // Builds a fresh array of the old values followed by the new ones. For
                    // example, an existing [4, 7] plus a packed block holding 9 gives a new array
                    // [4, 7, 9] stored back on TreeIDs.
                    array = new int[num3 + list.Count];
                    if (num3 != 0)
                    {
                        treeIDs.CopyTo(array, 0);
                    }
                    list.CopyTo(array, num3);
                    int[] array3 = array;
                    if (array != null)
                    {
                        addAgentTrees.TreeIDs = array3;
                        continue;
                    }
                    continue;
                }
                else
                {
                    if (value == null)
                    {
                        Behave.Assets.AddAgentTrees result3 = new Behave.Assets.AddAgentTrees();
                        ProtoBuf.ProtoReader.NoteObject(result3, reader);
                        value = result3;
                    }
                    reader.AppendExtensionData(value);
                }
            }
            if (value == null)
            {
                Behave.Assets.AddAgentTrees result4 = new Behave.Assets.AddAgentTrees();
                ProtoBuf.ProtoReader.NoteObject(result4, reader);
                value = result4;
            }
            return value;
        }

        /// <summary>
        /// Writes the two integers TreeID and ComponentID as fields 1 and 2, each written even when
        /// it is 0, followed by any stored extension data.
        /// </summary>
        private static void Write(Behave.Assets.AddBreakPoint message, ProtoBuf.ProtoWriter writer)
        {
            if (message.GetType() != typeof(Behave.Assets.AddBreakPoint))
            {
                ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Behave.Assets.AddBreakPoint), message.GetType());
            }
            int treeID = message.TreeID;
            ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
            ProtoBuf.ProtoWriter.WriteInt32(treeID, writer);
            int componentID = message.ComponentID;
            ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Variant, writer);
            ProtoBuf.ProtoWriter.WriteInt32(componentID, writer);
            ProtoBuf.ProtoWriter.AppendExtensionData(message, writer);
        }

        /// <summary>
        /// Reads TreeID from field 1 and ComponentID from field 2, with the last occurrence of each
        /// winning. Any other field number is kept as extension data.
        /// </summary>
        private static Behave.Assets.AddBreakPoint Read(Behave.Assets.AddBreakPoint value, ProtoBuf.ProtoReader reader)
        {
            int num;
            while ((num = reader.ReadFieldHeader()) > 0)
            {
                if (num == 1)
                {
                    if (value == null)
                    {
                        Behave.Assets.AddBreakPoint result = new Behave.Assets.AddBreakPoint();
                        ProtoBuf.ProtoReader.NoteObject(result, reader);
                        value = result;
                    }
                    value.TreeID = reader.ReadInt32();
                    continue;
                }
                if (num == 2)
                {
                    if (value == null)
                    {
                        Behave.Assets.AddBreakPoint result2 = new Behave.Assets.AddBreakPoint();
                        ProtoBuf.ProtoReader.NoteObject(result2, reader);
                        value = result2;
                    }
                    value.ComponentID = reader.ReadInt32();
                    continue;
                }
                else
                {
                    if (value == null)
                    {
                        Behave.Assets.AddBreakPoint result3 = new Behave.Assets.AddBreakPoint();
                        ProtoBuf.ProtoReader.NoteObject(result3, reader);
                        value = result3;
                    }
                    reader.AppendExtensionData(value);
                }
            }
            if (value == null)
            {
                Behave.Assets.AddBreakPoint result4 = new Behave.Assets.AddBreakPoint();
                ProtoBuf.ProtoReader.NoteObject(result4, reader);
                value = result4;
            }
            return value;
        }

        /// <summary>
        /// Writes an AddCollection: ID (1), Name (2), raw AssetData bytes (3), each record ID as an
        /// unpacked field 4, and each record name as field 5. Extension data follows them.
        /// </summary>
        private static void Write(Behave.Assets.AddCollection message, ProtoBuf.ProtoWriter writer)
        {
            if (message.GetType() != typeof(Behave.Assets.AddCollection))
            {
                ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Behave.Assets.AddCollection), message.GetType());
            }
            int id = message.ID;
            ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
            ProtoBuf.ProtoWriter.WriteInt32(id, writer);
            string name = message.Name;
            if (name != null)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, writer);
                ProtoBuf.ProtoWriter.WriteString(name, writer);
            }
            // AssetData is written as a length-prefixed byte block. A null array omits field 3,
            // while an empty array writes a header with length 0.
            byte[] assetData = message.AssetData;
            if (assetData != null)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.String, writer);
                ProtoBuf.ProtoWriter.WriteBytes(assetData, writer);
            }
            int[] recordIDs = message.RecordIDs;
            if (recordIDs != null)
            {
                int[] array = recordIDs;
                // One field-4 header per record ID, so a 3-element array produces three separate
                // varint fields.
                for (int i = 0; i < array.Length; i++)
                {
                    int v = array[i];
                    ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.Variant, writer);
                    ProtoBuf.ProtoWriter.WriteInt32(v, writer);
                }
            }
            string[] recordNames = message.RecordNames;
            if (recordNames != null)
            {
                string[] array2 = recordNames;
                for (int i = 0; i < array2.Length; i++)
                {
                    string text = array2[i];
                    // Null entries are skipped, so the parallel arrays can come back with
                    // different lengths. For example, RecordIDs [1, 2, 3] with RecordNames ["a",
                    // null, "c"] reads back as names ["a","c"] against three IDs.
                    if (text != null)
                    {
                        ProtoBuf.ProtoWriter.WriteFieldHeader(5, ProtoBuf.WireType.String, writer);
                        ProtoBuf.ProtoWriter.WriteString(text, writer);
                    }
                }
            }
            ProtoBuf.ProtoWriter.AppendExtensionData(message, writer);
        }

        /// <summary>
        /// Reads an AddCollection, merging each field into the existing or newly created object.
        /// Repeated IDs and names are appended to the arrays the object already holds.
        /// </summary>
        private static Behave.Assets.AddCollection Read(Behave.Assets.AddCollection value, ProtoBuf.ProtoReader reader)
        {
            int num;
            while ((num = reader.ReadFieldHeader()) > 0)
            {
                if (num == 1)
                {
                    if (value == null)
                    {
                        Behave.Assets.AddCollection result = new Behave.Assets.AddCollection();
                        ProtoBuf.ProtoReader.NoteObject(result, reader);
                        value = result;
                    }
                    value.ID = reader.ReadInt32();
                    continue;
                }
                if (num == 2)
                {
                    if (value == null)
                    {
                        Behave.Assets.AddCollection result2 = new Behave.Assets.AddCollection();
                        ProtoBuf.ProtoReader.NoteObject(result2, reader);
                        value = result2;
                    }
                    Behave.Assets.AddCollection addCollection = value;
                    string text = reader.ReadString();
                    if (text != null)
                    {
                        addCollection.Name = text;
                        continue;
                    }
                    continue;
                }
                else if (num == 3)
                {
                    if (value == null)
                    {
                        Behave.Assets.AddCollection result3 = new Behave.Assets.AddCollection();
                        ProtoBuf.ProtoReader.NoteObject(result3, reader);
                        value = result3;
                    }
                    Behave.Assets.AddCollection addCollection2 = value;
                    // AppendBytes adds the new block to the end of the existing AssetData. For
                    // example, 3 bytes already present plus a 2-byte field give a 5-byte array, so
                    // a repeated field 3 concatenates rather than replaces.
                    byte[] array = ProtoBuf.ProtoReader.AppendBytes(value.AssetData, reader);
                    if (array != null)
                    {
                        addCollection2.AssetData = array;
                        continue;
                    }
                    continue;
                }
                else if (num == 4)
                {
                    if (value == null)
                    {
                        Behave.Assets.AddCollection result4 = new Behave.Assets.AddCollection();
                        ProtoBuf.ProtoReader.NoteObject(result4, reader);
                        value = result4;
                    }
                    Behave.Assets.AddCollection addCollection3 = value;
                    // Same array merge as TreeIDs: accepts packed or unpacked IDs, then creates a
                    // new array of the old IDs followed by the new ones.
                    int[] recordIDs = addCollection3.RecordIDs;
                    int[] array2 = null;
                    System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
                    if (reader.WireType != ProtoBuf.WireType.String)
                    {
                        int field = reader.FieldNumber;
                        do
                        {
                            list.Add(reader.ReadInt32());
                        } while (reader.TryReadFieldHeader(field));
                    }
                    else
                    {
                        ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
                        while (ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, reader))
                        {
                            list.Add(reader.ReadInt32());
                        }
                        ProtoBuf.ProtoReader.EndSubItem(token, reader);
                    }
                    int[] array3 = recordIDs;
                    int num2;
                    if (recordIDs == null)
                    {
                        num2 = 0;
                    }
                    else
                    {
                        num2 = array3.Length;
                    }
                    int num3 = num2;
                    array2 = new int[num3 + list.Count];
                    if (num3 != 0)
                    {
                        recordIDs.CopyTo(array2, 0);
                    }
                    list.CopyTo(array2, num3);
                    int[] array4 = array2;
                    if (array2 != null)
                    {
                        addCollection3.RecordIDs = array4;
                        continue;
                    }
                    continue;
                }
                else if (num == 5)
                {
                    if (value == null)
                    {
                        Behave.Assets.AddCollection result5 = new Behave.Assets.AddCollection();
                        ProtoBuf.ProtoReader.NoteObject(result5, reader);
                        value = result5;
                    }
                    Behave.Assets.AddCollection addCollection4 = value;
                    // Names are only ever unpacked, one header per string. The do-while gathers
                    // consecutive field-5 entries before the merge.
                    string[] recordNames = addCollection4.RecordNames;
                    string[] array5 = null;
                    System.Collections.Generic.List<string> list2 = new System.Collections.Generic.List<string>();
                    int field2 = reader.FieldNumber;
                    do
                    {
                        list2.Add(reader.ReadString());
                    } while (reader.TryReadFieldHeader(field2));
                    string[] array6 = recordNames;
                    int num4;
                    if (recordNames == null)
                    {
                        num4 = 0;
                    }
                    else
                    {
                        num4 = array6.Length;
                    }
                    int num5 = num4;
                    // Existing names come first, then the new ones. For example, ["x"] plus "y"
                    // and "z" gives ["x","y","z"].
                    array5 = new string[num5 + list2.Count];
                    if (num5 != 0)
                    {
                        recordNames.CopyTo(array5, 0);
                    }
                    list2.CopyTo(array5, num5);
                    string[] array7 = array5;
                    if (array5 != null)
                    {
                        addCollection4.RecordNames = array7;
                        continue;
                    }
                    continue;
                }
                else
                {
                    if (value == null)
                    {
                        Behave.Assets.AddCollection result6 = new Behave.Assets.AddCollection();
                        ProtoBuf.ProtoReader.NoteObject(result6, reader);
                        value = result6;
                    }
                    // Unrecognised fields are stored on the message as extension data, so the
                    // matching Write re-emits them.
                    reader.AppendExtensionData(value);
                }
            }
            if (value == null)
            {
                Behave.Assets.AddCollection result7 = new Behave.Assets.AddCollection();
                ProtoBuf.ProtoReader.NoteObject(result7, reader);
                value = result7;
            }
            return value;
        }

        /// <summary>
        /// Writes TreeID (1), Name (2, omitted when null), Value (3) and Enabled (4) in that order.
        /// The integers and the flag are always written, including 0 and false.
        /// </summary>
        private static void Write(Behave.Assets.AddOverride message, ProtoBuf.ProtoWriter writer)
        {
            if (message.GetType() != typeof(Behave.Assets.AddOverride))
            {
                ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Behave.Assets.AddOverride), message.GetType());
            }
            int treeID = message.TreeID;
            ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
            ProtoBuf.ProtoWriter.WriteInt32(treeID, writer);
            string name = message.Name;
            if (name != null)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, writer);
                ProtoBuf.ProtoWriter.WriteString(name, writer);
            }
            int value = message.Value;
            ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.Variant, writer);
            ProtoBuf.ProtoWriter.WriteInt32(value, writer);
            // The flag travels as a varint field, which holds 0 or 1 for false or true.
            bool enabled = message.Enabled;
            ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.Variant, writer);
            ProtoBuf.ProtoWriter.WriteBoolean(enabled, writer);
            ProtoBuf.ProtoWriter.AppendExtensionData(message, writer);
        }

        /// <summary>
        /// Reads an AddOverride. The three scalar fields take the last value seen, Name is set only
        /// when the read string is non-null, and unknown fields become extension data.
        /// </summary>
        private static Behave.Assets.AddOverride Read(Behave.Assets.AddOverride value, ProtoBuf.ProtoReader reader)
        {
            int num;
            while ((num = reader.ReadFieldHeader()) > 0)
            {
                if (num == 1)
                {
                    if (value == null)
                    {
                        Behave.Assets.AddOverride result = new Behave.Assets.AddOverride();
                        ProtoBuf.ProtoReader.NoteObject(result, reader);
                        value = result;
                    }
                    value.TreeID = reader.ReadInt32();
                    continue;
                }
                if (num == 2)
                {
                    if (value == null)
                    {
                        Behave.Assets.AddOverride result2 = new Behave.Assets.AddOverride();
                        ProtoBuf.ProtoReader.NoteObject(result2, reader);
                        value = result2;
                    }
                    Behave.Assets.AddOverride addOverride = value;
                    string text = reader.ReadString();
                    if (text != null)
                    {
                        addOverride.Name = text;
                        continue;
                    }
                    continue;
                }
                else if (num == 3)
                {
                    if (value == null)
                    {
                        Behave.Assets.AddOverride result3 = new Behave.Assets.AddOverride();
                        ProtoBuf.ProtoReader.NoteObject(result3, reader);
                        value = result3;
                    }
                    value.Value = reader.ReadInt32();
                    continue;
                }
                else if (num == 4)
                {
                    if (value == null)
                    {
                        Behave.Assets.AddOverride result4 = new Behave.Assets.AddOverride();
                        ProtoBuf.ProtoReader.NoteObject(result4, reader);
                        value = result4;
                    }
                    // ReadBoolean decodes the varint written by WriteBoolean for field 4.
                    value.Enabled = reader.ReadBoolean();
                    continue;
                }
                else
                {
                    if (value == null)
                    {
                        Behave.Assets.AddOverride result5 = new Behave.Assets.AddOverride();
                        ProtoBuf.ProtoReader.NoteObject(result5, reader);
                        value = result5;
                    }
                    reader.AppendExtensionData(value);
                }
            }
            if (value == null)
            {
                Behave.Assets.AddOverride result6 = new Behave.Assets.AddOverride();
                ProtoBuf.ProtoReader.NoteObject(result6, reader);
                value = result6;
            }
            return value;
        }

        /// <summary>
        /// Writes an AddTree: ID (1), Name (2), AssetData bytes (3) and each library action name as
        /// field 4, skipping null names. Extension data follows them.
        /// </summary>
        private static void Write(Behave.Assets.AddTree message, ProtoBuf.ProtoWriter writer)
        {
            if (message.GetType() != typeof(Behave.Assets.AddTree))
            {
                ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Behave.Assets.AddTree), message.GetType());
            }
            int id = message.ID;
            ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
            ProtoBuf.ProtoWriter.WriteInt32(id, writer);
            string name = message.Name;
            if (name != null)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, writer);
                ProtoBuf.ProtoWriter.WriteString(name, writer);
            }
            byte[] assetData = message.AssetData;
            if (assetData != null)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.String, writer);
                ProtoBuf.ProtoWriter.WriteBytes(assetData, writer);
            }
            // The count of names read back can be smaller than the array written, because every
            // null entry is left out.
            string[] libraryActionNames = message.LibraryActionNames;
            if (libraryActionNames != null)
            {
                string[] array = libraryActionNames;
                for (int i = 0; i < array.Length; i++)
                {
                    string text = array[i];
                    if (text != null)
                    {
                        ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.String, writer);
                        ProtoBuf.ProtoWriter.WriteString(text, writer);
                    }
                }
            }
            ProtoBuf.ProtoWriter.AppendExtensionData(message, writer);
        }

        /// <summary>
        /// Reads an AddTree. AssetData bytes are appended to any existing data, and action names
        /// are appended to the existing array.
        /// </summary>
        private static Behave.Assets.AddTree Read(Behave.Assets.AddTree value, ProtoBuf.ProtoReader reader)
        {
            int num;
            while ((num = reader.ReadFieldHeader()) > 0)
            {
                if (num == 1)
                {
                    if (value == null)
                    {
                        Behave.Assets.AddTree result = new Behave.Assets.AddTree();
                        ProtoBuf.ProtoReader.NoteObject(result, reader);
                        value = result;
                    }
                    value.ID = reader.ReadInt32();
                    continue;
                }
                if (num == 2)
                {
                    if (value == null)
                    {
                        Behave.Assets.AddTree result2 = new Behave.Assets.AddTree();
                        ProtoBuf.ProtoReader.NoteObject(result2, reader);
                        value = result2;
                    }
                    Behave.Assets.AddTree addTree = value;
                    string text = reader.ReadString();
                    if (text != null)
                    {
                        addTree.Name = text;
                        continue;
                    }
                    continue;
                }
                else if (num == 3)
                {
                    if (value == null)
                    {
                        Behave.Assets.AddTree result3 = new Behave.Assets.AddTree();
                        ProtoBuf.ProtoReader.NoteObject(result3, reader);
                        value = result3;
                    }
                    Behave.Assets.AddTree addTree2 = value;
                    // As with AddCollection, a repeated or split field 3 is concatenated onto the
                    // existing AssetData rather than overwriting it.
                    byte[] array = ProtoBuf.ProtoReader.AppendBytes(value.AssetData, reader);
                    if (array != null)
                    {
                        addTree2.AssetData = array;
                        continue;
                    }
                    continue;
                }
                else if (num == 4)
                {
                    if (value == null)
                    {
                        Behave.Assets.AddTree result4 = new Behave.Assets.AddTree();
                        ProtoBuf.ProtoReader.NoteObject(result4, reader);
                        value = result4;
                    }
                    Behave.Assets.AddTree addTree3 = value;
                    // The existing LibraryActionNames, which counts as length 0 when null, is
                    // copied into a new array, and the newly read names follow it.
                    string[] libraryActionNames = addTree3.LibraryActionNames;
                    string[] array2 = null;
                    System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
                    int field = reader.FieldNumber;
                    do
                    {
                        list.Add(reader.ReadString());
                    } while (reader.TryReadFieldHeader(field));
                    string[] array3 = libraryActionNames;
                    int num2;
                    if (libraryActionNames == null)
                    {
                        num2 = 0;
                    }
                    else
                    {
                        num2 = array3.Length;
                    }
                    int num3 = num2;
                    array2 = new string[num3 + list.Count];
                    if (num3 != 0)
                    {
                        libraryActionNames.CopyTo(array2, 0);
                    }
                    list.CopyTo(array2, num3);
                    string[] array4 = array2;
                    if (array2 != null)
                    {
                        addTree3.LibraryActionNames = array4;
                        continue;
                    }
                    continue;
                }
                else
                {
                    if (value == null)
                    {
                        Behave.Assets.AddTree result5 = new Behave.Assets.AddTree();
                        ProtoBuf.ProtoReader.NoteObject(result5, reader);
                        value = result5;
                    }
                    reader.AppendExtensionData(value);
                }
            }
            if (value == null)
            {
                Behave.Assets.AddTree result6 = new Behave.Assets.AddTree();
                ProtoBuf.ProtoReader.NoteObject(result6, reader);
                value = result6;
            }
            return value;
        }

        /// <summary>
        /// Writes an AgentBlueprint from its fields: name (1), base class (2) and each supported
        /// tree as a nested net object in field 3. No extension data is appended for this type.
        /// </summary>
        private static void Write(Behave.Assets.AgentBlueprint message, ProtoBuf.ProtoWriter writer)
        {
            if (message.GetType() != typeof(Behave.Assets.AgentBlueprint))
            {
                ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Behave.Assets.AgentBlueprint), message.GetType());
            }
            // The name and base class are written only when they are non-null.
            if (message.m_Name != null)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, writer);
                ProtoBuf.ProtoWriter.WriteString(message.m_Name, writer);
            }
            if (message.m_BaseClass != null)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, writer);
                ProtoBuf.ProtoWriter.WriteString(message.m_BaseClass, writer);
            }
            if (message.m_SupportedTrees != null)
            {
                // Trees are written in list order, each under its own field-3 header.
                using (System.Collections.Generic.List<Behave.Assets.Tree>.Enumerator enumerator = message.m_SupportedTrees.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        Behave.Assets.Tree tree = enumerator.Current;
                        ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.String, writer);
                        // WriteNetObject with AsReference writes a tree that appears more than
                        // once only once in full and refers to it after that. The key 52 is passed
                        // as given and must match the key used by the reader below.
                        ProtoBuf.BclHelpers.WriteNetObject(tree, writer, 52, ProtoBuf.BclHelpers.NetObjectOptions.AsReference | ProtoBuf.BclHelpers.NetObjectOptions.UseConstructor);
                    }
                }
            }
        }

        /// <summary>
        /// Reads an AgentBlueprint. The strings replace existing values only when non-null,
        /// supported trees are appended to the existing list, and unknown fields are discarded.
        /// </summary>
        private static Behave.Assets.AgentBlueprint Read(Behave.Assets.AgentBlueprint value, ProtoBuf.ProtoReader reader)
        {
            int num;
            while ((num = reader.ReadFieldHeader()) > 0)
            {
                if (num == 1)
                {
                    if (value == null)
                    {
                        Behave.Assets.AgentBlueprint result = new Behave.Assets.AgentBlueprint();
                        ProtoBuf.ProtoReader.NoteObject(result, reader);
                        value = result;
                    }
                    Behave.Assets.AgentBlueprint agentBlueprint = value;
                    string text = reader.ReadString();
                    if (text != null)
                    {
                        agentBlueprint.m_Name = text;
                        continue;
                    }
                    continue;
                }
                else if (num == 2)
                {
                    if (value == null)
                    {
                        Behave.Assets.AgentBlueprint result2 = new Behave.Assets.AgentBlueprint();
                        ProtoBuf.ProtoReader.NoteObject(result2, reader);
                        value = result2;
                    }
                    Behave.Assets.AgentBlueprint agentBlueprint2 = value;
                    string text2 = reader.ReadString();
                    if (text2 != null)
                    {
                        agentBlueprint2.m_BaseClass = text2;
                        continue;
                    }
                    continue;
                }
                else if (num == 3)
                {
                    if (value == null)
                    {
                        Behave.Assets.AgentBlueprint result3 = new Behave.Assets.AgentBlueprint();
                        ProtoBuf.ProtoReader.NoteObject(result3, reader);
                        value = result3;
                    }
                    Behave.Assets.AgentBlueprint agentBlueprint3 = value;
                    // A new list is stored only when m_SupportedTrees was null. Otherwise the
                    // trees are appended to the existing list in place.
                    var supportedTrees = agentBlueprint3.m_SupportedTrees;
                    var supportedTrees2 = supportedTrees;
                    if (supportedTrees == null)
                    {
                        supportedTrees = new System.Collections.Generic.List<Behave.Assets.Tree>();
                    }
                    int field = reader.FieldNumber;
                    do
                    {
                        // Each tree is read with the same key and options the writer used, so
                        // reference-tracked trees shared between entries resolve to a single
                        // instance.
                        supportedTrees.Add((Behave.Assets.Tree)ProtoBuf.BclHelpers.ReadNetObject(null, reader, 52, typeof(Behave.Assets.Tree), ProtoBuf.BclHelpers.NetObjectOptions.AsReference | ProtoBuf.BclHelpers.NetObjectOptions.UseConstructor));
                    } while (reader.TryReadFieldHeader(field));
                    object obj;
                    if (supportedTrees2 != supportedTrees)
                    {
                        obj = supportedTrees;
                    }
                    else
                    {
                        obj = null;
                    }
                    if (obj != null)
                    {
                        agentBlueprint3.m_SupportedTrees = supportedTrees;
                        continue;
                    }
                    continue;
                }
                else
                {
                    if (value == null)
                    {
                        Behave.Assets.AgentBlueprint result4 = new Behave.Assets.AgentBlueprint();
                        ProtoBuf.ProtoReader.NoteObject(result4, reader);
                        value = result4;
                    }
                    // Unknown fields are skipped, not stored, which matches the writer appending
                    // no extension data for this type.
                    reader.SkipField();
                }
            }
            if (value == null)
            {
                Behave.Assets.AgentBlueprint result5 = new Behave.Assets.AgentBlueprint();
                ProtoBuf.ProtoReader.NoteObject(result5, reader);
                value = result5;
            }
            return value;
        }

        /// <summary>
        /// Writes a BroadcastAvailable message: the IP bytes (1), the port (2) and a 64-bit tick
        /// count (3), followed by extension data.
        /// </summary>
        private static void Write(Behave.Assets.BroadcastAvailable message, ProtoBuf.ProtoWriter writer)
        {
            if (message.GetType() != typeof(Behave.Assets.BroadcastAvailable))
            {
                ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Behave.Assets.BroadcastAvailable), message.GetType());
            }
            // The address is sent as a raw byte block rather than as text. It is omitted when
            // null, and an empty array writes a zero-length field.
            byte[] ip = message.IP;
            if (ip != null)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, writer);
                ProtoBuf.ProtoWriter.WriteBytes(ip, writer);
            }
            int port = message.Port;
            ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Variant, writer);
            ProtoBuf.ProtoWriter.WriteInt32(port, writer);
            // Ticks is written with WriteInt64 so the full 64-bit value is carried. The port uses
            // a 32-bit varint.
            long ticks = message.Ticks;
            ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.Variant, writer);
            ProtoBuf.ProtoWriter.WriteInt64(ticks, writer);
            ProtoBuf.ProtoWriter.AppendExtensionData(message, writer);
        }
    }
}
