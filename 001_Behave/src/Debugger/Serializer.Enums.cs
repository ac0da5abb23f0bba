/*
 * Encodes and decodes several debugger asset types and enums in the protobuf binary format by
 * hand, so no reflection is needed at run time. Serialize receives an integer key, which
 * GetKeyImpl resolves from the knownTypes table, and passes the boxed value to the matching Write
 * overload. Each Read overload walks field headers until the message ends, creates the target
 * object only when it first needs one, and always returns a non-null object. Message Read/Write
 * pairs recurse into nested messages through start/end sub-item tokens. The enum overloads map
 * each member to a fixed wire integer and reject anything outside that table.
 */
namespace Behave.Debugger {
    using System;
    using ProtoBuf;
    using ProtoBuf.Meta;
    using Behave.Assets;
    
    #pragma warning disable CS1591, CS0612, CS3021, IDE1006
    internal sealed partial class Serializer : ProtoBuf.Meta.TypeModel {
        /// <summary>
        /// Merges an UpdateOverride message into the given object, or into a new one when instance
        /// is null, then returns it. Fields 1 to 4 map to TreeID, Name, Value and Enabled. Fields
        /// absent from the stream leave the object's existing values untouched, so passing a
        /// populated instance gives merge semantics rather than replacement.
        /// </summary>
        private static global::Behave.Assets.UpdateOverride Read(global::Behave.Assets.UpdateOverride instance, ProtoBuf.ProtoReader reader) {
            int field;
            // ReadFieldHeader yields a positive field number for each field present and 0 at the
            // end of the message or sub-item, which ends the loop. Fields can arrive in any order,
            // and a repeated field simply overwrites the earlier value.
            while ((field = reader.ReadFieldHeader()) > 0) switch (field) {
                case 1:
                    // The object is created lazily in every case so that a caller-supplied
                    // instance is reused. A new object is made only when the caller passed null.
                    if(instance == null) {
                        var newRef = new global::Behave.Assets.UpdateOverride();
                        // Registers the freshly made object with the reader before any field is
                        // assigned to it, so the reader knows about it while the rest of the
                        // message is still being decoded.
                        ProtoBuf.ProtoReader.NoteObject(newRef, reader);
                        instance = newRef;
                    }
                    // Field 1 is a varint decoded as a 32-bit signed integer into TreeID.
                    instance.TreeID = reader.ReadInt32();
                    break;
                // Field 2 is a length-delimited string. A null result from ReadString is not
                // assigned, so Name keeps its previous value in that case.
                case 2:
                    if(instance == null) {
                        var newRef = new global::Behave.Assets.UpdateOverride();
                        ProtoBuf.ProtoReader.NoteObject(newRef, reader);
                        instance = newRef;
                    }
                    { var tmp = instance; string val = reader.ReadString(); if (val != null) tmp.Name = val; }
                    break;
                case 3:
                    if(instance == null) {
                        var newRef = new global::Behave.Assets.UpdateOverride();
                        ProtoBuf.ProtoReader.NoteObject(newRef, reader);
                        instance = newRef;
                    }
                    // Field 3 becomes Value as a 32-bit integer; a zero on the wire sets Value to
                    // 0 rather than being skipped.
                    instance.Value = reader.ReadInt32();
                    break;
                case 4:
                    if(instance == null) {
                        var newRef = new global::Behave.Assets.UpdateOverride();
                        ProtoBuf.ProtoReader.NoteObject(newRef, reader);
                        instance = newRef;
                    }
                    // Field 4 is a varint read as a boolean for Enabled.
                    instance.Enabled = reader.ReadBoolean();
                    break;
                default:
                    // clearly it's an extension field, so we can demand instantiation
                    if(instance == null) {
                        var newRef = new global::Behave.Assets.UpdateOverride();
                        ProtoBuf.ProtoReader.NoteObject(newRef, reader);
                        instance = newRef;
                    }
                    // Field numbers this method does not recognise are preserved rather than
                    // dropped: the reader stores the raw field in the object's extension data. The
                    // cast requires UpdateOverride to implement IExtensible, otherwise it throws
                    // InvalidCastException.
                    reader.AppendExtensionData((ProtoBuf.IExtensible)instance);
                    break;
            }

            // An empty message, with no fields at all, never enters the switch, so this final
            // check still creates and registers an object. The method therefore never returns
            // null.
            if (instance == null) {
                var newRef = new global::Behave.Assets.UpdateOverride();
                ProtoBuf.ProtoReader.NoteObject(newRef, reader);
                instance = newRef;
            }
            return instance;
        }
        /// <summary>
        /// Writes an UpdateTree as fields 1 to 4 in order, then any stored extension fields. Fields
        /// 1 to 3 are written even when they hold default values, so a reader always sees them.
        /// Field 4 is written only when a subtree exists.
        /// </summary>
        static void Write(global::Behave.Assets.UpdateTree instance, ProtoBuf.ProtoWriter writer) {
            // Only the exact UpdateTree type is accepted. A derived instance is rejected through
            // ThrowUnexpectedSubtype, because the fields of the derived type would otherwise be
            // silently lost.
            if (((object)(instance.GetType())) != typeof(global::Behave.Assets.UpdateTree)) ThrowUnexpectedSubtype(typeof(global::Behave.Assets.UpdateTree), instance.GetType());
            {
                // ID goes out as field 1 with the varint wire type. For example, ID 5 becomes a
                // header for field 1 followed by the varint 5.
                int num = instance.ID;
                ProtoBuf.ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                ProtoBuf.ProtoWriter.WriteInt32(num, writer);
            }
            {
                // ActiveComponentID is field 2 and, like ID, is emitted unconditionally.
                int num = instance.ActiveComponentID;
                ProtoBuf.ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
                ProtoBuf.ProtoWriter.WriteInt32(num, writer);
            }
            {
                // Plugged is field 3. A false value is still written, as a varint 0.
                bool val = instance.Plugged;
                ProtoBuf.ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
                ProtoBuf.ProtoWriter.WriteBoolean(val, writer);
            }
            // A null SubtreeUpdate produces no field 4 at all, which the reader then treats as
            // "leave the existing subtree as is".
            if(instance.SubtreeUpdate != null) {
                global::Behave.Assets.UpdateTree tmp = instance.SubtreeUpdate;
                ProtoBuf.ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
                // StartSubItem and EndSubItem bracket the nested message so that it is framed as a
                // length-delimited field (wire type String). The token ties the pair together and
                // must be passed back unchanged.
                ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(tmp, writer);
                // Recurses into the same overload, so a chain of nested subtrees is written
                // depth-first. Each level applies the same exact-type check.
                Write(tmp, writer);
                ProtoBuf.ProtoWriter.EndSubItem(token, writer);
            }
            // Re-emits any unknown fields that were captured when this object was read. This lets
            // data from a newer schema survive a read/write round trip.
            ProtoBuf.ProtoWriter.AppendExtensionData((ProtoBuf.IExtensible)instance, writer);
        }
        /// <summary>
        /// Mirror of the UpdateTree writer: fields 1 to 3 fill the scalar members, field 4 decodes
        /// a nested UpdateTree, and any other field is kept as extension data. Like the
        /// UpdateOverride reader, it reuses a supplied instance and never returns null.
        /// </summary>
        private static global::Behave.Assets.UpdateTree Read(global::Behave.Assets.UpdateTree instance, ProtoBuf.ProtoReader reader) {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) switch (field) {
                case 1:
                    if(instance == null) {
                        var newRef = new global::Behave.Assets.UpdateTree();
                        ProtoBuf.ProtoReader.NoteObject(newRef, reader);
                        instance = newRef;
                    }
                    instance.ID = reader.ReadInt32();
                    break;
                case 2:
                    if(instance == null) {
                        var newRef = new global::Behave.Assets.UpdateTree();
                        ProtoBuf.ProtoReader.NoteObject(newRef, reader);
                        instance = newRef;
                    }
                    instance.ActiveComponentID = reader.ReadInt32();
                    break;
                case 3:
                    if(instance == null) {
                        var newRef = new global::Behave.Assets.UpdateTree();
                        ProtoBuf.ProtoReader.NoteObject(newRef, reader);
                        instance = newRef;
                    }
                    instance.Plugged = reader.ReadBoolean();
                    break;
                case 4:
                    if(instance == null) {
                        var newRef = new global::Behave.Assets.UpdateTree();
                        ProtoBuf.ProtoReader.NoteObject(newRef, reader);
                        instance = newRef;
                    }
                    { var tmp = instance; 
                    // The existing SubtreeUpdate is handed to the recursive Read, so the nested
                    // fields merge into the current subtree instead of replacing it. When it is
                    // null, the recursive call creates a new one.
                    global::Behave.Assets.UpdateTree val = instance.SubtreeUpdate;
                    // StartSubItem limits the reader to the length of the nested message. Inside
                    // the recursion, ReadFieldHeader returns 0 at that boundary, not at the end of
                    // the outer stream.
                    var token = ProtoBuf.ProtoReader.StartSubItem(reader); val = Read(val, reader);
                    // EndSubItem must run after the recursive read to restore the outer message's
                    // limits. The result is non-null because the recursive Read always returns an
                    // object, so the assignment always happens.
                    ProtoBuf.ProtoReader.EndSubItem(token, reader); if (val != null) tmp.SubtreeUpdate = val; }
                    break;
                default:
                    // clearly it's an extension field, so we can demand instantiation
                    if(instance == null) {
                        var newRef = new global::Behave.Assets.UpdateTree();
                        ProtoBuf.ProtoReader.NoteObject(newRef, reader);
                        instance = newRef;
                    }
                    // Unrecognised fields are stored on the object through IExtensible, and the
                    // writer appends them again later.
                    reader.AppendExtensionData((ProtoBuf.IExtensible)instance);
                    break;
            }

            // Guarantees a result even when the stream held no fields for this UpdateTree.
            if (instance == null) {
                var newRef = new global::Behave.Assets.UpdateTree();
                ProtoBuf.ProtoReader.NoteObject(newRef, reader);
                instance = newRef;
            }
            return instance;
        }
        /// <summary>
        /// Writes a VersionContainer with a single field, m_Version. Unlike the UpdateTree writer,
        /// it skips a zero value and appends no extension data.
        /// </summary>
        static void Write(global::Behave.Assets.VersionContainer instance, ProtoBuf.ProtoWriter writer) {
            if (((object)(instance.GetType())) != typeof(global::Behave.Assets.VersionContainer)) ThrowUnexpectedSubtype(typeof(global::Behave.Assets.VersionContainer), instance.GetType());
            {
                int num = instance.m_Version;
                // A version of 0 is omitted entirely. An empty message therefore reads back with
                // whatever m_Version the new object starts with, which stays consistent only while
                // that starting value is 0.
                if (num != 0) {
                    ProtoBuf.ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                    ProtoBuf.ProtoWriter.WriteInt32(num, writer);
                }
            }
        }
        /// <summary>
        /// Reads field 1 into m_Version. Any other field is discarded, not kept, so unknown data
        /// does not survive a round trip for this type.
        /// </summary>
        private static global::Behave.Assets.VersionContainer Read(global::Behave.Assets.VersionContainer instance, ProtoBuf.ProtoReader reader) {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) switch (field) {
                case 1:
                    if(instance == null) {
                        var newRef = new global::Behave.Assets.VersionContainer();
                        ProtoBuf.ProtoReader.NoteObject(newRef, reader);
                        instance = newRef;
                    }
                    instance.m_Version = reader.ReadInt32();
                    break;
                default:
                    // unexpected field
                    if(instance == null) {
                        var newRef = new global::Behave.Assets.VersionContainer();
                        ProtoBuf.ProtoReader.NoteObject(newRef, reader);
                        instance = newRef;
                    }
                    // SkipField consumes the unknown field's payload according to its wire type so
                    // that the next header is read from the right position. An object is still
                    // created first, so a message made only of unknown fields yields a non-null
                    // result.
                    reader.SkipField();
                    break;
            }

            // Covers a stream with no fields, for example a version of 0 that the writer omitted.
            if (instance == null) {
                var newRef = new global::Behave.Assets.VersionContainer();
                ProtoBuf.ProtoReader.NoteObject(newRef, reader);
                instance = newRef;
            }
            return instance;
        }
        /// <summary>
        /// Enum writers emit field 1 as a varint holding a fixed code rather than the enum's own
        /// numeric value. For example, TesterType.Equal goes out as header (field 1, varint)
        /// followed by 2. Changing these codes would break data written earlier.
        /// </summary>
        static void Write(Behave.Assets.TesterType instance, ProtoBuf.ProtoWriter writer) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            switch(instance) {
                case Behave.Assets.TesterType.Larger: ProtoBuf.ProtoWriter.WriteInt32(0, writer); break;
                case Behave.Assets.TesterType.Smaller: ProtoBuf.ProtoWriter.WriteInt32(1, writer); break;
                case Behave.Assets.TesterType.Equal: ProtoBuf.ProtoWriter.WriteInt32(2, writer); break;
                // Any value outside the named members, such as a cast integer, reaches
                // ThrowEnumException. The field header has already been written by then.
                default: ProtoBuf.ProtoWriter.ThrowEnumException(writer, instance); break;
            }
        }
        /// <summary>
        /// Enum readers read the varint value directly with no header loop; the caller has already
        /// consumed the field header. The incoming instance is overwritten on every recognised
        /// code.
        /// </summary>
        private static Behave.Assets.TesterType Read(Behave.Assets.TesterType instance, ProtoBuf.ProtoReader reader) {
            int val = reader.ReadInt32();
            switch(val) {
                case 0: instance = Behave.Assets.TesterType.Larger; break;
                case 1: instance = Behave.Assets.TesterType.Smaller; break;
                case 2: instance = Behave.Assets.TesterType.Equal; break;
                // Codes outside 0 to 2 go to ThrowEnumException. For example, a stored 3 is never
                // mapped onto a TesterType member.
                default: reader.ThrowEnumException(typeof(Behave.Assets.TesterType), val); break;
            }
            return instance;
        }
        /// <summary>
        /// This enum's codes start at 1, not 0: One is written as 1 and All as 2.
        /// </summary>
        static void Write(Behave.Assets.ComponentCompletionType instance, ProtoBuf.ProtoWriter writer) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            switch(instance) {
                case Behave.Assets.ComponentCompletionType.One: ProtoBuf.ProtoWriter.WriteInt32(1, writer); break;
                case Behave.Assets.ComponentCompletionType.All: ProtoBuf.ProtoWriter.WriteInt32(2, writer); break;
                default: ProtoBuf.ProtoWriter.ThrowEnumException(writer, instance); break;
            }
        }
        private static Behave.Assets.ComponentCompletionType Read(Behave.Assets.ComponentCompletionType instance, ProtoBuf.ProtoReader reader) {
            int val = reader.ReadInt32();
            switch(val) {
                // A wire value of 0 has no case here and falls to the enum exception, so a
                // zero-valued ComponentCompletionType cannot be decoded.
                case 1: instance = Behave.Assets.ComponentCompletionType.One; break;
                case 2: instance = Behave.Assets.ComponentCompletionType.All; break;
                default: reader.ThrowEnumException(typeof(Behave.Assets.ComponentCompletionType), val); break;
            }
            return instance;
        }
        /// <summary>
        /// Codes for ChildCompletionType: Success 0, Failure 1, SuccessOrFailure 2.
        /// </summary>
        static void Write(Behave.Assets.ChildCompletionType instance, ProtoBuf.ProtoWriter writer) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            switch(instance) {
                case Behave.Assets.ChildCompletionType.Success: ProtoBuf.ProtoWriter.WriteInt32(0, writer); break;
                case Behave.Assets.ChildCompletionType.Failure: ProtoBuf.ProtoWriter.WriteInt32(1, writer); break;
                case Behave.Assets.ChildCompletionType.SuccessOrFailure: ProtoBuf.ProtoWriter.WriteInt32(2, writer); break;
                default: ProtoBuf.ProtoWriter.ThrowEnumException(writer, instance); break;
            }
        }
        /// <summary>
        /// Inverse of the writer above. The codes must stay in step with it for round trips to
        /// work.
        /// </summary>
        private static Behave.Assets.ChildCompletionType Read(Behave.Assets.ChildCompletionType instance, ProtoBuf.ProtoReader reader) {
            int val = reader.ReadInt32();
            switch(val) {
                case 0: instance = Behave.Assets.ChildCompletionType.Success; break;
                case 1: instance = Behave.Assets.ChildCompletionType.Failure; break;
                case 2: instance = Behave.Assets.ChildCompletionType.SuccessOrFailure; break;
                default: reader.ThrowEnumException(typeof(Behave.Assets.ChildCompletionType), val); break;
            }
            return instance;
        }
        /// <summary>
        /// PrioritySelectorType has two codes: Standard 0 and Record 1.
        /// </summary>
        static void Write(Behave.Assets.PrioritySelectorType instance, ProtoBuf.ProtoWriter writer) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            switch(instance) {
                case Behave.Assets.PrioritySelectorType.Standard: ProtoBuf.ProtoWriter.WriteInt32(0, writer); break;
                case Behave.Assets.PrioritySelectorType.Record: ProtoBuf.ProtoWriter.WriteInt32(1, writer); break;
                default: ProtoBuf.ProtoWriter.ThrowEnumException(writer, instance); break;
            }
        }
        /// <summary>
        /// Reads 0 or 1 back into PrioritySelectorType; any other code is reported as an enum
        /// error.
        /// </summary>
        private static Behave.Assets.PrioritySelectorType Read(Behave.Assets.PrioritySelectorType instance, ProtoBuf.ProtoReader reader) {
            int val = reader.ReadInt32();
            switch(val) {
                case 0: instance = Behave.Assets.PrioritySelectorType.Standard; break;
                case 1: instance = Behave.Assets.PrioritySelectorType.Record; break;
                default: reader.ThrowEnumException(typeof(Behave.Assets.PrioritySelectorType), val); break;
            }
            return instance;
        }
        /// <summary>
        /// GateType uses the same 0, 1, 2 layout as TesterType, but is its own table and can
        /// diverge independently.
        /// </summary>
        static void Write(Behave.Assets.GateType instance, ProtoBuf.ProtoWriter writer) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            switch(instance) {
                case Behave.Assets.GateType.Largest: ProtoBuf.ProtoWriter.WriteInt32(0, writer); break;
                case Behave.Assets.GateType.Smallest: ProtoBuf.ProtoWriter.WriteInt32(1, writer); break;
                case Behave.Assets.GateType.Equal: ProtoBuf.ProtoWriter.WriteInt32(2, writer); break;
                default: ProtoBuf.ProtoWriter.ThrowEnumException(writer, instance); break;
            }
        }
        /// <summary>
        /// Decodes the three GateType codes; any other integer is rejected.
        /// </summary>
        private static Behave.Assets.GateType Read(Behave.Assets.GateType instance, ProtoBuf.ProtoReader reader) {
            int val = reader.ReadInt32();
            switch(val) {
                case 0: instance = Behave.Assets.GateType.Largest; break;
                case 1: instance = Behave.Assets.GateType.Smallest; break;
                case 2: instance = Behave.Assets.GateType.Equal; break;
                default: reader.ThrowEnumException(typeof(Behave.Assets.GateType), val); break;
            }
            return instance;
        }
        /// <summary>
        /// OperatorType codes run from 0 (Addition) to 3 (Division).
        /// </summary>
        static void Write(Behave.Assets.OperatorType instance, ProtoBuf.ProtoWriter writer) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            switch(instance) {
                case Behave.Assets.OperatorType.Addition: ProtoBuf.ProtoWriter.WriteInt32(0, writer); break;
                case Behave.Assets.OperatorType.Subtraction: ProtoBuf.ProtoWriter.WriteInt32(1, writer); break;
                case Behave.Assets.OperatorType.Multiplication: ProtoBuf.ProtoWriter.WriteInt32(2, writer); break;
                case Behave.Assets.OperatorType.Division: ProtoBuf.ProtoWriter.WriteInt32(3, writer); break;
                default: ProtoBuf.ProtoWriter.ThrowEnumException(writer, instance); break;
            }
        }
        /// <summary>
        /// Maps codes 0 to 3 back to OperatorType. For example, a stored 3 becomes Division and 4
        /// raises the enum error.
        /// </summary>
        private static Behave.Assets.OperatorType Read(Behave.Assets.OperatorType instance, ProtoBuf.ProtoReader reader) {
            int val = reader.ReadInt32();
            switch(val) {
                case 0: instance = Behave.Assets.OperatorType.Addition; break;
                case 1: instance = Behave.Assets.OperatorType.Subtraction; break;
                case 2: instance = Behave.Assets.OperatorType.Multiplication; break;
                case 3: instance = Behave.Assets.OperatorType.Division; break;
                default: reader.ThrowEnumException(typeof(Behave.Assets.OperatorType), val); break;
            }
            return instance;
        }
        /// <summary>
        /// MessageType codes are dense from 0 (BroadcastAvailable) to 20 (Ping). A new message kind
        /// needs a new code here and a matching case in the reader below.
        /// </summary>
        static void Write(Behave.Assets.MessageType instance, ProtoBuf.ProtoWriter writer) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            switch(instance) {
                case Behave.Assets.MessageType.BroadcastAvailable: ProtoBuf.ProtoWriter.WriteInt32(0, writer); break;
                case Behave.Assets.MessageType.InitialStateEnd: ProtoBuf.ProtoWriter.WriteInt32(1, writer); break;
                case Behave.Assets.MessageType.AddAgent: ProtoBuf.ProtoWriter.WriteInt32(2, writer); break;
                case Behave.Assets.MessageType.AddTree: ProtoBuf.ProtoWriter.WriteInt32(3, writer); break;
                case Behave.Assets.MessageType.AddAgentTrees: ProtoBuf.ProtoWriter.WriteInt32(4, writer); break;
                case Behave.Assets.MessageType.AddCollection: ProtoBuf.ProtoWriter.WriteInt32(5, writer); break;
                case Behave.Assets.MessageType.UpdateTree: ProtoBuf.ProtoWriter.WriteInt32(6, writer); break;
                case Behave.Assets.MessageType.UpdateCollection: ProtoBuf.ProtoWriter.WriteInt32(7, writer); break;
                case Behave.Assets.MessageType.SetTreePlugged: ProtoBuf.ProtoWriter.WriteInt32(8, writer); break;
                case Behave.Assets.MessageType.TickTree: ProtoBuf.ProtoWriter.WriteInt32(9, writer); break;
                case Behave.Assets.MessageType.ResetTree: ProtoBuf.ProtoWriter.WriteInt32(10, writer); break;
                case Behave.Assets.MessageType.AddOverride: ProtoBuf.ProtoWriter.WriteInt32(11, writer); break;
                case Behave.Assets.MessageType.RemoveOverride: ProtoBuf.ProtoWriter.WriteInt32(12, writer); break;
                case Behave.Assets.MessageType.UpdateOverride: ProtoBuf.ProtoWriter.WriteInt32(13, writer); break;
                case Behave.Assets.MessageType.RemoveTree: ProtoBuf.ProtoWriter.WriteInt32(14, writer); break;
                case Behave.Assets.MessageType.RemoveAgent: ProtoBuf.ProtoWriter.WriteInt32(15, writer); break;
                case Behave.Assets.MessageType.RemoveCollection: ProtoBuf.ProtoWriter.WriteInt32(16, writer); break;
                case Behave.Assets.MessageType.AddBreakPoint: ProtoBuf.ProtoWriter.WriteInt32(17, writer); break;
                case Behave.Assets.MessageType.RemoveBreakPoint: ProtoBuf.ProtoWriter.WriteInt32(18, writer); break;
                case Behave.Assets.MessageType.UpdateBreakPoint: ProtoBuf.ProtoWriter.WriteInt32(19, writer); break;
                case Behave.Assets.MessageType.Ping: ProtoBuf.ProtoWriter.WriteInt32(20, writer); break;
                default: ProtoBuf.ProtoWriter.ThrowEnumException(writer, instance); break;
            }
        }
        /// <summary>
        /// Inverse MessageType table. For example, a varint 13 yields UpdateOverride and 9 yields
        /// TickTree; anything above 20 or below 0 is rejected.
        /// </summary>
        private static Behave.Assets.MessageType Read(Behave.Assets.MessageType instance, ProtoBuf.ProtoReader reader) {
            int val = reader.ReadInt32();
            switch(val) {
                case 0: instance = Behave.Assets.MessageType.BroadcastAvailable; break;
                case 1: instance = Behave.Assets.MessageType.InitialStateEnd; break;
                case 2: instance = Behave.Assets.MessageType.AddAgent; break;
                case 3: instance = Behave.Assets.MessageType.AddTree; break;
                case 4: instance = Behave.Assets.MessageType.AddAgentTrees; break;
                case 5: instance = Behave.Assets.MessageType.AddCollection; break;
                case 6: instance = Behave.Assets.MessageType.UpdateTree; break;
                case 7: instance = Behave.Assets.MessageType.UpdateCollection; break;
                case 8: instance = Behave.Assets.MessageType.SetTreePlugged; break;
                case 9: instance = Behave.Assets.MessageType.TickTree; break;
                case 10: instance = Behave.Assets.MessageType.ResetTree; break;
                case 11: instance = Behave.Assets.MessageType.AddOverride; break;
                case 12: instance = Behave.Assets.MessageType.RemoveOverride; break;
                case 13: instance = Behave.Assets.MessageType.UpdateOverride; break;
                case 14: instance = Behave.Assets.MessageType.RemoveTree; break;
                case 15: instance = Behave.Assets.MessageType.RemoveAgent; break;
                case 16: instance = Behave.Assets.MessageType.RemoveCollection; break;
                case 17: instance = Behave.Assets.MessageType.AddBreakPoint; break;
                case 18: instance = Behave.Assets.MessageType.RemoveBreakPoint; break;
                case 19: instance = Behave.Assets.MessageType.UpdateBreakPoint; break;
                case 20: instance = Behave.Assets.MessageType.Ping; break;
                default: reader.ThrowEnumException(typeof(Behave.Assets.MessageType), val); break;
            }
            return instance;
        }
        /// <summary>
        /// ParameterType codes: Context 0, String 1, Float 2.
        /// </summary>
        static void Write(Behave.Assets.ParameterType instance, ProtoBuf.ProtoWriter writer) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            switch(instance) {
                case Behave.Assets.ParameterType.Context: ProtoBuf.ProtoWriter.WriteInt32(0, writer); break;
                case Behave.Assets.ParameterType.String: ProtoBuf.ProtoWriter.WriteInt32(1, writer); break;
                case Behave.Assets.ParameterType.Float: ProtoBuf.ProtoWriter.WriteInt32(2, writer); break;
                default: ProtoBuf.ProtoWriter.ThrowEnumException(writer, instance); break;
            }
        }
        /// <summary>
        /// Decodes the three ParameterType codes; other values go to the enum exception.
        /// </summary>
        private static Behave.Assets.ParameterType Read(Behave.Assets.ParameterType instance, ProtoBuf.ProtoReader reader) {
            int val = reader.ReadInt32();
            switch(val) {
                case 0: instance = Behave.Assets.ParameterType.Context; break;
                case 1: instance = Behave.Assets.ParameterType.String; break;
                case 2: instance = Behave.Assets.ParameterType.Float; break;
                default: reader.ThrowEnumException(typeof(Behave.Assets.ParameterType), val); break;
            }
            return instance;
        }
        /// <summary>
        /// Maps a runtime type to the integer key that Serialize switches on. The key comes from
        /// the knownTypes table held by this class.
        /// </summary>
        protected override int GetKeyImpl(System.Type type) {
            int key;
            // Only an exact match in knownTypes succeeds. A type missing from the table, including
            // an unlisted subtype, gets -1, meaning this model has no key for it.
            if(knownTypes.TryGetValue(type, out key)) return key;
            return -1;
        }
        
        /// <summary>
        /// Dispatches a value to the Write overload that matches its key. The keys 0 to 65 in this
        /// switch must agree with the ones stored in knownTypes, otherwise the cast below fails or
        /// the wrong writer runs.
        /// </summary>
        protected override void Serialize(int key, object value, ProtoBuf.ProtoWriter dest) {
			// A key outside 0 to 65 matches no case, so nothing is written and no error is raised
			// here.
			switch (key) {
				case 0:
        		    Write((global::Behave.Assets.Action)value, dest);
					break;
				case 1:
        		    Write((global::Behave.Assets.Component)value, dest);
					break;
				case 2:
        		    Write((global::Behave.Assets.Tester)value, dest);
					break;
				case 3:
        		    Write((global::Behave.Assets.Reference)value, dest);
					break;
				case 4:
        		    Write((global::Behave.Assets.Writer)value, dest);
					break;
				case 5:
        		    Write((global::Behave.Assets.OutputComponent)value, dest);
					break;
				case 6:
        		    Write((global::Behave.Assets.Parallel)value, dest);
					break;
				case 7:
        		    Write((global::Behave.Assets.DecoratorComponent)value, dest);
					break;
				case 8:
        		    Write((global::Behave.Assets.Interrupter)value, dest);
					break;
				case 9:
        		    Write((global::Behave.Assets.Repeater)value, dest);
					break;
				case 10:
        		    Write((global::Behave.Assets.Decorator)value, dest);
					break;
				case 11:
        		    Write((global::Behave.Assets.Sequence)value, dest);
					break;
				case 12:
        		    Write((global::Behave.Assets.Selector)value, dest);
					break;
				case 13:
        		    Write((global::Behave.Assets.PrioritySelector)value, dest);
					break;
				case 14:
        		    Write((global::Behave.Assets.CombineNode)value, dest);
					break;
				case 15:
        		    Write((global::Behave.Assets.ConstantNode)value, dest);
					break;
				case 16:
        		    Write((global::Behave.Assets.RecordNode)value, dest);
					break;
				case 17:
        		    Write((global::Behave.Assets.GateNode)value, dest);
					break;
				case 18:
        		    Write((global::Behave.Assets.OperatorNode)value, dest);
					break;
				case 19:
        		    Write((global::Behave.Assets.Field)value, dest);
					break;
				case 20:
        		    Write((global::Behave.Assets.UtilityGraph)value, dest);
					break;
				case 21:
        		    Write((global::Behave.Assets.UtilityCurve)value, dest);
					break;
				case 22:
        		    Write((global::Behave.Assets.Node)value, dest);
					break;
				case 23:
        		    Write((global::Behave.Assets.AddAgent)value, dest);
					break;
				case 24:
        		    Write((global::Behave.Assets.AddAgentTrees)value, dest);
					break;
				case 25:
        		    Write((global::Behave.Assets.AddBreakPoint)value, dest);
					break;
				case 26:
        		    Write((global::Behave.Assets.AddCollection)value, dest);
					break;
				case 27:
        		    Write((global::Behave.Assets.AddOverride)value, dest);
					break;
				case 28:
        		    Write((global::Behave.Assets.AddTree)value, dest);
					break;
				case 29:
        		    Write((global::Behave.Assets.AgentBlueprint)value, dest);
					break;
				case 30:
        		    Write((global::Behave.Assets.BroadcastAvailable)value, dest);
					break;
				case 31:
        		    Write((global::Behave.Assets.Collection)value, dest);
					break;
				case 32:
        		    Write((global::Behave.Assets.GraphNode)value, dest);
					break;
				case 33:
        		    Write((global::Behave.Assets.Connection)value, dest);
					break;
				case 34:
        		    Write((global::Behave.Assets.CurveKey)value, dest);
					break;
				case 35:
        		    Write((global::Behave.Assets.DebuggerSettings)value, dest);
					break;
				case 36:
        		    Write((global::Behave.Assets.Record)value, dest);
					break;
				case 37:
        		    Write((global::Behave.Assets.InitialStateEnd)value, dest);
					break;
				case 38:
        		    Write((global::Behave.Assets.Library)value, dest);
					break;
				case 39:
        		    Write((global::Behave.Assets.MessageContainer)value, dest);
					break;
				case 40:
        		    Write((global::Behave.Assets.Parameter)value, dest);
					break;
				case 41:
        		    Write((global::Behave.Assets.ParameterValue)value, dest);
					break;
				case 42:
        		    Write((global::Behave.Assets.Ping)value, dest);
					break;
				case 43:
        		    Write((global::Behave.Assets.Point)value, dest);
					break;
				case 44:
        		    Write((global::Behave.Assets.RemoveAgent)value, dest);
					break;
				case 45:
        		    Write((global::Behave.Assets.RemoveBreakPoint)value, dest);
					break;
				case 46:
        		    Write((global::Behave.Assets.RemoveCollection)value, dest);
					break;
				case 47:
        		    Write((global::Behave.Assets.RemoveOverride)value, dest);
					break;
				case 48:
        		    Write((global::Behave.Assets.RemoveTree)value, dest);
					break;
				case 49:
        		    Write((global::Behave.Assets.ResetTree)value, dest);
					break;
				case 50:
        		    Write((global::Behave.Assets.SetTreePlugged)value, dest);
					break;
				case 51:
        		    Write((global::Behave.Assets.TickTree)value, dest);
					break;
				case 52:
        		    Write((global::Behave.Assets.Tree)value, dest);
					break;
				case 53:
        		    Write((global::Behave.Assets.UpdateBreakPoint)value, dest);
					break;
				case 54:
        		    Write((global::Behave.Assets.UpdateCollection)value, dest);
					break;
				case 55:
        		    Write((global::Behave.Assets.UpdateOverride)value, dest);
					break;
				case 56:
        		    Write((global::Behave.Assets.UpdateTree)value, dest);
					break;
				case 57:
        		    Write((global::Behave.Assets.VersionContainer)value, dest);
					break;
				case 58:
        		    // Keys 58 to 65 carry boxed enums. Unboxing needs the exact enum type, so a
        		    // boxed int would throw InvalidCastException.
        		    Write((global::Behave.Assets.TesterType)value, dest);
					break;
				case 59:
        		    Write((global::Behave.Assets.ComponentCompletionType)value, dest);
					break;
				case 60:
        		    Write((global::Behave.Assets.ChildCompletionType)value, dest);
					break;
				case 61:
        		    Write((global::Behave.Assets.PrioritySelectorType)value, dest);
					break;
				case 62:
        		    Write((global::Behave.Assets.GateType)value, dest);
					break;
				case 63:
        		    Write((global::Behave.Assets.OperatorType)value, dest);
					break;
				case 64:
        		    Write((global::Behave.Assets.MessageType)value, dest);
					break;
				case 65:
        		    // ParameterType at key 65 is the last entry; a new type needs both a case here
        		    // and a matching key in knownTypes.
        		    Write((global::Behave.Assets.ParameterType)value, dest);
					break;
			}
        }
    }
}
