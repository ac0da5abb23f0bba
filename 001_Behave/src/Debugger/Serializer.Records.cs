using global::System;
using global::System.Text;
using global::System.Collections;
using global::System.Collections.Generic;
using proto=global::ProtoBuf;

namespace Behave.Debugger
{
    internal sealed partial class Serializer : global::ProtoBuf.Meta.TypeModel
    {
        /// <summary>Applies a protocol-buffer stream to an existing instance (or null), using length-prefixed data.</summary>
        private static global::Behave.Assets.Connection Read(global::Behave.Assets.Connection instance, proto::ProtoReader source)
        {
            int num;
            while ((num = source.ReadFieldHeader()) > 0)
                switch (num)
                {
                    case 1:
                        if (instance == null) { global::Behave.Assets.Connection newinstance = new global::Behave.Assets.Connection(); proto::ProtoReader.NoteObject(newinstance, source); instance = newinstance; }
                        {
                            global::Behave.Assets.OutputComponent read = (global::Behave.Assets.OutputComponent)proto::BclHelpers.ReadNetObject(instance.m_From, source, 22, typeof(global::Behave.Assets.OutputComponent), proto::BclHelpers.NetObjectOptions.AsReference | proto::BclHelpers.NetObjectOptions.UseConstructor);
                            if (read != null) instance.m_From = read;
                        }
                        break;
                    case 2:
                        if (instance == null) { global::Behave.Assets.Connection newinstance = new global::Behave.Assets.Connection(); proto::ProtoReader.NoteObject(newinstance, source); instance = newinstance; }
                        {
                            global::Behave.Assets.Component read = (global::Behave.Assets.Component)proto::BclHelpers.ReadNetObject(instance.m_To, source, 22, typeof(global::Behave.Assets.Component), proto::BclHelpers.NetObjectOptions.AsReference | proto::BclHelpers.NetObjectOptions.UseConstructor);
                            if (read != null) instance.m_To = read;
                        }
                        break;
                    case 3:
                        if (instance == null) { global::Behave.Assets.Connection newinstance = new global::Behave.Assets.Connection(); proto::ProtoReader.NoteObject(newinstance, source); instance = newinstance; }
                        instance.m_Control = source.ReadBoolean();
                        break;
                    default:
                        if (instance == null) { global::Behave.Assets.Connection newinstance = new global::Behave.Assets.Connection(); proto::ProtoReader.NoteObject(newinstance, source); instance = newinstance; }
                        source.SkipField();
                        break;
                }
            if (instance == null) { global::Behave.Assets.Connection newinstance = new global::Behave.Assets.Connection(); proto::ProtoReader.NoteObject(newinstance, source); instance = newinstance; }
            return instance;
        }
        
        private static void Write(global::Behave.Assets.CurveKey instance, proto::ProtoWriter dest)
        {
            if(instance.GetType() != typeof(global::Behave.Assets.CurveKey)) ThrowUnexpectedSubtype(typeof(global::Behave.Assets.CurveKey), instance.GetType());
            {
                float value = (global::System.Single)instance.m_Index;
                if (value != default(global::System.Single))
                {
                    proto::ProtoWriter.WriteFieldHeader(1, proto::WireType.Fixed32, dest);
                    proto::ProtoWriter.WriteSingle(value, dest);
                }
            }
            {
                float value = (global::System.Single)instance.m_Value;
                if (value != default(global::System.Single))
                {
                    proto::ProtoWriter.WriteFieldHeader(2, proto::WireType.Fixed32, dest);
                    proto::ProtoWriter.WriteSingle(value, dest);
                }
            }
        }
        
        /// <summary>Applies a protocol-buffer stream to an existing instance (or null), using length-prefixed data.</summary>
        private static global::Behave.Assets.CurveKey Read(global::Behave.Assets.CurveKey instance, proto::ProtoReader source)
        {
            int num;
            while ((num = source.ReadFieldHeader()) > 0)
                switch (num)
                {
                    case 1:
                        if (instance == null) { global::Behave.Assets.CurveKey newinstance = new global::Behave.Assets.CurveKey(); proto::ProtoReader.NoteObject(newinstance, source); instance = newinstance; }
                        instance.m_Index = source.ReadSingle();
                        break;
                    case 2:
                        if (instance == null) { global::Behave.Assets.CurveKey newinstance = new global::Behave.Assets.CurveKey(); proto::ProtoReader.NoteObject(newinstance, source); instance = newinstance; }
                        instance.m_Value = source.ReadSingle();
                        break;
                    default:
                        if (instance == null) { global::Behave.Assets.CurveKey newinstance = new global::Behave.Assets.CurveKey(); proto::ProtoReader.NoteObject(newinstance, source); instance = newinstance; }
                        source.SkipField();
                        break;
                }
            if (instance == null) { global::Behave.Assets.CurveKey newinstance = new global::Behave.Assets.CurveKey(); proto::ProtoReader.NoteObject(newinstance, source); instance = newinstance; }
            return instance;
        }
        
        private static void Write(global::Behave.Assets.DebuggerSettings instance, proto::ProtoWriter dest)
        {
            if(instance.GetType() != typeof(global::Behave.Assets.DebuggerSettings)) ThrowUnexpectedSubtype(typeof(global::Behave.Assets.DebuggerSettings), instance.GetType());
            {
                bool value = (global::System.Boolean)instance.m_AutoLaunch;
                if (value != default(global::System.Boolean))
                {
                    proto::ProtoWriter.WriteFieldHeader(1, proto::WireType.Variant, dest);
                    proto::ProtoWriter.WriteBoolean(value, dest);
                }
            }
            {
                int value = (global::System.Int32)instance.m_DefaultFrequency;
                if (value != default(global::System.Int32))
                {
                    proto::ProtoWriter.WriteFieldHeader(2, proto::WireType.Variant, dest);
                    proto::ProtoWriter.WriteInt32(value, dest);
                }
            }
        }
        
        /// <summary>Applies a protocol-buffer stream to an existing instance (or null), using length-prefixed data.</summary>
        private static global::Behave.Assets.DebuggerSettings Read(global::Behave.Assets.DebuggerSettings instance, proto::ProtoReader source)
        {
            int num;
            while ((num = source.ReadFieldHeader()) > 0)
                switch (num)
                {
                    case 1:
                        if (instance == null) { global::Behave.Assets.DebuggerSettings newinstance = new global::Behave.Assets.DebuggerSettings(); proto::ProtoReader.NoteObject(newinstance, source); instance = newinstance; }
                        instance.m_AutoLaunch = source.ReadBoolean();
                        break;
                    case 2:
                        if (instance == null) { global::Behave.Assets.DebuggerSettings newinstance = new global::Behave.Assets.DebuggerSettings(); proto::ProtoReader.NoteObject(newinstance, source); instance = newinstance; }
                        instance.m_DefaultFrequency = source.ReadInt32();
                        break;
                    default:
                        if (instance == null) { global::Behave.Assets.DebuggerSettings newinstance = new global::Behave.Assets.DebuggerSettings(); proto::ProtoReader.NoteObject(newinstance, source); instance = newinstance; }
                        source.SkipField();
                        break;
                }
            if (instance == null) { global::Behave.Assets.DebuggerSettings newinstance = new global::Behave.Assets.DebuggerSettings(); proto::ProtoReader.NoteObject(newinstance, source); instance = newinstance; }
            return instance;
        }
        
        private static void Write(global::Behave.Assets.Field instance, proto::ProtoWriter dest)
        {
            if(instance.GetType() != typeof(global::Behave.Assets.Field)) ThrowUnexpectedSubtype(typeof(global::Behave.Assets.Field), instance.GetType());
            {
                float value = (global::System.Single)instance.m_DefaultValue;
                if (value != default(global::System.Single))
                {
                    proto::ProtoWriter.WriteFieldHeader(1, proto::WireType.Fixed32, dest);
                    proto::ProtoWriter.WriteSingle(value, dest);
                }
            }
        }
        
        /// <summary>Applies a protocol-buffer stream to an existing instance (or null), using length-prefixed data.</summary>
        private static global::Behave.Assets.Field Read(global::Behave.Assets.Field instance, proto::ProtoReader source)
        {
            int num;
            while ((num = source.ReadFieldHeader()) > 0)
                switch (num)
                {
                    case 1:
                        if (instance == null) { global::Behave.Assets.Field newinstance = new global::Behave.Assets.Field(); proto::ProtoReader.NoteObject(newinstance, source); instance = newinstance; }
                        instance.m_DefaultValue = source.ReadSingle();
                        break;
                    default:
                        if (instance == null) { global::Behave.Assets.Field newinstance = new global::Behave.Assets.Field(); proto::ProtoReader.NoteObject(newinstance, source); instance = newinstance; }
                        source.SkipField();
                        break;
                }
            if (instance == null) { global::Behave.Assets.Field newinstance = new global::Behave.Assets.Field(); proto::ProtoReader.NoteObject(newinstance, source); instance = newinstance; }
            return instance;
        }
        
        private static void Write(global::Behave.Assets.Record instance, proto::ProtoWriter dest)
        {
            {
                global::Behave.Assets.UtilityCurve callback = instance as global::Behave.Assets.UtilityCurve;
                if(callback != null) { callback.OnPreSerialization(); }
            }
            global::Behave.Assets.Field f_101 = instance as global::Behave.Assets.Field;
            if(f_101 != null)
            {
                proto::ProtoWriter.WriteFieldHeader(101, proto::WireType.String, dest);
                proto::SubItemToken token_101 = proto::ProtoWriter.StartSubItem(null, dest);
                Write(f_101, dest);
                proto::ProtoWriter.EndSubItem(token_101, dest);
            }
            global::Behave.Assets.UtilityGraph f_102 = instance as global::Behave.Assets.UtilityGraph;
            if(f_101 == null && f_102 != null)
            {
                proto::ProtoWriter.WriteFieldHeader(102, proto::WireType.String, dest);
                proto::SubItemToken token_102 = proto::ProtoWriter.StartSubItem(null, dest);
                Write(f_102, dest);
                proto::ProtoWriter.EndSubItem(token_102, dest);
            }
            global::Behave.Assets.UtilityCurve f_103 = instance as global::Behave.Assets.UtilityCurve;
            if(f_101 == null && f_102 == null && f_103 != null)
            {
                proto::ProtoWriter.WriteFieldHeader(103, proto::WireType.String, dest);
                proto::SubItemToken token_103 = proto::ProtoWriter.StartSubItem(null, dest);
                Write(f_103, dest);
                proto::ProtoWriter.EndSubItem(token_103, dest);
            }
            if(f_101 == null && f_102 == null && f_103 == null && instance.GetType() != typeof(global::Behave.Assets.Record)) ThrowUnexpectedSubtype(typeof(global::Behave.Assets.Record), instance.GetType());
            {
                global::Behave.Assets.Library value = (global::Behave.Assets.Library)instance.m_Library;
                if (value != null)
                {
                    proto::ProtoWriter.WriteFieldHeader(1, proto::WireType.String, dest);
                    proto::BclHelpers.WriteNetObject(value, dest, 38, proto::BclHelpers.NetObjectOptions.AsReference | proto::BclHelpers.NetObjectOptions.UseConstructor);
                }
            }
            if (instance != null && instance.m_Name != null)
            {
                string value = (global::System.String)instance.m_Name;
                proto::ProtoWriter.WriteFieldHeader(2, proto::WireType.String, dest);
                proto::ProtoWriter.WriteString(value, dest);
            }
            if (instance != null && instance.m_Comment != null)
            {
                string value = (global::System.String)instance.m_Comment;
                proto::ProtoWriter.WriteFieldHeader(3, proto::WireType.String, dest);
                proto::ProtoWriter.WriteString(value, dest);
            }
        }
        
        /// <summary>Applies a protocol-buffer stream to an existing instance (or null), using length-prefixed data.</summary>
        private static global::Behave.Assets.Record Read(global::Behave.Assets.Record instance, proto::ProtoReader source)
        {
            int num;
            while ((num = source.ReadFieldHeader()) > 0)
                switch (num)
                {
                    case 1:
                        if (instance == null) { global::Behave.Assets.Record newinstance = new global::Behave.Assets.Record(); proto::ProtoReader.NoteObject(newinstance, source); instance = newinstance; }
                        {
                            global::Behave.Assets.Library read = (global::Behave.Assets.Library)proto::BclHelpers.ReadNetObject(instance.m_Library, source, 38, typeof(global::Behave.Assets.Library), proto::BclHelpers.NetObjectOptions.AsReference | proto::BclHelpers.NetObjectOptions.UseConstructor);
                            if (read != null) instance.m_Library = read;
                        }
                        break;
                    case 2:
                        if (instance == null) { global::Behave.Assets.Record newinstance = new global::Behave.Assets.Record(); proto::ProtoReader.NoteObject(newinstance, source); instance = newinstance; }
                        {
                            string read = source.ReadString();
                            if (read != null) instance.m_Name = read;
                        }
                        break;
                    case 3:
                        if (instance == null) { global::Behave.Assets.Record newinstance = new global::Behave.Assets.Record(); proto::ProtoReader.NoteObject(newinstance, source); instance = newinstance; }
                        {
                            string read = source.ReadString();
                            if (read != null) instance.m_Comment = read;
                        }
                        break;
                    case 101:
                        if(instance != null && !(instance is global::Behave.Assets.Field))
                        {
                            global::Behave.Assets.Field subtype_101 = new global::Behave.Assets.Field();
                            proto::ProtoReader.NoteObject(subtype_101, source);
                            instance = (global::Behave.Assets.Record)proto::ProtoReader.Merge(source, instance, subtype_101);
                        }
                        global::Behave.Assets.Field newinstance_101 = (global::Behave.Assets.Field)instance;
                        proto::SubItemToken token_101 = proto::ProtoReader.StartSubItem(source);
                        global::Behave.Assets.Field read_101 = Read(newinstance_101, source);
                        proto::ProtoReader.EndSubItem(token_101, source);
                        instance = read_101;
                        break;
                    case 102:
                        if(instance != null && !(instance is global::Behave.Assets.UtilityGraph))
                        {
                            global::Behave.Assets.UtilityGraph subtype_102 = new global::Behave.Assets.UtilityGraph();
                            proto::ProtoReader.NoteObject(subtype_102, source);
                            instance = (global::Behave.Assets.Record)proto::ProtoReader.Merge(source, instance, subtype_102);
                        }
                        global::Behave.Assets.UtilityGraph newinstance_102 = (global::Behave.Assets.UtilityGraph)instance;
                        proto::SubItemToken token_102 = proto::ProtoReader.StartSubItem(source);
                        global::Behave.Assets.UtilityGraph read_102 = Read(newinstance_102, source);
                        proto::ProtoReader.EndSubItem(token_102, source);
                        instance = read_102;
                        break;
                    case 103:
                        if(instance != null && !(instance is global::Behave.Assets.UtilityCurve))
                        {
                            global::Behave.Assets.UtilityCurve subtype_103 = new global::Behave.Assets.UtilityCurve();
                            proto::ProtoReader.NoteObject(subtype_103, source);
                            instance = (global::Behave.Assets.Record)proto::ProtoReader.Merge(source, instance, subtype_103);
                        }
                        global::Behave.Assets.UtilityCurve newinstance_103 = (global::Behave.Assets.UtilityCurve)instance;
                        proto::SubItemToken token_103 = proto::ProtoReader.StartSubItem(source);
                        global::Behave.Assets.UtilityCurve read_103 = Read(newinstance_103, source);
                        proto::ProtoReader.EndSubItem(token_103, source);
                        instance = read_103;
                        break;
                    default:
                        if (instance == null) { global::Behave.Assets.Record newinstance = new global::Behave.Assets.Record(); proto::ProtoReader.NoteObject(newinstance, source); instance = newinstance; }
                        source.SkipField();
                        break;
                }
            if (instance == null) { global::Behave.Assets.Record newinstance = new global::Behave.Assets.Record(); proto::ProtoReader.NoteObject(newinstance, source); instance = newinstance; }
            {
                global::Behave.Assets.UtilityGraph callback = instance as global::Behave.Assets.UtilityGraph;
                if(callback != null) { callback.OnDeserialized(); }
            }
            return instance;
        }
        
        private static void Write(global::Behave.Assets.UtilityGraph instance, proto::ProtoWriter dest)
        {
            if(instance.GetType() != typeof(global::Behave.Assets.UtilityGraph)) ThrowUnexpectedSubtype(typeof(global::Behave.Assets.UtilityGraph), instance.GetType());
            {
                global::Behave.Assets.GraphNode value = (global::Behave.Assets.GraphNode)instance.m_Root;
                if (value != null)
                {
                    proto::ProtoWriter.WriteFieldHeader(1, proto::WireType.String, dest);
                    proto::BclHelpers.WriteNetObject(value, dest, 32, proto::BclHelpers.NetObjectOptions.AsReference | proto::BclHelpers.NetObjectOptions.UseConstructor);
                }
            }
        }
        
        /// <summary>Applies a protocol-buffer stream to an existing instance (or null), using length-prefixed data.</summary>
        private static global::Behave.Assets.UtilityGraph Read(global::Behave.Assets.UtilityGraph instance, proto::ProtoReader source)
        {
            int num;
            while ((num = source.ReadFieldHeader()) > 0)
                switch (num)
                {
                    case 1:
                        if (instance == null) { global::Behave.Assets.UtilityGraph newinstance = new global::Behave.Assets.UtilityGraph(); proto::ProtoReader.NoteObject(newinstance, source); instance = newinstance; }
                        {
                            global::Behave.Assets.GraphNode read = (global::Behave.Assets.GraphNode)proto::BclHelpers.ReadNetObject(instance.m_Root, source, 32, typeof(global::Behave.Assets.GraphNode), proto::BclHelpers.NetObjectOptions.AsReference | proto::BclHelpers.NetObjectOptions.UseConstructor);
                            if (read != null) instance.m_Root = read;
                        }
                        break;
                    default:
                        if (instance == null) { global::Behave.Assets.UtilityGraph newinstance = new global::Behave.Assets.UtilityGraph(); proto::ProtoReader.NoteObject(newinstance, source); instance = newinstance; }
                        source.SkipField();
                        break;
                }
            if (instance == null) { global::Behave.Assets.UtilityGraph newinstance = new global::Behave.Assets.UtilityGraph(); proto::ProtoReader.NoteObject(newinstance, source); instance = newinstance; }
            return instance;
        }
        
        private static void Write(global::Behave.Assets.UtilityCurve instance, proto::ProtoWriter dest)
        {
            if(instance.GetType() != typeof(global::Behave.Assets.UtilityCurve)) ThrowUnexpectedSubtype(typeof(global::Behave.Assets.UtilityCurve), instance.GetType());
            {
                global::Behave.Assets.Record value = (global::Behave.Assets.Record)instance.m_Driver;
                if (value != null)
                {
                    proto::ProtoWriter.WriteFieldHeader(1, proto::WireType.String, dest);
                    proto::BclHelpers.WriteNetObject(value, dest, 36, proto::BclHelpers.NetObjectOptions.AsReference | proto::BclHelpers.NetObjectOptions.UseConstructor);
                }
            }
            if (instance.m_Keys != null)
            {
                System.Collections.Generic.List<global::Behave.Assets.CurveKey> list = instance.m_Keys;
                if(list != null) {
                    foreach (var item in list)
                    {
                        proto::ProtoWriter.WriteFieldHeader(2, proto::WireType.String, dest);
                        proto::BclHelpers.WriteNetObject(item, dest, 34, proto::BclHelpers.NetObjectOptions.AsReference | proto::BclHelpers.NetObjectOptions.UseConstructor);
                    }
                }
            }
        }
        
        /// <summary>Applies a protocol-buffer stream to an existing instance (or null), using length-prefixed data.</summary>
        private static global::Behave.Assets.UtilityCurve Read(global::Behave.Assets.UtilityCurve instance, proto::ProtoReader source)
        {
            int num;
            while ((num = source.ReadFieldHeader()) > 0)
                switch (num)
                {
                    case 1:
                        if (instance == null) { global::Behave.Assets.UtilityCurve newinstance = new global::Behave.Assets.UtilityCurve(); proto::ProtoReader.NoteObject(newinstance, source); instance = newinstance; }
                        {
                            global::Behave.Assets.Record read = (global::Behave.Assets.Record)proto::BclHelpers.ReadNetObject(instance.m_Driver, source, 36, typeof(global::Behave.Assets.Record), proto::BclHelpers.NetObjectOptions.AsReference | proto::BclHelpers.NetObjectOptions.UseConstructor);
                            if (read != null) instance.m_Driver = read;
                        }
                        break;
                    case 2:
                        if (instance == null) { global::Behave.Assets.UtilityCurve newinstance = new global::Behave.Assets.UtilityCurve(); proto::ProtoReader.NoteObject(newinstance, source); instance = newinstance; }
                        var tmp_m_Keys = instance.m_Keys;
                        var orig_m_Keys = tmp_m_Keys;
                        if (tmp_m_Keys == null) tmp_m_Keys = new System.Collections.Generic.List<global::Behave.Assets.CurveKey>();
                        int field = source.FieldNumber;
                        do {tmp_m_Keys.Add((global::Behave.Assets.CurveKey)proto::BclHelpers.ReadNetObject(null, source, 34, typeof(global::Behave.Assets.CurveKey), proto::BclHelpers.NetObjectOptions.AsReference | proto::BclHelpers.NetObjectOptions.UseConstructor));} while (source.TryReadFieldHeader(field));
                        if (!ReferenceEquals(orig_m_Keys, tmp_m_Keys)) instance.m_Keys = tmp_m_Keys;
                        break;
                    default:
                        if (instance == null) { global::Behave.Assets.UtilityCurve newinstance = new global::Behave.Assets.UtilityCurve(); proto::ProtoReader.NoteObject(newinstance, source); instance = newinstance; }
                        source.SkipField();
                        break;
                }
            if (instance == null) { global::Behave.Assets.UtilityCurve newinstance = new global::Behave.Assets.UtilityCurve(); proto::ProtoReader.NoteObject(newinstance, source); instance = newinstance; }
            return instance;
        }
        
        private static void Write(global::Behave.Assets.InitialStateEnd instance, proto::ProtoWriter dest)
        {
            if(instance.GetType() != typeof(global::Behave.Assets.InitialStateEnd)) ThrowUnexpectedSubtype(typeof(global::Behave.Assets.InitialStateEnd), instance.GetType());
            proto::ProtoWriter.AppendExtensionData(instance, dest);
        }
        
        /// <summary>Applies a protocol-buffer stream to an existing instance (or null), using length-prefixed data.</summary>
        private static global::Behave.Assets.InitialStateEnd Read(global::Behave.Assets.InitialStateEnd instance, proto::ProtoReader source)
        {
            int num;
            while ((num = source.ReadFieldHeader()) > 0)
                switch (num)
                {
                    default:
                        if (instance == null) { global::Behave.Assets.InitialStateEnd newinstance = new global::Behave.Assets.InitialStateEnd(); proto::ProtoReader.NoteObject(newinstance, source); instance = newinstance; }
                        source.AppendExtensionData(instance);
                        break;
                }
            if (instance == null) { global::Behave.Assets.InitialStateEnd newinstance = new global::Behave.Assets.InitialStateEnd(); proto::ProtoReader.NoteObject(newinstance, source); instance = newinstance; }
            return instance;
        }
        
        private static void Write(global::Behave.Assets.Library instance, proto::ProtoWriter dest)
        {
            {
                global::Behave.Assets.Library callback = instance as global::Behave.Assets.Library;
                if(callback != null) { callback.OnPreSerialization(); }
            }
            if(instance.GetType() != typeof(global::Behave.Assets.Library)) ThrowUnexpectedSubtype(typeof(global::Behave.Assets.Library), instance.GetType());
            if (instance.m_Trees != null)
            {
                System.Collections.Generic.List<global::Behave.Assets.Tree> list = instance.m_Trees;
                if(list != null) {
                    foreach (var item in list)
                    {
                        proto::ProtoWriter.WriteFieldHeader(1, proto::WireType.String, dest);
                        proto::BclHelpers.WriteNetObject(item, dest, 52, proto::BclHelpers.NetObjectOptions.AsReference | proto::BclHelpers.NetObjectOptions.UseConstructor);
                    }
                }
            }
            if (instance.m_AgentBlueprints != null)
            {
                System.Collections.Generic.List<global::Behave.Assets.AgentBlueprint> list = instance.m_AgentBlueprints;
                if(list != null) {
                    foreach (var item in list)
                    {
                        proto::ProtoWriter.WriteFieldHeader(2, proto::WireType.String, dest);
                        proto::BclHelpers.WriteNetObject(item, dest, 29, proto::BclHelpers.NetObjectOptions.AsReference | proto::BclHelpers.NetObjectOptions.UseConstructor);
                    }
                }
            }
            if (instance.m_MandatoryActions != null)
            {
                System.Collections.Generic.List<string> list = instance.m_MandatoryActions;
                if(list != null) {
                    foreach (var item in list)
                    {
                        proto::ProtoWriter.WriteFieldHeader(3, proto::WireType.String, dest);
                        proto::ProtoWriter.WriteString(item, dest);
                    }
                }
            }
            if (instance.m_MandatoryContexts != null)
            {
                System.Collections.Generic.List<string> list = instance.m_MandatoryContexts;
                if(list != null) {
                    foreach (var item in list)
                    {
                        proto::ProtoWriter.WriteFieldHeader(4, proto::WireType.String, dest);
                        proto::ProtoWriter.WriteString(item, dest);
                    }
                }
            }
            if (instance.m_DebuggerSettings != null)
            {
                global::Behave.Assets.DebuggerSettings value = (global::Behave.Assets.DebuggerSettings)instance.m_DebuggerSettings;
                proto::ProtoWriter.WriteFieldHeader(5, proto::WireType.String, dest);
                proto::SubItemToken token_m_DebuggerSettings = proto::ProtoWriter.StartSubItem(value, dest);
                Write(value, dest);
                proto::ProtoWriter.EndSubItem(token_m_DebuggerSettings, dest);
            }
            if (instance.m_Records != null)
            {
                System.Collections.Generic.List<global::Behave.Assets.Record> list = instance.m_Records;
                if(list != null) {
                    foreach (var item in list)
                    {
                        proto::ProtoWriter.WriteFieldHeader(6, proto::WireType.String, dest);
                        proto::BclHelpers.WriteNetObject(item, dest, 36, proto::BclHelpers.NetObjectOptions.AsReference | proto::BclHelpers.NetObjectOptions.UseConstructor);
                    }
                }
            }
            if (instance.m_Collections != null)
            {
                System.Collections.Generic.List<global::Behave.Assets.Collection> list = instance.m_Collections;
                if(list != null) {
                    foreach (var item in list)
                    {
                        proto::ProtoWriter.WriteFieldHeader(7, proto::WireType.String, dest);
                        proto::BclHelpers.WriteNetObject(item, dest, 31, proto::BclHelpers.NetObjectOptions.AsReference | proto::BclHelpers.NetObjectOptions.UseConstructor);
                    }
                }
            }
            if (instance.m_NullRecord != null)
            {
                global::Behave.Assets.Record value = (global::Behave.Assets.Record)instance.m_NullRecord;
                proto::ProtoWriter.WriteFieldHeader(8, proto::WireType.String, dest);
                proto::BclHelpers.WriteNetObject(value, dest, 36, proto::BclHelpers.NetObjectOptions.AsReference | proto::BclHelpers.NetObjectOptions.UseConstructor);
            }
            {
                global::Behave.Assets.Library callback = instance as global::Behave.Assets.Library;
                if(callback != null) { callback.OnPostSerialization(); }
            }
        }
    }
    
}
