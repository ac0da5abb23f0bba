/*
 * Converts behaviour-tree assets to and from the protocol buffers wire format using protobuf-net's
 * ProtoWriter and ProtoReader: Node, Component and the Action, Tester, Reference and Writer types
 * each get a private static Write and Read overload. Inheritance is encoded by nesting. A
 * base-type Write first emits the derived part as a length-delimited sub-item under field 101 to
 * 105, then writes the base's own fields. The matching Read follows that field to create or
 * convert the object to the right subtype before the base fields are applied. Members that hold
 * other objects (tree, input connection, parameters, targets) go through BclHelpers net-object
 * calls with AsReference, so an instance shared by several owners is written once and reused on
 * read. Fields holding their default value are not written, and every Read returns the instance it
 * filled, which may differ from the one passed in.
 */
#pragma warning disable CS1591, CS0612, CS3021
namespace Behave.Debugger {
    internal sealed partial class Serializer : global::ProtoBuf.Meta.TypeModel {
        private static readonly global::System.Collections.Generic.Dictionary<global::System.Type, int> knownTypes;
        /// <summary>
        /// Writes only Action's own three fields. The Component and Node parts of an Action are
        /// written by the base-type overloads that wrap this call in a sub-item.
        /// </summary>
        private static void Write(global::Behave.Assets.Action obj, global::ProtoBuf.ProtoWriter writer) {
            // Only an object whose runtime type is exactly Action passes. Any subclass throws,
            // because this layout has no field for a further derived part.
            if (global::System.Object.ReferenceEquals(obj.GetType(), typeof(global::Behave.Assets.Action))) { }
            else { global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.Assets.Action), obj.GetType()); }
            // A null string is skipped rather than written, so a reader leaves m_Name at whatever
            // the Action constructor assigns.
            if (obj.m_Name != null) {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, writer);
                global::ProtoBuf.ProtoWriter.WriteString(obj.m_Name, writer);
            }
            if (obj.m_StringParameter != null) {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, writer);
                global::ProtoBuf.ProtoWriter.WriteString(obj.m_StringParameter, writer);
            }
            // Zero is omitted. For example, an action with m_FloatParameter 0 and m_Name "Run"
            // produces only field 1. Reading that back never touches m_FloatParameter, so it keeps
            // the constructor's value, which round-trips to 0 only if the constructor leaves it at
            // 0.
            if (obj.m_FloatParameter != 0F) {
                // Fixed32 matches WriteSingle's four-byte encoding. Read must use ReadSingle under
                // the same field number or the stream goes out of step.
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Fixed32, writer);
                global::ProtoBuf.ProtoWriter.WriteSingle(obj.m_FloatParameter, writer);
            }
        }
        /// <summary>
        /// Fills obj when it is non-null, as happens when a Component read has already created or
        /// converted the instance. Otherwise it creates a new Action on the first field it meets.
        /// The caller must keep the returned reference.
        /// </summary>
        private static global::Behave.Assets.Action Read(global::Behave.Assets.Action obj, global::ProtoBuf.ProtoReader reader) {
            int fieldNumber;
            // ReadFieldHeader returns zero or less at the end of the current message or sub-item.
            // This is how the loop stops inside a nested Action without consuming the parent's
            // fields.
            while ((fieldNumber = reader.ReadFieldHeader()) > 0) {
                switch (fieldNumber) {
                    case 1:
                        // NoteObject registers the new instance with the reader's reference
                        // tracking as soon as it exists, before any further reads. Later
                        // AsReference lookups can then resolve to this object.
                        if (obj == null) { global::Behave.Assets.Action _v = new global::Behave.Assets.Action(); global::ProtoBuf.ProtoReader.NoteObject(_v, reader); obj = _v; }
                        string tmp1 = reader.ReadString();
                        // A null result leaves the existing name in place instead of overwriting
                        // it.
                        if (tmp1 != null) { obj.m_Name = tmp1; }
                        break;
                    case 2:
                        if (obj == null) { global::Behave.Assets.Action _v = new global::Behave.Assets.Action(); global::ProtoBuf.ProtoReader.NoteObject(_v, reader); obj = _v; }
                        string tmp2 = reader.ReadString();
                        if (tmp2 != null) { obj.m_StringParameter = tmp2; }
                        break;
                    case 3:
                        if (obj == null) { global::Behave.Assets.Action _v = new global::Behave.Assets.Action(); global::ProtoBuf.ProtoReader.NoteObject(_v, reader); obj = _v; }
                        obj.m_FloatParameter = reader.ReadSingle();
                        break;
                    default:
                        // Unknown field numbers still force an instance to exist and are then
                        // skipped. Data written with extra fields therefore reads without error,
                        // and the extra fields are lost.
                        if (obj == null) { global::Behave.Assets.Action _v = new global::Behave.Assets.Action(); global::ProtoBuf.ProtoReader.NoteObject(_v, reader); obj = _v; }
                        reader.SkipField();
                        break;
                }
            }
            // An empty message, with no fields because every value was default, still yields a
            // fresh registered Action rather than null.
            if(obj == null) {
                global::Behave.Assets.Action _v = new global::Behave.Assets.Action();
                global::ProtoBuf.ProtoReader.NoteObject(_v, reader);
                obj = _v;
            }
            return obj;
        }
        /// <summary>
        /// Writes the derived part first, then the Component fields 1 to 7. Read relies on this
        /// order: a Component cannot be created directly, so the subtype field must arrive before
        /// fields 1 to 7 when no instance is supplied.
        /// </summary>
        private static void Write(global::Behave.Assets.Component obj, global::ProtoBuf.ProtoWriter writer) {
            // The is-checks run in order and only the first match is written. A type that passed
            // more than one check would be encoded only as the earliest one. Each branch opens a
            // length-delimited sub-item, writes the subtype's fields through its own overload, and
            // closes the sub-item so the length prefix is filled in.
            if (obj is global::Behave.Assets.OutputComponent) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(101, global::ProtoBuf.WireType.String, writer); global::ProtoBuf.SubItemToken token_ = global::ProtoBuf.ProtoWriter.StartSubItem(null, writer); Write((global::Behave.Assets.OutputComponent) obj, writer); global::ProtoBuf.ProtoWriter.EndSubItem(token_, writer); }
            else if (obj is global::Behave.Assets.Reference) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(102, global::ProtoBuf.WireType.String, writer); global::ProtoBuf.SubItemToken token_ = global::ProtoBuf.ProtoWriter.StartSubItem(null, writer); Write((global::Behave.Assets.Reference) obj, writer); global::ProtoBuf.ProtoWriter.EndSubItem(token_, writer); }
            else if (obj is global::Behave.Assets.Action) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(103, global::ProtoBuf.WireType.String, writer); global::ProtoBuf.SubItemToken token_ = global::ProtoBuf.ProtoWriter.StartSubItem(null, writer); Write((global::Behave.Assets.Action) obj, writer); global::ProtoBuf.ProtoWriter.EndSubItem(token_, writer); }
            else if (obj is global::Behave.Assets.Writer) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(104, global::ProtoBuf.WireType.String, writer); global::ProtoBuf.SubItemToken token_ = global::ProtoBuf.ProtoWriter.StartSubItem(null, writer); Write((global::Behave.Assets.Writer) obj, writer); global::ProtoBuf.ProtoWriter.EndSubItem(token_, writer); }
            else if (obj is global::Behave.Assets.Tester) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(105, global::ProtoBuf.WireType.String, writer); global::ProtoBuf.SubItemToken token_ = global::ProtoBuf.ProtoWriter.StartSubItem(null, writer); Write((global::Behave.Assets.Tester) obj, writer); global::ProtoBuf.ProtoWriter.EndSubItem(token_, writer); }
            else { if (global::System.Object.ReferenceEquals(obj.GetType(), typeof(global::Behave.Assets.Component))) { }
            else { global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.Assets.Component), obj.GetType()); } }
            // The tree is written as a net object under key 52 with AsReference.
            // Reference.m_Target uses the same key for the same Tree type, so a tree reached from
            // both places is shared on read.
            if (obj.m_Tree != null) {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, writer);
                // UseConstructor and AsReference must match the options passed to ReadNetObject
                // for this field. Otherwise the reader cannot interpret the payload.
                global::ProtoBuf.BclHelpers.WriteNetObject(obj.m_Tree, writer, 52, global::ProtoBuf.BclHelpers.NetObjectOptions.UseConstructor | global::ProtoBuf.BclHelpers.NetObjectOptions.AsReference);
            }
            if (obj.m_Input != null) {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, writer);
                // The input connection is written as a net object under key 33. The read side
                // casts the result back to Connection.
                global::ProtoBuf.BclHelpers.WriteNetObject(obj.m_Input, writer, 33, global::ProtoBuf.BclHelpers.NetObjectOptions.UseConstructor | global::ProtoBuf.BclHelpers.NetObjectOptions.AsReference);
            }
            // Only true is written, as a varint. A reader that sees no field 3 leaves m_Invert
            // unchanged.
            if (obj.m_Invert != default(bool)) {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, writer);
                global::ProtoBuf.ProtoWriter.WriteBoolean(obj.m_Invert, writer);
            }
            if (obj.m_Instant != default(bool)) {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Variant, writer);
                global::ProtoBuf.ProtoWriter.WriteBoolean(obj.m_Instant, writer);
            }
            if (obj.m_Context != null) {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.String, writer);
                global::ProtoBuf.ProtoWriter.WriteString(obj.m_Context, writer);
            }
            // The comment string follows the same rule as the context: null is omitted and an
            // empty string is written.
            if (obj.m_Comment != null) {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.String, writer);
                global::ProtoBuf.ProtoWriter.WriteString(obj.m_Comment, writer);
            }
            // A null list writes nothing. An empty list also writes nothing because the loop does
            // not run, so the two cannot be told apart on read.
            if (obj.m_Parameters != null) {
                // Each element gets its own field-7 header. The list is encoded as repeated
                // entries, not one packed block, and each element is tracked by reference under
                // key 40.
                foreach (global::Behave.Assets.Parameter o in obj.m_Parameters) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(7, global::ProtoBuf.WireType.String, writer); global::ProtoBuf.BclHelpers.WriteNetObject(o, writer, 40, global::ProtoBuf.BclHelpers.NetObjectOptions.UseConstructor | global::ProtoBuf.BclHelpers.NetObjectOptions.AsReference); }
            }
        }
        /// <summary>
        /// A Component is never constructed here. Each field case throws when no instance exists
        /// yet, unless a subtype case (101 to 105) has created or converted one first. Field order
        /// therefore matters, as written by the Component Write.
        /// </summary>
        private static global::Behave.Assets.Component Read(global::Behave.Assets.Component obj, global::ProtoBuf.ProtoReader reader) {
            int fieldNumber;
            while ((fieldNumber = reader.ReadFieldHeader()) > 0) {
                switch (fieldNumber) {
                    case 1: {
                        // With no instance supplied and no subtype field seen yet, a base field
                        // cannot be applied, so the read fails instead of guessing a type.
                        if (obj == null) { global::ProtoBuf.Meta.TypeModel.ThrowCannotCreateInstance(typeof(global::Behave.Assets.Component)); }
                        global::Behave.Assets.Component _a = obj;
                        // The current tree is passed in, so the helper can reuse or merge into it.
                        // The result is assigned only when non-null, which keeps an existing tree
                        // if the helper returns nothing.
                        global::Behave.Assets.Tree tmpr1 = (global::Behave.Assets.Tree) global::ProtoBuf.BclHelpers.ReadNetObject(obj.m_Tree, reader, 52, typeof(global::Behave.Assets.Tree), global::ProtoBuf.BclHelpers.NetObjectOptions.UseConstructor | global::ProtoBuf.BclHelpers.NetObjectOptions.AsReference);
                        if (tmpr1 != null) { _a.m_Tree = tmpr1; }
                        break;
                    }
                    case 2: {
                        if (obj == null) { global::ProtoBuf.Meta.TypeModel.ThrowCannotCreateInstance(typeof(global::Behave.Assets.Component)); }
                        global::Behave.Assets.Component _a = obj;
                        global::Behave.Assets.Connection tmpr2 = (global::Behave.Assets.Connection) global::ProtoBuf.BclHelpers.ReadNetObject(obj.m_Input, reader, 33, typeof(global::Behave.Assets.Connection), global::ProtoBuf.BclHelpers.NetObjectOptions.UseConstructor | global::ProtoBuf.BclHelpers.NetObjectOptions.AsReference);
                        if (tmpr2 != null) { _a.m_Input = tmpr2; }
                        break;
                    }
                    case 3:
                        if (obj == null) { global::ProtoBuf.Meta.TypeModel.ThrowCannotCreateInstance(typeof(global::Behave.Assets.Component)); }
                        obj.m_Invert = reader.ReadBoolean();
                        break;
                    case 4:
                        if (obj == null) { global::ProtoBuf.Meta.TypeModel.ThrowCannotCreateInstance(typeof(global::Behave.Assets.Component)); }
                        obj.m_Instant = reader.ReadBoolean();
                        break;
                    case 5: {
                        if (obj == null) { global::ProtoBuf.Meta.TypeModel.ThrowCannotCreateInstance(typeof(global::Behave.Assets.Component)); }
                        global::Behave.Assets.Component _a = obj;
                        string tmp5 = reader.ReadString();
                        if (tmp5 != null) { _a.m_Context = tmp5; }
                        break;
                    }
                    case 6: {
                        if (obj == null) { global::ProtoBuf.Meta.TypeModel.ThrowCannotCreateInstance(typeof(global::Behave.Assets.Component)); }
                        global::Behave.Assets.Component _a = obj;
                        string tmp6 = reader.ReadString();
                        if (tmp6 != null) { _a.m_Comment = tmp6; }
                        break;
                    }
                    case 7: {
                        if (obj == null) { global::ProtoBuf.Meta.TypeModel.ThrowCannotCreateInstance(typeof(global::Behave.Assets.Component)); }
                        global::Behave.Assets.Component _a = obj;
                        // The list is merged, not replaced: new elements are appended to an
                        // existing m_Parameters. Reading into an object that already holds two
                        // parameters and receiving three entries leaves five.
                        System.Collections.Generic.List<global::Behave.Assets.Parameter> _tmpr7 = _a.m_Parameters;
                        System.Collections.Generic.List<global::Behave.Assets.Parameter> _assign = _tmpr7;
                        // A new list is created only when none exists. _assign keeps the original
                        // reference so the code can tell afterwards whether anything must be
                        // stored back.
                        if (_tmpr7 == null) { _tmpr7 = new System.Collections.Generic.List<global::Behave.Assets.Parameter>(); }
                        {
                            // Consecutive entries with the same field number are consumed in one
                            // pass. TryReadFieldHeader advances only when the next header matches,
                            // so a different field ends the do-while and returns control to the
                            // outer loop.
                            int _field = reader.FieldNumber;
                            // Each element starts from null, so every entry becomes a new or
                            // previously tracked Parameter rather than merging into an existing
                            // element.
                            do { _tmpr7.Add((global::Behave.Assets.Parameter) global::ProtoBuf.BclHelpers.ReadNetObject(null, reader, 40, typeof(global::Behave.Assets.Parameter), global::ProtoBuf.BclHelpers.NetObjectOptions.UseConstructor | global::ProtoBuf.BclHelpers.NetObjectOptions.AsReference)); }
                            while (reader.TryReadFieldHeader(_field));
                        }
                        System.Collections.Generic.List<global::Behave.Assets.Parameter> _tmp7 = _tmpr7;
                        // The field is written back only when a new list was created. An existing
                        // list was already filled in place.
                        if (!object.ReferenceEquals(_assign, _tmp7)) { _a.m_Parameters = _tmp7; }
                        break;
                    }
                    case 101: {
                        // OutputComponent has no constructor path here. An existing object of
                        // another type throws instead of being converted. When obj is null, the
                        // null is passed on to the OutputComponent overload of Read.
                        if (obj != null) { if (!(obj is global::Behave.Assets.OutputComponent)) { global::ProtoBuf.Meta.TypeModel.ThrowCannotCreateInstance(typeof(global::Behave.Assets.OutputComponent)); obj = (global::Behave.Assets.Component) global::ProtoBuf.ProtoReader.Merge(reader, obj, null); } }
                        global::Behave.Assets.OutputComponent _exttmp = (global::Behave.Assets.OutputComponent) obj;
                        global::ProtoBuf.SubItemToken _fieldtoken = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                        // The subtype's fields sit in their own sub-item. StartSubItem and
                        // EndSubItem bound the nested loop so it stops at the sub-item's end. The
                        // returned instance replaces obj, so later base fields land on the
                        // subtype.
                        global::Behave.Assets.OutputComponent _exttmp_outer = Read(_exttmp, reader);
                        global::ProtoBuf.ProtoReader.EndSubItem(_fieldtoken, reader);
                        obj = _exttmp_outer;
                        break;
                    }
                    case 102: {
                        // When an instance of another type already exists, a new Reference is
                        // created and registered, and Merge carries the existing state into it.
                        // When obj is null, the Reference overload creates the instance itself.
                        if (obj != null) { if (!(obj is global::Behave.Assets.Reference)) { global::Behave.Assets.Reference _v = new global::Behave.Assets.Reference(); global::ProtoBuf.ProtoReader.NoteObject(_v, reader); obj = (global::Behave.Assets.Component) global::ProtoBuf.ProtoReader.Merge(reader, obj, _v); } }
                        global::Behave.Assets.Reference _exttmp = (global::Behave.Assets.Reference) obj;
                        global::ProtoBuf.SubItemToken _fieldtoken = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                        global::Behave.Assets.Reference _exttmp_outer = Read(_exttmp, reader);
                        global::ProtoBuf.ProtoReader.EndSubItem(_fieldtoken, reader);
                        obj = _exttmp_outer;
                        break;
                    }
                    case 103: {
                        // Action follows the same pattern as Reference. A non-Action instance is
                        // converted through Merge into a fresh registered Action. A null one is
                        // left for Read(Action) to create on its first field.
                        if (obj != null) { if (!(obj is global::Behave.Assets.Action)) { global::Behave.Assets.Action _v = new global::Behave.Assets.Action(); global::ProtoBuf.ProtoReader.NoteObject(_v, reader); obj = (global::Behave.Assets.Component) global::ProtoBuf.ProtoReader.Merge(reader, obj, _v); } }
                        global::Behave.Assets.Action _exttmp = (global::Behave.Assets.Action) obj;
                        global::ProtoBuf.SubItemToken _fieldtoken = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                        global::Behave.Assets.Action _exttmp_outer = Read(_exttmp, reader);
                        global::ProtoBuf.ProtoReader.EndSubItem(_fieldtoken, reader);
                        obj = _exttmp_outer;
                        break;
                    }
                    case 104: {
                        // Writer follows the same conversion rule, so a base object read earlier
                        // can still end up as a Writer once field 104 appears.
                        if (obj != null) { if (!(obj is global::Behave.Assets.Writer)) { global::Behave.Assets.Writer _v = new global::Behave.Assets.Writer(); global::ProtoBuf.ProtoReader.NoteObject(_v, reader); obj = (global::Behave.Assets.Component) global::ProtoBuf.ProtoReader.Merge(reader, obj, _v); } }
                        global::Behave.Assets.Writer _exttmp = (global::Behave.Assets.Writer) obj;
                        global::ProtoBuf.SubItemToken _fieldtoken = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                        global::Behave.Assets.Writer _exttmp_outer = Read(_exttmp, reader);
                        global::ProtoBuf.ProtoReader.EndSubItem(_fieldtoken, reader);
                        obj = _exttmp_outer;
                        break;
                    }
                    case 105: {
                        // Tester follows the same conversion rule under field 105.
                        if (obj != null) { if (!(obj is global::Behave.Assets.Tester)) { global::Behave.Assets.Tester _v = new global::Behave.Assets.Tester(); global::ProtoBuf.ProtoReader.NoteObject(_v, reader); obj = (global::Behave.Assets.Component) global::ProtoBuf.ProtoReader.Merge(reader, obj, _v); } }
                        global::Behave.Assets.Tester _exttmp = (global::Behave.Assets.Tester) obj;
                        global::ProtoBuf.SubItemToken _fieldtoken = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                        global::Behave.Assets.Tester _exttmp_outer = Read(_exttmp, reader);
                        global::ProtoBuf.ProtoReader.EndSubItem(_fieldtoken, reader);
                        obj = _exttmp_outer;
                        break;
                    }
                    default:
                        // Unknown fields still require an instance, because this type cannot be
                        // created on its own, and are then skipped.
                        if (obj == null) { global::ProtoBuf.Meta.TypeModel.ThrowCannotCreateInstance(typeof(global::Behave.Assets.Component)); }
                        reader.SkipField();
                        break;
                }
            }
            // An empty Component message with no instance supplied throws here rather than
            // returning null.
            if(obj == null) {
                global::ProtoBuf.Meta.TypeModel.ThrowCannotCreateInstance(typeof(global::Behave.Assets.Component));
            }
            return obj;
        }
        /// <summary>
        /// Emits the Component part as field 101 before the Node's own position field. Read(Node)
        /// then has an instance by the time field 1 arrives.
        /// </summary>
        private static void Write(global::Behave.Assets.Node obj, global::ProtoBuf.ProtoWriter writer) {
            // Any object that is a Component is wrapped. Only an object whose runtime type is
            // exactly Node is written without a wrapper, and any other Node subclass throws.
            if (obj is global::Behave.Assets.Component) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(101, global::ProtoBuf.WireType.String, writer); global::ProtoBuf.SubItemToken token_ = global::ProtoBuf.ProtoWriter.StartSubItem(null, writer); Write((global::Behave.Assets.Component) obj, writer); global::ProtoBuf.ProtoWriter.EndSubItem(token_, writer); }
            else { if (global::System.Object.ReferenceEquals(obj.GetType(), typeof(global::Behave.Assets.Node))) { }
            else { global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.Assets.Node), obj.GetType()); } }
            // The position is a sub-item under field 1, written only when non-null, and cast to
            // Point so the Point overload of Write handles it.
            if (obj.m_Position != null) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, writer); global::ProtoBuf.SubItemToken _token = global::ProtoBuf.ProtoWriter.StartSubItem(obj.m_Position, writer); Write((global::Behave.Assets.Point) obj.m_Position, writer); global::ProtoBuf.ProtoWriter.EndSubItem(_token, writer); }
        }
        /// <summary>
        /// Reading nests in three levels: field 101 leads to Read(Component), whose fields 102 to
        /// 105 lead to the concrete subtype's Read. A Node itself is never constructed, so input
        /// without field 101 needs a supplied instance.
        /// </summary>
        private static global::Behave.Assets.Node Read(global::Behave.Assets.Node obj, global::ProtoBuf.ProtoReader reader) {
            int fieldNumber;
            while ((fieldNumber = reader.ReadFieldHeader()) > 0) {
                switch (fieldNumber) {
                    case 1:
                        if (obj == null) { global::ProtoBuf.Meta.TypeModel.ThrowCannotCreateInstance(typeof(global::Behave.Assets.Node)); }
                        global::Behave.Assets.Node _a = obj;
                        // The existing position is passed to the Point overload, so a stored point
                        // is filled in place rather than replaced. The result is stored only when
                        // non-null.
                        global::Behave.Assets.Point _position = obj.m_Position;
                        global::ProtoBuf.SubItemToken _token = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                        global::Behave.Assets.Point tmpr1 = Read(_position, reader);
                        global::ProtoBuf.ProtoReader.EndSubItem(_token, reader);
                        if (tmpr1 != null) { _a.m_Position = tmpr1; }
                        break;
                    case 101:
                        // A non-Component instance cannot be converted and throws. A null instance
                        // is passed on, and Read(Component) requires a subtype field to create it.
                        if (obj != null) { if (!(obj is global::Behave.Assets.Component)) { global::ProtoBuf.Meta.TypeModel.ThrowCannotCreateInstance(typeof(global::Behave.Assets.Component)); obj = (global::Behave.Assets.Node) global::ProtoBuf.ProtoReader.Merge(reader, obj, null); } }
                        global::Behave.Assets.Component _exttmp = (global::Behave.Assets.Component) obj;
                        global::ProtoBuf.SubItemToken _fieldtoken = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                        // The object returned from the Component read, possibly a new subtype
                        // instance, becomes the Node from here on.
                        global::Behave.Assets.Component _exttmp_outer = Read(_exttmp, reader);
                        global::ProtoBuf.ProtoReader.EndSubItem(_fieldtoken, reader);
                        obj = _exttmp_outer;
                        break;
                    default:
                        if (obj == null) { global::ProtoBuf.Meta.TypeModel.ThrowCannotCreateInstance(typeof(global::Behave.Assets.Node)); }
                        reader.SkipField();
                        break;
                }
            }
            // An empty Node message with no supplied instance throws rather than returning null.
            if(obj == null) {
                global::ProtoBuf.Meta.TypeModel.ThrowCannotCreateInstance(typeof(global::Behave.Assets.Node));
            }
            // The hook runs only after the loop, once every field of this object and its nested
            // parts has been read. In this code it is called only from Read(Node), not from the
            // Component or subtype overloads.
            global::Behave.Assets.PrioritySelector selector = obj as global::Behave.Assets.PrioritySelector;
            if (selector != null) { selector.OnDeserialized(); }
            return obj;
        }
        /// <summary>
        /// Writes only Tester's own fields. The exact-type check rejects subclasses, as in the
        /// other leaf overloads.
        /// </summary>
        private static void Write(global::Behave.Assets.Tester obj, global::ProtoBuf.ProtoWriter writer) {
            if (global::System.Object.ReferenceEquals(obj.GetType(), typeof(global::Behave.Assets.Tester))) { }
            else { global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.Assets.Tester), obj.GetType()); }
            if (obj.m_Target != null) {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, writer);
                // The target is tracked by reference under key 36, the same key Writer.m_Target
                // uses for Record. A record shared by a tester and a writer is written once.
                global::ProtoBuf.BclHelpers.WriteNetObject(obj.m_Target, writer, 36, global::ProtoBuf.BclHelpers.NetObjectOptions.UseConstructor | global::ProtoBuf.BclHelpers.NetObjectOptions.AsReference);
            }
            // A value equal to default(TesterType) is not written, so a reader leaves m_Type at
            // its constructor value.
            if (obj.m_Type != default(global::Behave.Assets.TesterType)) {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, writer);
                // The enum is written through an explicit mapping rather than its underlying
                // value: Larger becomes 0, Smaller 1, Equal 2. Changing the enum's numeric values
                // does not change the wire format, but a new member needs a new case here and in
                // Read.
                switch (obj.m_Type) {
                    case global::Behave.Assets.TesterType.Larger: global::ProtoBuf.ProtoWriter.WriteInt32(0, writer); break;
                    case global::Behave.Assets.TesterType.Smaller: global::ProtoBuf.ProtoWriter.WriteInt32(1, writer); break;
                    case global::Behave.Assets.TesterType.Equal: global::ProtoBuf.ProtoWriter.WriteInt32(2, writer); break;
                    default:
                        // Any value outside the three mapped members throws during writing instead
                        // of producing data that Read could not map back.
                        global::ProtoBuf.ProtoWriter.ThrowEnumException(writer, obj.m_Type);
                        break;
                }
            }
            if (obj.m_Value != default(float)) {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Fixed32, writer);
                global::ProtoBuf.ProtoWriter.WriteSingle(obj.m_Value, writer);
            }
            // Precision is a plain Int32 varint and is omitted when zero. A negative precision is
            // still written, taking the ten-byte form that protocol buffers use for negative int32
            // values.
            if (obj.m_Precision != default(int)) {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Variant, writer);
                global::ProtoBuf.ProtoWriter.WriteInt32(obj.m_Precision, writer);
            }
        }
        /// <summary>
        /// Creates the Tester on the first field it meets when none was supplied, and returns a new
        /// registered instance even for an empty message.
        /// </summary>
        private static global::Behave.Assets.Tester Read(global::Behave.Assets.Tester obj, global::ProtoBuf.ProtoReader reader) {
            // tmp2 is declared outside the loop and overwritten on each field-2 occurrence. If the
            // field repeats, the last value wins.
            global::Behave.Assets.TesterType tmp2 = default(global::Behave.Assets.TesterType);
            int fieldNumber;
            while ((fieldNumber = reader.ReadFieldHeader()) > 0) {
                switch (fieldNumber) {
                    case 1: {
                        if (obj == null) { global::Behave.Assets.Tester _v = new global::Behave.Assets.Tester(); global::ProtoBuf.ProtoReader.NoteObject(_v, reader); obj = _v; }
                        global::Behave.Assets.Tester _a = obj;
                        global::Behave.Assets.Record tmpr1 = (global::Behave.Assets.Record) global::ProtoBuf.BclHelpers.ReadNetObject(obj.m_Target, reader, 36, typeof(global::Behave.Assets.Record), global::ProtoBuf.BclHelpers.NetObjectOptions.UseConstructor | global::ProtoBuf.BclHelpers.NetObjectOptions.AsReference);
                        if (tmpr1 != null) { _a.m_Target = tmpr1; }
                        break;
                    }
                    case 2: {
                        if (obj == null) { global::Behave.Assets.Tester _v = new global::Behave.Assets.Tester(); global::ProtoBuf.ProtoReader.NoteObject(_v, reader); obj = _v; }
                        global::Behave.Assets.Tester _a = obj;
                        int _x = reader.ReadInt32();
                        // The mapping is the reverse of Write: a wire value of 1 becomes Smaller,
                        // then it is stored in m_Type. Wire values other than 0, 1 or 2 throw
                        // instead of being cast.
                        switch (_x) {
                            case 0: tmp2 = global::Behave.Assets.TesterType.Larger; break;
                            case 1: tmp2 = global::Behave.Assets.TesterType.Smaller; break;
                            case 2: tmp2 = global::Behave.Assets.TesterType.Equal; break;
                            default:
                                reader.ThrowEnumException(typeof(global::Behave.Assets.TesterType), _x);
                                break;
                        }
                        _a.m_Type = tmp2;
                        break;
                    }
                    case 3:
                        if (obj == null) { global::Behave.Assets.Tester _v = new global::Behave.Assets.Tester(); global::ProtoBuf.ProtoReader.NoteObject(_v, reader); obj = _v; }
                        // The float arrives as Fixed32 under field 3, matching Write. A zero value
                        // is never on the wire, so it is never assigned here.
                        obj.m_Value = reader.ReadSingle();
                        break;
                    case 4:
                        if (obj == null) { global::Behave.Assets.Tester _v = new global::Behave.Assets.Tester(); global::ProtoBuf.ProtoReader.NoteObject(_v, reader); obj = _v; }
                        obj.m_Precision = reader.ReadInt32();
                        break;
                    default:
                        if (obj == null) { global::Behave.Assets.Tester _v = new global::Behave.Assets.Tester(); global::ProtoBuf.ProtoReader.NoteObject(_v, reader); obj = _v; }
                        reader.SkipField();
                        break;
                }
            }
            if(obj == null) {
                global::Behave.Assets.Tester _v = new global::Behave.Assets.Tester();
                global::ProtoBuf.ProtoReader.NoteObject(_v, reader);
                obj = _v;
            }
            return obj;
        }
        /// <summary>
        /// Writes the target tree and the parameter values. The exact-type check rejects subclasses
        /// of Reference.
        /// </summary>
        private static void Write(global::Behave.Assets.Reference obj, global::ProtoBuf.ProtoWriter writer) {
            if (global::System.Object.ReferenceEquals(obj.GetType(), typeof(global::Behave.Assets.Reference))) { }
            else { global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.Assets.Reference), obj.GetType()); }
            if (obj.m_Target != null) {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, writer);
                // Key 52 with AsReference is the same pairing Component uses for m_Tree, so the
                // same Tree instance referenced from both places is written once.
                global::ProtoBuf.BclHelpers.WriteNetObject(obj.m_Target, writer, 52, global::ProtoBuf.BclHelpers.NetObjectOptions.UseConstructor | global::ProtoBuf.BclHelpers.NetObjectOptions.AsReference);
            }
            if (obj.m_ParameterValues != null) {
                // Each parameter value is a repeated field-2 entry tracked under key 41. A null or
                // empty list writes nothing.
                foreach (global::Behave.Assets.ParameterValue o in obj.m_ParameterValues) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, writer); global::ProtoBuf.BclHelpers.WriteNetObject(o, writer, 41, global::ProtoBuf.BclHelpers.NetObjectOptions.UseConstructor | global::ProtoBuf.BclHelpers.NetObjectOptions.AsReference); }
            }
        }
        /// <summary>
        /// Same lazy creation as the other leaf overloads. The parameter-value list is merged the
        /// same way as Component's parameters.
        /// </summary>
        private static global::Behave.Assets.Reference Read(global::Behave.Assets.Reference obj, global::ProtoBuf.ProtoReader reader) {
            int fieldNumber;
            while ((fieldNumber = reader.ReadFieldHeader()) > 0) {
                switch (fieldNumber) {
                    case 1: {
                        if (obj == null) { global::Behave.Assets.Reference _v = new global::Behave.Assets.Reference(); global::ProtoBuf.ProtoReader.NoteObject(_v, reader); obj = _v; }
                        global::Behave.Assets.Reference _a = obj;
                        global::Behave.Assets.Tree tmpr1 = (global::Behave.Assets.Tree) global::ProtoBuf.BclHelpers.ReadNetObject(obj.m_Target, reader, 52, typeof(global::Behave.Assets.Tree), global::ProtoBuf.BclHelpers.NetObjectOptions.UseConstructor | global::ProtoBuf.BclHelpers.NetObjectOptions.AsReference);
                        if (tmpr1 != null) { _a.m_Target = tmpr1; }
                        break;
                    }
                    case 2: {
                        if (obj == null) { global::Behave.Assets.Reference _v = new global::Behave.Assets.Reference(); global::ProtoBuf.ProtoReader.NoteObject(_v, reader); obj = _v; }
                        global::Behave.Assets.Reference _a = obj;
                        // Entries are appended to any existing list, and the field is assigned
                        // only when a new list had to be created.
                        System.Collections.Generic.List<global::Behave.Assets.ParameterValue> _tmpr2 = _a.m_ParameterValues;
                        System.Collections.Generic.List<global::Behave.Assets.ParameterValue> _assign = _tmpr2;
                        if (_tmpr2 == null) { _tmpr2 = new System.Collections.Generic.List<global::Behave.Assets.ParameterValue>(); }
                        {
                            int _field = reader.FieldNumber;
                            // Elements start from null and are read under key 41 with the same
                            // options used by Write, so shared values resolve to one instance.
                            do { _tmpr2.Add((global::Behave.Assets.ParameterValue) global::ProtoBuf.BclHelpers.ReadNetObject(null, reader, 41, typeof(global::Behave.Assets.ParameterValue), global::ProtoBuf.BclHelpers.NetObjectOptions.UseConstructor | global::ProtoBuf.BclHelpers.NetObjectOptions.AsReference)); }
                            while (reader.TryReadFieldHeader(_field));
                        }
                        System.Collections.Generic.List<global::Behave.Assets.ParameterValue> _tmp2 = _tmpr2;
                        if (!object.ReferenceEquals(_assign, _tmp2)) { _a.m_ParameterValues = _tmp2; }
                        break;
                    }
                    default:
                        if (obj == null) { global::Behave.Assets.Reference _v = new global::Behave.Assets.Reference(); global::ProtoBuf.ProtoReader.NoteObject(_v, reader); obj = _v; }
                        reader.SkipField();
                        break;
                }
            }
            if(obj == null) {
                global::Behave.Assets.Reference _v = new global::Behave.Assets.Reference();
                global::ProtoBuf.ProtoReader.NoteObject(_v, reader);
                obj = _v;
            }
            return obj;
        }
        /// <summary>
        /// Writes the target record and a float value. Only an object whose runtime type is exactly
        /// Writer is accepted.
        /// </summary>
        private static void Write(global::Behave.Assets.Writer obj, global::ProtoBuf.ProtoWriter writer) {
            if (global::System.Object.ReferenceEquals(obj.GetType(), typeof(global::Behave.Assets.Writer))) { }
            else { global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.Assets.Writer), obj.GetType()); }
            if (obj.m_Target != null) {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, writer);
                global::ProtoBuf.BclHelpers.WriteNetObject(obj.m_Target, writer, 36, global::ProtoBuf.BclHelpers.NetObjectOptions.UseConstructor | global::ProtoBuf.BclHelpers.NetObjectOptions.AsReference);
            }
            // Zero is omitted. A reader then keeps the constructor's value for m_Value.
            if (obj.m_Value != default(float)) {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Fixed32, writer);
                global::ProtoBuf.ProtoWriter.WriteSingle(obj.m_Value, writer);
            }
        }
        /// <summary>
        /// Mirrors the Writer layout: field 1 is the record under key 36, field 2 the Fixed32
        /// float. Unknown fields are skipped, and an empty message still yields a registered
        /// Writer.
        /// </summary>
        private static global::Behave.Assets.Writer Read(global::Behave.Assets.Writer obj, global::ProtoBuf.ProtoReader reader) {
            int fieldNumber;
            while ((fieldNumber = reader.ReadFieldHeader()) > 0) {
                switch (fieldNumber) {
                    case 1:
                        if (obj == null) { global::Behave.Assets.Writer _v = new global::Behave.Assets.Writer(); global::ProtoBuf.ProtoReader.NoteObject(_v, reader); obj = _v; }
                        global::Behave.Assets.Writer _a = obj;
                        // The existing target is passed to the helper and replaced only by a
                        // non-null result.
                        global::Behave.Assets.Record tmpr1 = (global::Behave.Assets.Record) global::ProtoBuf.BclHelpers.ReadNetObject(obj.m_Target, reader, 36, typeof(global::Behave.Assets.Record), global::ProtoBuf.BclHelpers.NetObjectOptions.UseConstructor | global::ProtoBuf.BclHelpers.NetObjectOptions.AsReference);
                        if (tmpr1 != null) { _a.m_Target = tmpr1; }
                        break;
                    case 2:
                        if (obj == null) { global::Behave.Assets.Writer _v = new global::Behave.Assets.Writer(); global::ProtoBuf.ProtoReader.NoteObject(_v, reader); obj = _v; }
                        obj.m_Value = reader.ReadSingle();
                        break;
                    default:
                        if (obj == null) { global::Behave.Assets.Writer _v = new global::Behave.Assets.Writer(); global::ProtoBuf.ProtoReader.NoteObject(_v, reader); obj = _v; }
                        reader.SkipField();
                        break;
                }
            }
            if(obj == null) {
                global::Behave.Assets.Writer _v = new global::Behave.Assets.Writer();
                global::ProtoBuf.ProtoReader.NoteObject(_v, reader);
                obj = _v;
            }
            return obj;
        }
    }
}
#pragma warning restore CS1591, CS0612, CS3021
