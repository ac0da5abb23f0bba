/*
 * Converts a set of debugger messages and the Tree asset to and from the protobuf wire format,
 * using protobuf-net's ProtoWriter and ProtoReader through static Write and Read pairs on the
 * Serializer type model. Each Write first rejects any derived runtime type, then emits fields by
 * number with fixed wire types, and most Writes finish by re-emitting stored extension data. Each
 * Read loops over field headers until the reader returns zero, creates the target lazily and
 * registers it with NoteObject, and keeps unknown fields as extension data, except Tree, which
 * skips them. Tree also runs hooks around writing and after reading, and stores its Library,
 * Component and Connection members as tracked references. UpdateCollection accepts repeated values
 * in packed or unpacked form and appends them to any arrays already present.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using Behave.Assets;

namespace Behave.Debugger
{
    sealed partial class Serializer : global::ProtoBuf.Meta.TypeModel
    {
        /// <summary>
        /// Writes TreeID as field 1 and ComponentID as field 2, both as varints. Both are written
        /// even when zero, so a reader always receives them and never falls back to defaults.
        /// </summary>
        static void Write(global::Behave.Assets.RemoveBreakPoint obj, ProtoWriter writer)
        {
            // ThrowUnexpectedSubtype throws for any subclass instance. This method only knows the
            // base type's fields, so a derived object would otherwise be written without its own
            // data.
            if (obj.GetType() != typeof(global::Behave.Assets.RemoveBreakPoint)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.Assets.RemoveBreakPoint), obj.GetType());
            int treeId = obj.TreeID;
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            ProtoWriter.WriteInt32(treeId, writer);
            int componentId = obj.ComponentID;
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
            ProtoWriter.WriteInt32(componentId, writer);
            // Re-emits fields that an earlier Read stored as extension data, so message fields
            // this code does not know survive a read–write round trip.
            ProtoWriter.AppendExtensionData((global::ProtoBuf.IExtensible)obj, writer);
        }
        /// <summary>
        /// obj is null when a fresh message is wanted, or an existing instance whose fields are
        /// overwritten as they arrive. ReadFieldHeader returns zero at the end of the message,
        /// which ends the loop.
        /// </summary>
        static global::Behave.Assets.RemoveBreakPoint Read(global::Behave.Assets.RemoveBreakPoint obj, ProtoReader reader)
        {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) switch (field)
                {
                    case 1:
                        // The object is created only when the first field arrives. NoteObject
                        // registers it with the reader before any member is set, so reference
                        // tracking can resolve it.
                        if (obj == null) { global::Behave.Assets.RemoveBreakPoint created = new global::Behave.Assets.RemoveBreakPoint(); ProtoReader.NoteObject(created, reader); obj = created; }
                        obj.TreeID = reader.ReadInt32();
                        break;
                    case 2:
                        if (obj == null) { global::Behave.Assets.RemoveBreakPoint created = new global::Behave.Assets.RemoveBreakPoint(); ProtoReader.NoteObject(created, reader); obj = created; }
                        obj.ComponentID = reader.ReadInt32();
                        break;
                    default:
                        // Unknown field numbers are stored on the object rather than dropped, so
                        // the matching Write can append them again.
                        if (obj == null) { global::Behave.Assets.RemoveBreakPoint created = new global::Behave.Assets.RemoveBreakPoint(); ProtoReader.NoteObject(created, reader); obj = created; }
                        reader.AppendExtensionData((global::ProtoBuf.IExtensible)obj);
                        break;
                }
            // A message with no fields still produces a default instance, so the method never
            // returns null.
            if (obj == null) { global::Behave.Assets.RemoveBreakPoint created = new global::Behave.Assets.RemoveBreakPoint(); ProtoReader.NoteObject(created, reader); obj = created; }
            return obj;
        }
        /// <summary>
        /// Writes the single ID as varint field 1, even when zero, followed by any stored extension
        /// data.
        /// </summary>
        static void Write(global::Behave.Assets.RemoveCollection obj, ProtoWriter writer)
        {
            if (obj.GetType() != typeof(global::Behave.Assets.RemoveCollection)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.Assets.RemoveCollection), obj.GetType());
            int id = obj.ID;
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            ProtoWriter.WriteInt32(id, writer);
            ProtoWriter.AppendExtensionData((global::ProtoBuf.IExtensible)obj, writer);
        }
        /// <summary>
        /// Reads field 1 into ID. Any other field is kept as extension data, and an empty message
        /// gives a default instance.
        /// </summary>
        static global::Behave.Assets.RemoveCollection Read(global::Behave.Assets.RemoveCollection obj, ProtoReader reader)
        {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) switch (field)
                {
                    case 1:
                        if (obj == null) { global::Behave.Assets.RemoveCollection created = new global::Behave.Assets.RemoveCollection(); ProtoReader.NoteObject(created, reader); obj = created; }
                        obj.ID = reader.ReadInt32();
                        break;
                    default:
                        if (obj == null) { global::Behave.Assets.RemoveCollection created = new global::Behave.Assets.RemoveCollection(); ProtoReader.NoteObject(created, reader); obj = created; }
                        reader.AppendExtensionData((global::ProtoBuf.IExtensible)obj);
                        break;
                }
            if (obj == null) { global::Behave.Assets.RemoveCollection created = new global::Behave.Assets.RemoveCollection(); ProtoReader.NoteObject(created, reader); obj = created; }
            return obj;
        }
        /// <summary>
        /// TreeID is always written. Name is optional and becomes length-delimited field 2 only
        /// when it is not null.
        /// </summary>
        static void Write(global::Behave.Assets.RemoveOverride obj, ProtoWriter writer)
        {
            if (obj.GetType() != typeof(global::Behave.Assets.RemoveOverride)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.Assets.RemoveOverride), obj.GetType());
            int treeId = obj.TreeID;
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            ProtoWriter.WriteInt32(treeId, writer);
            string name = obj.Name;
            // A null Name writes nothing at all, so on reading, Name keeps whatever value the
            // RemoveOverride constructor gives it.
            if (name != null) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(name, writer); }
            ProtoWriter.AppendExtensionData((global::ProtoBuf.IExtensible)obj, writer);
        }
        /// <summary>
        /// Restores TreeID from field 1 and Name from field 2. Other fields go to extension data.
        /// </summary>
        static global::Behave.Assets.RemoveOverride Read(global::Behave.Assets.RemoveOverride obj, ProtoReader reader)
        {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) switch (field)
                {
                    case 1:
                        if (obj == null) { global::Behave.Assets.RemoveOverride created = new global::Behave.Assets.RemoveOverride(); ProtoReader.NoteObject(created, reader); obj = created; }
                        obj.TreeID = reader.ReadInt32();
                        break;
                    case 2:
                        if (obj == null) { global::Behave.Assets.RemoveOverride created = new global::Behave.Assets.RemoveOverride(); ProtoReader.NoteObject(created, reader); obj = created; }
                        // Name is assigned only when the read string is non-null; otherwise the
                        // current value stays.
                        string name; if ((name = reader.ReadString()) != null) obj.Name = name;
                        break;
                    default:
                        if (obj == null) { global::Behave.Assets.RemoveOverride created = new global::Behave.Assets.RemoveOverride(); ProtoReader.NoteObject(created, reader); obj = created; }
                        reader.AppendExtensionData((global::ProtoBuf.IExtensible)obj);
                        break;
                }
            if (obj == null) { global::Behave.Assets.RemoveOverride created = new global::Behave.Assets.RemoveOverride(); ProtoReader.NoteObject(created, reader); obj = created; }
            return obj;
        }
        /// <summary>
        /// Writes ID as varint field 1, then any stored extension data.
        /// </summary>
        static void Write(global::Behave.Assets.RemoveTree obj, ProtoWriter writer)
        {
            if (obj.GetType() != typeof(global::Behave.Assets.RemoveTree)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.Assets.RemoveTree), obj.GetType());
            int id = obj.ID;
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            ProtoWriter.WriteInt32(id, writer);
            ProtoWriter.AppendExtensionData((global::ProtoBuf.IExtensible)obj, writer);
        }
        /// <summary>
        /// Reads ID from field 1. If field 1 appears twice, the later value wins because each
        /// occurrence overwrites the last.
        /// </summary>
        static global::Behave.Assets.RemoveTree Read(global::Behave.Assets.RemoveTree obj, ProtoReader reader)
        {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) switch (field)
                {
                    case 1:
                        if (obj == null) { global::Behave.Assets.RemoveTree created = new global::Behave.Assets.RemoveTree(); ProtoReader.NoteObject(created, reader); obj = created; }
                        obj.ID = reader.ReadInt32();
                        break;
                    default:
                        if (obj == null) { global::Behave.Assets.RemoveTree created = new global::Behave.Assets.RemoveTree(); ProtoReader.NoteObject(created, reader); obj = created; }
                        reader.AppendExtensionData((global::ProtoBuf.IExtensible)obj);
                        break;
                }
            if (obj == null) { global::Behave.Assets.RemoveTree created = new global::Behave.Assets.RemoveTree(); ProtoReader.NoteObject(created, reader); obj = created; }
            return obj;
        }
        /// <summary>
        /// Same layout as RemoveTree: ID as varint field 1, plus extension data.
        /// </summary>
        static void Write(global::Behave.Assets.ResetTree obj, ProtoWriter writer)
        {
            if (obj.GetType() != typeof(global::Behave.Assets.ResetTree)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.Assets.ResetTree), obj.GetType());
            int id = obj.ID;
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            ProtoWriter.WriteInt32(id, writer);
            ProtoWriter.AppendExtensionData((global::ProtoBuf.IExtensible)obj, writer);
        }
        /// <summary>
        /// Reads ID from field 1. Unknown fields are kept, and an empty message yields a default
        /// ResetTree.
        /// </summary>
        static global::Behave.Assets.ResetTree Read(global::Behave.Assets.ResetTree obj, ProtoReader reader)
        {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) switch (field)
                {
                    case 1:
                        if (obj == null) { global::Behave.Assets.ResetTree created = new global::Behave.Assets.ResetTree(); ProtoReader.NoteObject(created, reader); obj = created; }
                        obj.ID = reader.ReadInt32();
                        break;
                    default:
                        if (obj == null) { global::Behave.Assets.ResetTree created = new global::Behave.Assets.ResetTree(); ProtoReader.NoteObject(created, reader); obj = created; }
                        reader.AppendExtensionData((global::ProtoBuf.IExtensible)obj);
                        break;
                }
            if (obj == null) { global::Behave.Assets.ResetTree created = new global::Behave.Assets.ResetTree(); ProtoReader.NoteObject(created, reader); obj = created; }
            return obj;
        }
        /// <summary>
        /// Writes ID as field 1 and Plugged as field 2. Both are varints, and the boolean is
        /// encoded as 0 or 1.
        /// </summary>
        static void Write(global::Behave.Assets.SetTreePlugged obj, ProtoWriter writer)
        {
            if (obj.GetType() != typeof(global::Behave.Assets.SetTreePlugged)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.Assets.SetTreePlugged), obj.GetType());
            int id = obj.ID;
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            ProtoWriter.WriteInt32(id, writer);
            bool plugged = obj.Plugged;
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
            ProtoWriter.WriteBoolean(plugged, writer);
            ProtoWriter.AppendExtensionData((global::ProtoBuf.IExtensible)obj, writer);
        }
        /// <summary>
        /// Reads ID and Plugged. A SetTreePlugged with Plugged false and ID zero is still sent as
        /// two explicit fields, so the reader does not depend on defaults.
        /// </summary>
        static global::Behave.Assets.SetTreePlugged Read(global::Behave.Assets.SetTreePlugged obj, ProtoReader reader)
        {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) switch (field)
                {
                    case 1:
                        if (obj == null) { global::Behave.Assets.SetTreePlugged created = new global::Behave.Assets.SetTreePlugged(); ProtoReader.NoteObject(created, reader); obj = created; }
                        obj.ID = reader.ReadInt32();
                        break;
                    case 2:
                        if (obj == null) { global::Behave.Assets.SetTreePlugged created = new global::Behave.Assets.SetTreePlugged(); ProtoReader.NoteObject(created, reader); obj = created; }
                        // ReadBoolean turns the varint back into Plugged, which mirrors
                        // WriteBoolean in the matching Write.
                        obj.Plugged = reader.ReadBoolean();
                        break;
                    default:
                        if (obj == null) { global::Behave.Assets.SetTreePlugged created = new global::Behave.Assets.SetTreePlugged(); ProtoReader.NoteObject(created, reader); obj = created; }
                        reader.AppendExtensionData((global::ProtoBuf.IExtensible)obj);
                        break;
                }
            if (obj == null) { global::Behave.Assets.SetTreePlugged created = new global::Behave.Assets.SetTreePlugged(); ProtoReader.NoteObject(created, reader); obj = created; }
            return obj;
        }
        /// <summary>
        /// Writes ID as varint field 1 followed by extension data.
        /// </summary>
        static void Write(global::Behave.Assets.TickTree obj, ProtoWriter writer)
        {
            if (obj.GetType() != typeof(global::Behave.Assets.TickTree)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.Assets.TickTree), obj.GetType());
            int id = obj.ID;
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            ProtoWriter.WriteInt32(id, writer);
            ProtoWriter.AppendExtensionData((global::ProtoBuf.IExtensible)obj, writer);
        }
        /// <summary>
        /// Reads ID from field 1, keeps unknown fields and never returns null.
        /// </summary>
        static global::Behave.Assets.TickTree Read(global::Behave.Assets.TickTree obj, ProtoReader reader)
        {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) switch (field)
                {
                    case 1:
                        if (obj == null) { global::Behave.Assets.TickTree created = new global::Behave.Assets.TickTree(); ProtoReader.NoteObject(created, reader); obj = created; }
                        obj.ID = reader.ReadInt32();
                        break;
                    default:
                        if (obj == null) { global::Behave.Assets.TickTree created = new global::Behave.Assets.TickTree(); ProtoReader.NoteObject(created, reader); obj = created; }
                        reader.AppendExtensionData((global::ProtoBuf.IExtensible)obj);
                        break;
                }
            if (obj == null) { global::Behave.Assets.TickTree created = new global::Behave.Assets.TickTree(); ProtoReader.NoteObject(created, reader); obj = created; }
            return obj;
        }
        static void Write(global::Behave.Assets.Tree obj, ProtoWriter writer)
        {
            // The pre-serialization hook runs before any member is read, so it can prepare
            // m_Components and the other fields. It also runs when the type check below then
            // throws.
            obj.OnPreSerialization();
            if (obj.GetType() != typeof(global::Behave.Assets.Tree)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.Assets.Tree), obj.GetType());
            global::Behave.Assets.Library library = obj.m_Library;
            // Library is written as a tracked reference. The first occurrence of an instance
            // carries its data, and later occurrences in the same stream point back to it. A null
            // library writes no field.
            if (library != null) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); BclHelpers.WriteNetObject(library, writer, 38, BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor); }
            string name = obj.m_Name;
            if (name != null) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(name, writer); }
            // A null component list writes nothing, and an empty list also writes nothing. On
            // reading, the two cases cannot be told apart.
            if (obj.m_Components != null)
            {
                List<Component> components = obj.m_Components;
                // Each component is written as its own field-3 entry (unpacked), so three
                // components produce three consecutive field-3 headers.
                foreach (Component component in components)
                { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); BclHelpers.WriteNetObject(component, writer, 22, BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor); }
            }
            Connection connection = obj.m_BaseConnection;
            // The base connection uses the same reference-tracked scheme as Library, under field
            // 4.
            if (connection != null) { ProtoWriter.WriteFieldHeader(4, WireType.String, writer); BclHelpers.WriteNetObject(connection, writer, 33, BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor); }
            float frequency = obj.m_Frequency;
            // A frequency of exactly zero is not written. On reading, m_Frequency then keeps the
            // value the Tree constructor set. Non-zero values take a 4-byte Fixed32 payload.
            if (frequency != 0) { ProtoWriter.WriteFieldHeader(5, WireType.Fixed32, writer); ProtoWriter.WriteSingle(frequency, writer); }
            string comment = obj.m_Comment;
            if (comment != null) { ProtoWriter.WriteFieldHeader(6, WireType.String, writer); ProtoWriter.WriteString(comment, writer); }
            // The post-serialization hook is reached only after every field was written
            // successfully. Unlike the message types, Tree writes no extension data.
            obj.OnPostSerialisation();
        }
        /// <summary>
        /// Reads a Tree field by field and runs OnDeserialized once at the end. obj may be an
        /// existing Tree that the incoming fields are merged into.
        /// </summary>
        static global::Behave.Assets.Tree Read(global::Behave.Assets.Tree obj, ProtoReader reader)
        {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) switch (field)
                {
                    case 1:
                        if (obj == null) { global::Behave.Assets.Tree created = new global::Behave.Assets.Tree(); ProtoReader.NoteObject(created, reader); obj = created; }
                        // The current m_Library is passed in so the reader can reuse or merge into
                        // it. When the result is null, continue jumps to the next field header and
                        // leaves m_Library unchanged.
                        Tree tree1; global::Behave.Assets.Library library; if ((library = (global::Behave.Assets.Library)BclHelpers.ReadNetObject(obj.m_Library, reader, 38, typeof(global::Behave.Assets.Library), BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor)) != null) tree1 = obj; else continue;
                        tree1.m_Library = library;
                        break;
                    case 2:
                        if (obj == null) { global::Behave.Assets.Tree created = new global::Behave.Assets.Tree(); ProtoReader.NoteObject(created, reader); obj = created; }
                        // A null string skips the assignment through continue, which keeps the
                        // existing m_Name.
                        Tree tree2; string name; if ((name = reader.ReadString()) != null) tree2 = obj; else continue;
                        tree2.m_Name = name;
                        break;
                    case 3:
                        if (obj == null) { global::Behave.Assets.Tree created = new global::Behave.Assets.Tree(); ProtoReader.NoteObject(created, reader); obj = created; }
                        // Components are appended to the existing list rather than replacing it.
                        // For example, a Tree that already holds two components and reads three
                        // more ends up with five.
                        Tree tree3 = obj; List<global::Behave.Assets.Component> components = tree3.m_Components; List<global::Behave.Assets.Component> original = components;
                        // A new list is created only when none exists. It is assigned back after
                        // the loop, which is the only case where original and components differ.
                        if (components == null) components = new List<global::Behave.Assets.Component>();
                        // TryReadFieldHeader consumes the next header only if it has this same
                        // field number. For example, headers 3,3,3,5 add three components in one
                        // pass, and the outer loop then sees 5. With 3,5,3, case 3 runs twice and
                        // both batches land in the same list.
                        int fieldNumber = reader.FieldNumber;
                        // null is passed as the existing value, so each element is read as a new
                        // object or as a back-reference to one already seen in the stream.
                        do { components.Add((global::Behave.Assets.Component)BclHelpers.ReadNetObject(null, reader, 22, typeof(global::Behave.Assets.Component), BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor)); }
                        while (reader.TryReadFieldHeader(fieldNumber)); if (original != components) tree3.m_Components = components;
                        break;
                    case 4:
                        if (obj == null) { global::Behave.Assets.Tree created = new global::Behave.Assets.Tree(); ProtoReader.NoteObject(created, reader); obj = created; }
                        // The base connection is read like the library. A null result leaves
                        // m_BaseConnection as it was.
                        Tree tree4; global::Behave.Assets.Connection connection; if ((connection = (global::Behave.Assets.Connection)BclHelpers.ReadNetObject(obj.m_BaseConnection, reader, 33, typeof(global::Behave.Assets.Connection), BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor)) != null) tree4 = obj; else continue;
                        tree4.m_BaseConnection = connection;
                        break;
                    case 5:
                        if (obj == null) { global::Behave.Assets.Tree created = new global::Behave.Assets.Tree(); ProtoReader.NoteObject(created, reader); obj = created; }
                        // Reads a 4-byte float. A field 5 that is absent leaves m_Frequency at its
                        // constructor value, which matches the zero-omission in Write.
                        obj.m_Frequency = reader.ReadSingle();
                        break;
                    case 6:
                        if (obj == null) { global::Behave.Assets.Tree created = new global::Behave.Assets.Tree(); ProtoReader.NoteObject(created, reader); obj = created; }
                        // The comment is assigned only when the read string is non-null.
                        Tree tree5; string comment; if ((comment = reader.ReadString()) != null) tree5 = obj; else continue;
                        tree5.m_Comment = comment;
                        break;
                    default:
                        if (obj == null) { global::Behave.Assets.Tree created = new global::Behave.Assets.Tree(); ProtoReader.NoteObject(created, reader); obj = created; }
                        // Unknown fields are discarded here, not stored, so a Tree read and
                        // written again loses any field numbers outside 1 to 6.
                        reader.SkipField();
                        break;
                }
            if (obj == null) { global::Behave.Assets.Tree created = new global::Behave.Assets.Tree(); ProtoReader.NoteObject(created, reader); obj = created; }
            // OnDeserialized runs after all fields, and also for an empty message, where obj was
            // only just created.
            obj.OnDeserialized();
            return obj;
        }

        /// <summary>
        /// Writes TreeID, ComponentID and Enabled as varint fields 1, 2 and 3. All three are
        /// written even when zero or false.
        /// </summary>
        static void Write(global::Behave.Assets.UpdateBreakPoint obj, ProtoWriter writer)
        {
            if (obj.GetType() != typeof(global::Behave.Assets.UpdateBreakPoint)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.Assets.UpdateBreakPoint), obj.GetType());
            int treeId = obj.TreeID;
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            ProtoWriter.WriteInt32(treeId, writer);
            int componentId = obj.ComponentID;
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
            ProtoWriter.WriteInt32(componentId, writer);
            bool enabled = obj.Enabled;
            ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
            ProtoWriter.WriteBoolean(enabled, writer);
            ProtoWriter.AppendExtensionData((global::ProtoBuf.IExtensible)obj, writer);
        }
        /// <summary>
        /// Reads the three fields in any order. A field missing from the stream leaves that member
        /// at its prior or constructor value.
        /// </summary>
        static global::Behave.Assets.UpdateBreakPoint Read(global::Behave.Assets.UpdateBreakPoint obj, ProtoReader reader)
        {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) switch (field)
                {
                    case 1:
                        if (obj == null) { global::Behave.Assets.UpdateBreakPoint created = new global::Behave.Assets.UpdateBreakPoint(); ProtoReader.NoteObject(created, reader); obj = created; }
                        obj.TreeID = reader.ReadInt32();
                        break;
                    case 2:
                        if (obj == null) { global::Behave.Assets.UpdateBreakPoint created = new global::Behave.Assets.UpdateBreakPoint(); ProtoReader.NoteObject(created, reader); obj = created; }
                        obj.ComponentID = reader.ReadInt32();
                        break;
                    case 3:
                        if (obj == null) { global::Behave.Assets.UpdateBreakPoint created = new global::Behave.Assets.UpdateBreakPoint(); ProtoReader.NoteObject(created, reader); obj = created; }
                        // Enabled is restored from a varint, where any non-zero value reads as
                        // true under protobuf boolean rules.
                        obj.Enabled = reader.ReadBoolean();
                        break;
                    default:
                        if (obj == null) { global::Behave.Assets.UpdateBreakPoint created = new global::Behave.Assets.UpdateBreakPoint(); ProtoReader.NoteObject(created, reader); obj = created; }
                        reader.AppendExtensionData((global::ProtoBuf.IExtensible)obj);
                        break;
                }
            if (obj == null) { global::Behave.Assets.UpdateBreakPoint created = new global::Behave.Assets.UpdateBreakPoint(); ProtoReader.NoteObject(created, reader); obj = created; }
            return obj;
        }
        /// <summary>
        /// Writes ID, then each RecordIDs element as its own varint field 2, then each RecordValues
        /// element as its own Fixed32 field 3. For example, RecordIDs {4, 9} produces two field-2
        /// entries. The lengths of the two arrays are written independently.
        /// </summary>
        static void Write(global::Behave.Assets.UpdateCollection obj, ProtoWriter writer)
        {
            if (obj.GetType() != typeof(global::Behave.Assets.UpdateCollection)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.Assets.UpdateCollection), obj.GetType());
            int id = obj.ID;
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            ProtoWriter.WriteInt32(id, writer);
            // A null array and an empty array both write nothing for field 2, so the reader sees
            // no ids in either case.
            if (obj.RecordIDs != null)
                for (int index = 0; index < obj.RecordIDs.Length; ++index)
                {
                    int recordId = obj.RecordIDs[index];
                    ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
                    ProtoWriter.WriteInt32(recordId, writer);
                }
            if (obj.RecordValues != null)
                for (int index = 0; index < obj.RecordValues.Length; ++index)
                {
                    // Each float takes a 4-byte Fixed32 payload with its own header. Five values
                    // therefore cost five headers plus 20 bytes.
                    float recordValue = obj.RecordValues[index];
                    ProtoWriter.WriteFieldHeader(3, WireType.Fixed32, writer);
                    ProtoWriter.WriteSingle(recordValue, writer);
                }
            ProtoWriter.AppendExtensionData((global::ProtoBuf.IExtensible)obj, writer);
        }
        /// <summary>
        /// Rebuilds ID and both arrays. The repeated fields accept either the unpacked layout that
        /// Write produces or the packed layout, and new elements are appended after existing ones.
        /// </summary>
        static global::Behave.Assets.UpdateCollection Read(global::Behave.Assets.UpdateCollection obj, ProtoReader reader)
        {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) switch (field)
                {
                    case 1:
                        if (obj == null) { global::Behave.Assets.UpdateCollection created = new global::Behave.Assets.UpdateCollection(); ProtoReader.NoteObject(created, reader); obj = created; }
                        obj.ID = reader.ReadInt32();
                        break;
                    case 2:
                        if (obj == null) { global::Behave.Assets.UpdateCollection created = new global::Behave.Assets.UpdateCollection(); ProtoReader.NoteObject(created, reader); obj = created; }
                        // Wire type String means packed, where one length-delimited block holds
                        // all varints, read until HasSubValue reports the block is used up. Any
                        // other wire type means unpacked, so consecutive field-2 headers are
                        // consumed just as in the Tree component loop.
                        UpdateCollection target1 = obj; int[] existingIds; List<int> ids = new List<int>(); if (reader.WireType == WireType.String) { SubItemToken token = ProtoReader.StartSubItem(reader); while (ProtoReader.HasSubValue(WireType.Variant, reader)) ids.Add(reader.ReadInt32()); ProtoReader.EndSubItem(token, reader); }
                        else { int fieldNumber = reader.FieldNumber; do { ids.Add(reader.ReadInt32()); } while (reader.TryReadFieldHeader(fieldNumber)); }
                        // Merges by allocating an array of existing count plus new count, copying
                        // the old elements first and the new ones after. For example, existing {1,
                        // 2} plus read {7} gives {1, 2, 7}. A null RecordIDs counts as zero, so a
                        // fresh object gets just the read ids.
                        int existingIdCount = (existingIds = target1.RecordIDs) == null ? 0 : existingIds.Length; int[] mergedIds = new int[existingIdCount + ids.Count]; if (existingIdCount != 0) existingIds.CopyTo(mergedIds, 0); ids.CopyTo(mergedIds, existingIdCount); int[] idsResult; if ((idsResult = (mergedIds)) != null) target1.RecordIDs = idsResult;
                        break;
                    case 3:
                        if (obj == null) { global::Behave.Assets.UpdateCollection created = new global::Behave.Assets.UpdateCollection(); ProtoReader.NoteObject(created, reader); obj = created; }
                        // Same dual handling for floats. A packed block is read as Fixed32 items,
                        // while the unpacked form reads one Single per field-3 header.
                        UpdateCollection target2 = obj; float[] existingValues; List<float> values = new List<float>(); if (reader.WireType == WireType.String) { SubItemToken token = ProtoReader.StartSubItem(reader); while (ProtoReader.HasSubValue(WireType.Fixed32, reader)) values.Add(reader.ReadSingle()); ProtoReader.EndSubItem(token, reader); }
                        else { int fieldNumber = reader.FieldNumber; do { values.Add(reader.ReadSingle()); } while (reader.TryReadFieldHeader(fieldNumber)); }
                        // The existing RecordValues are kept in front of the new values. If field
                        // 3 appears in two separate runs, the second run is appended after the
                        // first.
                        int existingValueCount = (existingValues = target2.RecordValues) == null ? 0 : existingValues.Length; float[] mergedValues = new float[existingValueCount + values.Count]; if (existingValueCount != 0) existingValues.CopyTo(mergedValues, 0); values.CopyTo(mergedValues, existingValueCount); float[] valuesResult; if ((valuesResult = (mergedValues)) != null) target2.RecordValues = valuesResult;
                        break;
                    default:
                        if (obj == null) { global::Behave.Assets.UpdateCollection created = new global::Behave.Assets.UpdateCollection(); ProtoReader.NoteObject(created, reader); obj = created; }
                        // Unknown fields are kept as extension data for a later Write.
                        reader.AppendExtensionData((global::ProtoBuf.IExtensible)obj);
                        break;
                }
            if (obj == null) { global::Behave.Assets.UpdateCollection created = new global::Behave.Assets.UpdateCollection(); ProtoReader.NoteObject(created, reader); obj = created; }
            return obj;
        }
        /// <summary>
        /// Writes TreeID as field 1, Name as field 2 only when non-null, Value as varint field 3
        /// and Enabled as varint field 4, then extension data.
        /// </summary>
        static void Write(global::Behave.Assets.UpdateOverride obj, ProtoWriter writer)
        {
            if (obj.GetType() != typeof(global::Behave.Assets.UpdateOverride)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.Assets.UpdateOverride), obj.GetType());
            int treeId = obj.TreeID;
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            ProtoWriter.WriteInt32(treeId, writer);
            string name = obj.Name;
            if (name != null) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(name, writer); }
            // Value is written even when zero. Under protobuf varint rules, a negative Int32 such
            // as -1 takes ten bytes, while small positive values take one or two.
            int value = obj.Value;
            ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
            ProtoWriter.WriteInt32(value, writer);
            bool enabled = obj.Enabled;
            ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer);
            ProtoWriter.WriteBoolean(enabled, writer);
            ProtoWriter.AppendExtensionData((global::ProtoBuf.IExtensible)obj, writer);
        }
    }
}
