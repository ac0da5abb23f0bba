/*
 * Converts several asset and graph-node types to and from the protobuf wire format, as static
 * Write and Read pairs on the partial Serializer type model. The Write methods skip null, zero or
 * default members. Each Read walks field headers until its message ends. It creates its object
 * lazily on the first field and registers it with NoteObject so that reference tracking can
 * resolve it. Node hierarchies nest: GraphNode wraps its concrete subtype in a sub-item under
 * fields 101–103, CombineNode does the same for OperatorNode and GateNode under 101–102, and the
 * Read methods call each other recursively to mirror that. Shared objects go through BclHelpers
 * net-object calls with AsReference, so the type key given on the write side and the read side of
 * a member must match.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;
namespace Behave.Debugger {
internal sealed partial class Serializer : TypeModel {
#pragma warning disable CS1591, CS0612, CS3021, IDE1006
/// <summary>
/// Fills obj when one is passed in, otherwise creates a new BroadcastAvailable on the first field
/// seen. Field 1 holds bytes, field 2 a 32-bit integer and field 3 a 64-bit integer.
/// </summary>
private static global::Behave.Assets.BroadcastAvailable Read(global::Behave.Assets.BroadcastAvailable obj, ProtoReader reader)
{
    // ReadFieldHeader returns 0 at the end of the current message or sub-item, which ends the
    // loop. Each case consumes exactly its own field's payload.
    int fieldNumber; while((fieldNumber = reader.ReadFieldHeader()) > 0) switch(fieldNumber) {
    case 1:
    {
    // NoteObject registers the new instance with the reader before any data is applied to it.
    // Every case repeats this guard so the first field to arrive, whichever it is, creates the
    // object.
    if(obj==null) global::ProtoBuf.ProtoReader.NoteObject((global::Behave.Assets.BroadcastAvailable) (obj=new global::Behave.Assets.BroadcastAvailable()), reader);
    var target = obj; 
    // AppendBytes adds the incoming bytes after any bytes already in IP instead of replacing them.
    // For example, 4 existing bytes plus 4 incoming bytes give an 8-byte array when merging into
    // an instance that is already filled.
    if(global::ProtoBuf.ProtoReader.AppendBytes(obj.IP, reader) is byte[] bytes) target.IP = bytes;
            break;
    }
    case 2:
    {
    if(obj==null) global::ProtoBuf.ProtoReader.NoteObject((global::Behave.Assets.BroadcastAvailable) (obj=new global::Behave.Assets.BroadcastAvailable()), reader);
    obj.Port = reader.ReadInt32();
            break;
    }
    case 3:
    {
    if(obj==null) global::ProtoBuf.ProtoReader.NoteObject((global::Behave.Assets.BroadcastAvailable) (obj=new global::Behave.Assets.BroadcastAvailable()), reader);
    obj.Ticks = reader.ReadInt64();
            break;
    }
    default:
    {
    // Unknown field numbers are stored in the object's extension data instead of being skipped as
    // in the other Read methods here.
    if(obj==null) global::ProtoBuf.ProtoReader.NoteObject((global::Behave.Assets.BroadcastAvailable) (obj=new global::Behave.Assets.BroadcastAvailable()), reader);
    reader.AppendExtensionData(obj);
            break;
    }
    }
    // A message with no fields at all still returns a new, registered instance rather than null.
    if(obj==null) global::ProtoBuf.ProtoReader.NoteObject((global::Behave.Assets.BroadcastAvailable) (obj=new global::Behave.Assets.BroadcastAvailable()), reader);
    return obj;
}
/// <summary>
/// Field 1 carries the library, field 2 the name, and field 3 repeats once per record. The
/// exact-type check makes any subclass of Collection throw.
/// </summary>
private static void Write(global::Behave.Assets.Collection obj, ProtoWriter writer)
{
    if(!ReferenceEquals(obj.GetType(), typeof(global::Behave.Assets.Collection))) TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.Assets.Collection), obj.GetType());
    // Written as a net object with AsReference, so a library shared by several collections is
    // serialized once and then referred to. Key 38 must equal the key used in the matching Read.
    if(obj.m_Library is global::Behave.Assets.Library library) { ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, writer);global::ProtoBuf.BclHelpers.WriteNetObject(library,writer, 38, global::ProtoBuf.BclHelpers.NetObjectOptions.AsReference | global::ProtoBuf.BclHelpers.NetObjectOptions.UseConstructor); }
    // A null name writes nothing, so on read the name keeps whatever the new instance holds.
    if (obj.m_Name != null) { ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, writer); ProtoWriter.WriteString(obj.m_Name, writer); }
    if(obj.m_Records is List<global::Behave.Assets.Record> records) {
    // Each record is its own field-3 entry. A null list and an empty list both write nothing.
    foreach(global::Behave.Assets.Record record in records){ ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.String, writer);global::ProtoBuf.BclHelpers.WriteNetObject(record,writer, 36, global::ProtoBuf.BclHelpers.NetObjectOptions.AsReference | global::ProtoBuf.BclHelpers.NetObjectOptions.UseConstructor);}
    }
}
private static global::Behave.Assets.Collection Read(global::Behave.Assets.Collection obj, ProtoReader reader)
{
    int fieldNumber; while((fieldNumber = reader.ReadFieldHeader()) > 0) switch(fieldNumber) {
    case 1:
    {
    if(obj==null) global::ProtoBuf.ProtoReader.NoteObject((global::Behave.Assets.Collection) (obj=new global::Behave.Assets.Collection()), reader);
    var target = obj; 
    // The current m_Library is handed to ReadNetObject, and only a non-null result replaces it.
    var library = (global::Behave.Assets.Library)global::ProtoBuf.BclHelpers.ReadNetObject(obj.m_Library, reader, 38, typeof(global::Behave.Assets.Library), global::ProtoBuf.BclHelpers.NetObjectOptions.AsReference | global::ProtoBuf.BclHelpers.NetObjectOptions.UseConstructor);
    if(library != null) target.m_Library = library;
            break;
    }
    case 2:
    {
    if(obj==null) global::ProtoBuf.ProtoReader.NoteObject((global::Behave.Assets.Collection) (obj=new global::Behave.Assets.Collection()), reader);
    var target = obj; 
    // A null result leaves the previous name in place.
    if(reader.ReadString() is string name) target.m_Name = name;
            break;
    }
    case 3:
    {
    if(obj==null) global::ProtoBuf.ProtoReader.NoteObject((global::Behave.Assets.Collection) (obj=new global::Behave.Assets.Collection()), reader);
    var target = obj; 
    // When a list already exists, records are appended to it rather than replacing it. Reading 3
    // records into a Collection that already holds 2 gives 5.
    var existing = target.m_Records; 
    var records = existing ?? new List<global::Behave.Assets.Record>(); 
    // TryReadFieldHeader keeps reading while the next header is also field 3, so a run of adjacent
    // entries is read in one pass. A later run re-enters this case and appends again. The list is
    // assigned back only when it was created here.
    int nextFieldNumber = reader.FieldNumber; do { records.Add((global::Behave.Assets.Record)global::ProtoBuf.BclHelpers.ReadNetObject(null, reader, 36, typeof(global::Behave.Assets.Record), global::ProtoBuf.BclHelpers.NetObjectOptions.AsReference | global::ProtoBuf.BclHelpers.NetObjectOptions.UseConstructor)); } while(reader.TryReadFieldHeader(nextFieldNumber));if(!ReferenceEquals(existing, records)) target.m_Records = records;
            break;
    }
    default:
    {
    if(obj==null) global::ProtoBuf.ProtoReader.NoteObject((global::Behave.Assets.Collection) (obj=new global::Behave.Assets.Collection()), reader);
    // Unknown fields are skipped and lost.
    reader.SkipField();
            break;
    }
    }
    if(obj==null) global::ProtoBuf.ProtoReader.NoteObject((global::Behave.Assets.Collection) (obj=new global::Behave.Assets.Collection()), reader);
    return obj;
}
/// <summary>
/// A concrete OperatorNode or GateNode is written first, as a nested sub-item under field 101 or
/// 102, and the comment shared by both follows under field 1. A plain CombineNode writes no
/// sub-item, and any other subclass throws.
/// </summary>
private static void Write(global::Behave.Assets.CombineNode obj, ProtoWriter writer)
{
    if(obj is global::Behave.Assets.OperatorNode operatorNode) {
    // StartSubItem and EndSubItem bracket the nested message so that its length prefix covers
    // exactly the subtype's data. They must stay paired.
    ProtoWriter.WriteFieldHeader(101, global::ProtoBuf.WireType.String, writer);SubItemToken token = ProtoWriter.StartSubItem(null, writer); Write(operatorNode, writer);ProtoWriter.EndSubItem(token, writer);
    } else if(obj is global::Behave.Assets.GateNode gateNode) {
    ProtoWriter.WriteFieldHeader(102, global::ProtoBuf.WireType.String, writer);SubItemToken token = ProtoWriter.StartSubItem(null, writer); Write(gateNode, writer);ProtoWriter.EndSubItem(token, writer);
    } else {
    if(!ReferenceEquals(obj.GetType(), typeof(global::Behave.Assets.CombineNode))) TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.Assets.CombineNode), obj.GetType());
    }
    // The comment goes through the net-object path with AsReference and key 0 instead of a plain
    // string write, so Read must use the same path and key.
    if(obj.m_Comment is string comment) { ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, writer);global::ProtoBuf.BclHelpers.WriteNetObject(comment,writer, 0, global::ProtoBuf.BclHelpers.NetObjectOptions.AsReference); }
}
/// <summary>
/// CombineNode itself is never instantiated here. Reaching field 1, an unknown field or the end
/// with obj still null throws. Without an existing instance, a subtype field (101 or 102) must
/// therefore come before field 1, which is the order Write produces.
/// </summary>
private static global::Behave.Assets.CombineNode Read(global::Behave.Assets.CombineNode obj, ProtoReader reader)
{
    int fieldNumber; while((fieldNumber = reader.ReadFieldHeader()) > 0) switch(fieldNumber) {
    case 1:
    {
    if(obj==null) { TypeModel.ThrowCannotCreateInstance(typeof(global::Behave.Assets.CombineNode)); obj=null; }
    var target = obj; 
    var comment = (string)global::ProtoBuf.BclHelpers.ReadNetObject(obj.m_Comment, reader, 0, typeof(string), global::ProtoBuf.BclHelpers.NetObjectOptions.AsReference);
    if(comment != null) target.m_Comment = comment;
            break;
    }
    case 101:
    {
    // If obj already exists but is another kind of node, a new OperatorNode is created and
    // registered, and Merge carries the existing object's data into it, so the node changes type.
    // If obj is null, the cast below passes null and the OperatorNode Read creates the instance.
    if(obj != null && !(obj is global::Behave.Assets.OperatorNode) ) { var created = new global::Behave.Assets.OperatorNode(); global::ProtoBuf.ProtoReader.NoteObject(created, reader); obj = (global::Behave.Assets.CombineNode)ProtoReader.Merge(reader, obj, created); }
    // The sub-item limits the nested Read to the bytes of field 101. The returned node replaces
    // obj, so later field 1 data lands on the concrete instance.
    SubItemToken token = ProtoReader.StartSubItem(reader); obj=Read((global::Behave.Assets.OperatorNode)obj, reader) ; ProtoReader.EndSubItem(token, reader);
            break;
    }
    case 102:
    {
    // Same conversion as for field 101, targeting GateNode.
    if(obj != null && !(obj is global::Behave.Assets.GateNode) ) { var created = new global::Behave.Assets.GateNode(); global::ProtoBuf.ProtoReader.NoteObject(created, reader); obj = (global::Behave.Assets.CombineNode)ProtoReader.Merge(reader, obj, created); }
    SubItemToken token = ProtoReader.StartSubItem(reader); obj=Read((global::Behave.Assets.GateNode)obj, reader) ; ProtoReader.EndSubItem(token, reader);
            break;
    }
    default:
    {
    if(obj==null) { TypeModel.ThrowCannotCreateInstance(typeof(global::Behave.Assets.CombineNode)); obj=null; }
    reader.SkipField();
            break;
    }
    }
    if(obj==null) { TypeModel.ThrowCannotCreateInstance(typeof(global::Behave.Assets.CombineNode)); obj=null; }
    return obj;
}
/// <summary>
/// Picks exactly one subtype field: 101 for any CombineNode, 102 for ConstantNode and 103 for
/// RecordNode. GraphNode has no fields of its own. Because the CombineNode test comes first, an
/// OperatorNode is written as field 101 containing field 101 containing the operator's fields.
/// </summary>
private static void Write(global::Behave.Assets.GraphNode obj, ProtoWriter writer)
{
    if(obj is global::Behave.Assets.CombineNode combineNode) {
    ProtoWriter.WriteFieldHeader(101, global::ProtoBuf.WireType.String, writer);SubItemToken token = ProtoWriter.StartSubItem(null, writer); Write(combineNode, writer);ProtoWriter.EndSubItem(token, writer);
    } else if(obj is global::Behave.Assets.ConstantNode constantNode) {
    ProtoWriter.WriteFieldHeader(102, global::ProtoBuf.WireType.String, writer);SubItemToken token = ProtoWriter.StartSubItem(null, writer); Write(constantNode, writer);ProtoWriter.EndSubItem(token, writer);
    } else if(obj is global::Behave.Assets.RecordNode recordNode) {
    ProtoWriter.WriteFieldHeader(103, global::ProtoBuf.WireType.String, writer);SubItemToken token = ProtoWriter.StartSubItem(null, writer); Write(recordNode, writer);ProtoWriter.EndSubItem(token, writer);
    } else {
    // Only a node whose runtime type is exactly GraphNode reaches this check without throwing, and
    // it writes nothing.
    if(!ReferenceEquals(obj.GetType(), typeof(global::Behave.Assets.GraphNode))) TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.Assets.GraphNode), obj.GetType());
    }
}
/// <summary>
/// Dispatches on the subtype field. Field 101 recurses into the CombineNode Read, which then
/// chooses the concrete kind from its inner field.
/// </summary>
private static global::Behave.Assets.GraphNode Read(global::Behave.Assets.GraphNode obj, ProtoReader reader)
{
    int fieldNumber; while((fieldNumber = reader.ReadFieldHeader()) > 0) switch(fieldNumber) {
    case 101:
    {
    // CombineNode cannot be created, so turning an existing node of another kind into one throws
    // instead of merging.
    if(obj != null && !(obj is global::Behave.Assets.CombineNode) ) { TypeModel.ThrowCannotCreateInstance(typeof(global::Behave.Assets.CombineNode)); obj = (global::Behave.Assets.GraphNode)ProtoReader.Merge(reader, obj, null); }
    SubItemToken token = ProtoReader.StartSubItem(reader); obj=Read((global::Behave.Assets.CombineNode)obj, reader) ; ProtoReader.EndSubItem(token, reader);
            break;
    }
    case 102:
    {
    // An existing node of another kind is converted into a new ConstantNode by merging its data
    // into it.
    if(obj != null && !(obj is global::Behave.Assets.ConstantNode) ) { var created = new global::Behave.Assets.ConstantNode(); global::ProtoBuf.ProtoReader.NoteObject(created, reader); obj = (global::Behave.Assets.GraphNode)ProtoReader.Merge(reader, obj, created); }
    SubItemToken token = ProtoReader.StartSubItem(reader); obj=Read((global::Behave.Assets.ConstantNode)obj, reader) ; ProtoReader.EndSubItem(token, reader);
            break;
    }
    case 103:
    {
    // Same conversion as for field 102, targeting RecordNode.
    if(obj != null && !(obj is global::Behave.Assets.RecordNode) ) { var created = new global::Behave.Assets.RecordNode(); global::ProtoBuf.ProtoReader.NoteObject(created, reader); obj = (global::Behave.Assets.GraphNode)ProtoReader.Merge(reader, obj, created); }
    SubItemToken token = ProtoReader.StartSubItem(reader); obj=Read((global::Behave.Assets.RecordNode)obj, reader) ; ProtoReader.EndSubItem(token, reader);
            break;
    }
    default:
    {
    if(obj==null) { TypeModel.ThrowCannotCreateInstance(typeof(global::Behave.Assets.GraphNode)); obj=null; }
    reader.SkipField();
            break;
    }
    }
    // A GraphNode message with no subtype field and no existing instance throws, because GraphNode
    // itself is never created.
    if(obj==null) { TypeModel.ThrowCannotCreateInstance(typeof(global::Behave.Assets.GraphNode)); obj=null; }
    return obj;
}
private static void Write(global::Behave.Assets.ConstantNode obj, ProtoWriter writer)
{
    if(!ReferenceEquals(obj.GetType(), typeof(global::Behave.Assets.ConstantNode))) TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.Assets.ConstantNode), obj.GetType());
    // Zero is not written, and because -0f compares equal to 0f it is skipped too. A missing field
    // leaves the value the new instance already holds. Fixed32 is the 4-byte encoding that
    // ReadSingle expects.
    if(obj.m_Value != 0f) { ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Fixed32, writer); ProtoWriter.WriteSingle(obj.m_Value, writer); }
}
private static global::Behave.Assets.ConstantNode Read(global::Behave.Assets.ConstantNode obj, ProtoReader reader)
{
    int fieldNumber; while((fieldNumber = reader.ReadFieldHeader()) > 0) switch(fieldNumber) {
    case 1:
    {
    if(obj==null) global::ProtoBuf.ProtoReader.NoteObject((global::Behave.Assets.ConstantNode) (obj=new global::Behave.Assets.ConstantNode()), reader);
    // Repeated occurrences overwrite each other, so the last one wins.
    obj.m_Value = reader.ReadSingle();
            break;
    }
    default:
    {
    if(obj==null) global::ProtoBuf.ProtoReader.NoteObject((global::Behave.Assets.ConstantNode) (obj=new global::Behave.Assets.ConstantNode()), reader);
    reader.SkipField();
            break;
    }
    }
    if(obj==null) global::ProtoBuf.ProtoReader.NoteObject((global::Behave.Assets.ConstantNode) (obj=new global::Behave.Assets.ConstantNode()), reader);
    return obj;
}
private static void Write(global::Behave.Assets.RecordNode obj, ProtoWriter writer)
{
    if(!ReferenceEquals(obj.GetType(), typeof(global::Behave.Assets.RecordNode))) TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.Assets.RecordNode), obj.GetType());
    // Uses the same key 36 and options as the record list in Collection. A RecordNode that points
    // at a record also listed in a Collection therefore resolves to that same record object after
    // reading, not to a copy.
    if(obj.m_Target is global::Behave.Assets.Record record) { ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, writer);global::ProtoBuf.BclHelpers.WriteNetObject(record,writer, 36, global::ProtoBuf.BclHelpers.NetObjectOptions.AsReference | global::ProtoBuf.BclHelpers.NetObjectOptions.UseConstructor); }
}
private static global::Behave.Assets.RecordNode Read(global::Behave.Assets.RecordNode obj, ProtoReader reader)
{
    int fieldNumber; while((fieldNumber = reader.ReadFieldHeader()) > 0) switch(fieldNumber) {
    case 1:
    {
    if(obj==null) global::ProtoBuf.ProtoReader.NoteObject((global::Behave.Assets.RecordNode) (obj=new global::Behave.Assets.RecordNode()), reader);
    var target = obj; 
    var record = (global::Behave.Assets.Record)global::ProtoBuf.BclHelpers.ReadNetObject(obj.m_Target, reader, 36, typeof(global::Behave.Assets.Record), global::ProtoBuf.BclHelpers.NetObjectOptions.AsReference | global::ProtoBuf.BclHelpers.NetObjectOptions.UseConstructor);
    // A null result keeps any target already set.
    if(record != null) target.m_Target = record;
            break;
    }
    default:
    {
    if(obj==null) global::ProtoBuf.ProtoReader.NoteObject((global::Behave.Assets.RecordNode) (obj=new global::Behave.Assets.RecordNode()), reader);
    reader.SkipField();
            break;
    }
    }
    if(obj==null) global::ProtoBuf.ProtoReader.NoteObject((global::Behave.Assets.RecordNode) (obj=new global::Behave.Assets.RecordNode()), reader);
    return obj;
}
private static void Write(global::Behave.Assets.GateNode obj, ProtoWriter writer)
{
    if(!ReferenceEquals(obj.GetType(), typeof(global::Behave.Assets.GateNode))) TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.Assets.GateNode), obj.GetType());
    // Each child is written as a GraphNode net object under key 32, so its concrete kind is
    // resolved through the GraphNode dispatch and shared children are written once.
    if(obj.m_Children is List<global::Behave.Assets.GraphNode> children) {
    foreach(global::Behave.Assets.GraphNode child in children){ ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, writer);global::ProtoBuf.BclHelpers.WriteNetObject(child,writer, 32, global::ProtoBuf.BclHelpers.NetObjectOptions.AsReference | global::ProtoBuf.BclHelpers.NetObjectOptions.UseConstructor);}
    }
    // The type is written only when it differs from default(GateType). It is written as an
    // explicit wire number: Largest 0, Smallest 1, Equal 2. These numbers come from the switch,
    // not from the enum's own values, so a new member needs a case here and in Read. A value
    // without a case throws.
    if(obj.m_Type != default(global::Behave.Assets.GateType)) {
        ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, writer); global::Behave.Assets.GateType gateType = obj.m_Type; switch(gateType) {
            case global::Behave.Assets.GateType.Largest: ProtoWriter.WriteInt32(0, writer); break;
            case global::Behave.Assets.GateType.Smallest: ProtoWriter.WriteInt32(1, writer); break;
            case global::Behave.Assets.GateType.Equal: ProtoWriter.WriteInt32(2, writer); break;
            default: ProtoWriter.ThrowEnumException(writer, gateType); break;
        }
    }
    // Precision is a varint written only when non-zero. Negative values take 10 bytes on the wire,
    // as in any protobuf int32.
    if(obj.m_Precision != 0) { ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, writer); ProtoWriter.WriteInt32(obj.m_Precision, writer); }
}
private static global::Behave.Assets.GateNode Read(global::Behave.Assets.GateNode obj, ProtoReader reader)
{
    // gateType starts at the enum default and is overwritten by each field 2, so if that field
    // repeats the last value wins.
    global::Behave.Assets.GateType gateType=default(global::Behave.Assets.GateType);int fieldNumber; while((fieldNumber = reader.ReadFieldHeader()) > 0) switch(fieldNumber) {
    case 1:
    {
    if(obj==null) global::ProtoBuf.ProtoReader.NoteObject((global::Behave.Assets.GateNode) (obj=new global::Behave.Assets.GateNode()), reader);
    var target = obj; 
    var existing = target.m_Children; 
    var children = existing ?? new List<global::Behave.Assets.GraphNode>(); 
    // Children are appended to an existing list in the same way as Collection records. Each entry
    // goes back through the GraphNode Read with key 32.
    int nextFieldNumber = reader.FieldNumber; do { children.Add((global::Behave.Assets.GraphNode)global::ProtoBuf.BclHelpers.ReadNetObject(null, reader, 32, typeof(global::Behave.Assets.GraphNode), global::ProtoBuf.BclHelpers.NetObjectOptions.AsReference | global::ProtoBuf.BclHelpers.NetObjectOptions.UseConstructor)); } while(reader.TryReadFieldHeader(nextFieldNumber));if(!ReferenceEquals(existing, children)) target.m_Children = children;
            break;
    }
    case 2:
    {
    if(obj==null) global::ProtoBuf.ProtoReader.NoteObject((global::Behave.Assets.GateNode) (obj=new global::Behave.Assets.GateNode()), reader);
    var target = obj; 
    { int raw = reader.ReadInt32(); switch(raw) {
        case 0: gateType = global::Behave.Assets.GateType.Largest; break;
        case 1: gateType = global::Behave.Assets.GateType.Smallest; break;
        case 2: gateType = global::Behave.Assets.GateType.Equal; break;
        default: reader.ThrowEnumException(typeof(global::Behave.Assets.GateType), raw); break;
    } }
    target.m_Type = gateType;
            break;
    }
    case 3:
    {
    if(obj==null) global::ProtoBuf.ProtoReader.NoteObject((global::Behave.Assets.GateNode) (obj=new global::Behave.Assets.GateNode()), reader);
    // Repeated occurrences overwrite each other, so the last one wins.
    obj.m_Precision = reader.ReadInt32();
            break;
    }
    default:
    {
    if(obj==null) global::ProtoBuf.ProtoReader.NoteObject((global::Behave.Assets.GateNode) (obj=new global::Behave.Assets.GateNode()), reader);
    reader.SkipField();
            break;
    }
    }
    if(obj==null) global::ProtoBuf.ProtoReader.NoteObject((global::Behave.Assets.GateNode) (obj=new global::Behave.Assets.GateNode()), reader);
    return obj;
}
/// <summary>
/// Uses the same layout as GateNode for children (field 1) and type (field 2), but has no precision
/// field.
/// </summary>
private static void Write(global::Behave.Assets.OperatorNode obj, ProtoWriter writer)
{
    if(!ReferenceEquals(obj.GetType(), typeof(global::Behave.Assets.OperatorNode))) TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.Assets.OperatorNode), obj.GetType());
    if(obj.m_Children is List<global::Behave.Assets.GraphNode> children) {
    foreach(global::Behave.Assets.GraphNode child in children){ ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, writer);global::ProtoBuf.BclHelpers.WriteNetObject(child,writer, 32, global::ProtoBuf.BclHelpers.NetObjectOptions.AsReference | global::ProtoBuf.BclHelpers.NetObjectOptions.UseConstructor);}
    }
    // Wire numbers are Addition 0, Subtraction 1, Multiplication 2 and Division 3. A default type
    // writes nothing, and any other value throws.
    if(obj.m_Type != default(global::Behave.Assets.OperatorType)) {
        ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, writer); global::Behave.Assets.OperatorType operatorType = obj.m_Type; switch(operatorType) {
            case global::Behave.Assets.OperatorType.Addition: ProtoWriter.WriteInt32(0, writer); break;
            case global::Behave.Assets.OperatorType.Subtraction: ProtoWriter.WriteInt32(1, writer); break;
            case global::Behave.Assets.OperatorType.Multiplication: ProtoWriter.WriteInt32(2, writer); break;
            case global::Behave.Assets.OperatorType.Division: ProtoWriter.WriteInt32(3, writer); break;
            default: ProtoWriter.ThrowEnumException(writer, operatorType); break;
        }
    }
}
private static global::Behave.Assets.OperatorNode Read(global::Behave.Assets.OperatorNode obj, ProtoReader reader)
{
    global::Behave.Assets.OperatorType operatorType=default(global::Behave.Assets.OperatorType);int fieldNumber; while((fieldNumber = reader.ReadFieldHeader()) > 0) switch(fieldNumber) {
    case 1:
    {
    if(obj==null) global::ProtoBuf.ProtoReader.NoteObject((global::Behave.Assets.OperatorNode) (obj=new global::Behave.Assets.OperatorNode()), reader);
    var target = obj; 
    var existing = target.m_Children; 
    var children = existing ?? new List<global::Behave.Assets.GraphNode>(); 
    // Children are appended to an existing list when there is one, and each child is read through
    // the GraphNode dispatch.
    int nextFieldNumber = reader.FieldNumber; do { children.Add((global::Behave.Assets.GraphNode)global::ProtoBuf.BclHelpers.ReadNetObject(null, reader, 32, typeof(global::Behave.Assets.GraphNode), global::ProtoBuf.BclHelpers.NetObjectOptions.AsReference | global::ProtoBuf.BclHelpers.NetObjectOptions.UseConstructor)); } while(reader.TryReadFieldHeader(nextFieldNumber));if(!ReferenceEquals(existing, children)) target.m_Children = children;
            break;
    }
    case 2:
    {
    if(obj==null) global::ProtoBuf.ProtoReader.NoteObject((global::Behave.Assets.OperatorNode) (obj=new global::Behave.Assets.OperatorNode()), reader);
    var target = obj; 
    { int raw = reader.ReadInt32(); switch(raw) {
        case 0: operatorType = global::Behave.Assets.OperatorType.Addition; break;
        case 1: operatorType = global::Behave.Assets.OperatorType.Subtraction; break;
        case 2: operatorType = global::Behave.Assets.OperatorType.Multiplication; break;
        case 3: operatorType = global::Behave.Assets.OperatorType.Division; break;
        default: reader.ThrowEnumException(typeof(global::Behave.Assets.OperatorType), raw); break;
    } }
    target.m_Type = operatorType;
            break;
    }
    default:
    {
    if(obj==null) global::ProtoBuf.ProtoReader.NoteObject((global::Behave.Assets.OperatorNode) (obj=new global::Behave.Assets.OperatorNode()), reader);
    reader.SkipField();
            break;
    }
    }
    if(obj==null) global::ProtoBuf.ProtoReader.NoteObject((global::Behave.Assets.OperatorNode) (obj=new global::Behave.Assets.OperatorNode()), reader);
    return obj;
}
/// <summary>
/// Field 1 carries the source, field 2 the destination and field 3 the control flag. Subclasses of
/// Connection throw.
/// </summary>
private static void Write(global::Behave.Assets.Connection obj, ProtoWriter writer)
{
    if(!ReferenceEquals(obj.GetType(), typeof(global::Behave.Assets.Connection))) TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.Assets.Connection), obj.GetType());
    // The source and destination are each written only when their pattern match succeeds, which
    // rules out null. Both use key 22, so a component that is the source of one connection and the
    // destination of another is written once and shared by reference.
    if(obj.m_From is global::Behave.Assets.OutputComponent from) { ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, writer);global::ProtoBuf.BclHelpers.WriteNetObject(from,writer, 22, global::ProtoBuf.BclHelpers.NetObjectOptions.AsReference | global::ProtoBuf.BclHelpers.NetObjectOptions.UseConstructor); }
    if(obj.m_To is global::Behave.Assets.Component to) { ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, writer);global::ProtoBuf.BclHelpers.WriteNetObject(to,writer, 22, global::ProtoBuf.BclHelpers.NetObjectOptions.AsReference | global::ProtoBuf.BclHelpers.NetObjectOptions.UseConstructor); }
    // Only true is written. An absent field 3 stands for false.
    if(obj.m_Control) { ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.m_Control, writer); }
}
#pragma warning restore CS1591, CS0612, CS3021, IDE1006
}
}
