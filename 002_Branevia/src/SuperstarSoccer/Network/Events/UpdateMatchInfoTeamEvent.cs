/*
 * Sends a team's match setup as a Thrift struct and rebuilds it on the receiving side. Write
 * always emits the five byte fields (ids 1 to 5), adds the three string lists (ids 6 to 8) only
 * when they are non-null, and ends with a stop marker. Read loops over incoming fields until that
 * marker and assigns each one by id when its wire type matches. Read overwrites only the fields
 * present in the stream, so the rest keep their earlier values. Read and Write must agree on every
 * id and type.
 */
using System.Collections.Generic;
using Thrift.Protocol;

namespace Branevia.SuperstarSoccer.Network.Events
{
    /// <summary>
    /// A team's line-up, items and minion names (code 103).
    /// </summary>
    public class UpdateMatchInfoTeamEvent : TBase
    {
        /// <summary>
        /// Each sbyte goes out as a Thrift byte on every Write, so an unset one is sent as 0.
        /// </summary>
        public sbyte TeamId { get; set; }
        public sbyte Captain { get; set; }
        public sbyte Child1 { get; set; }
        public sbyte Child2 { get; set; }
        public sbyte Child3 { get; set; }
        /// <summary>
        /// Null means Write leaves the field out; after Read, a list absent from the stream keeps
        /// its prior value, which is null on a fresh instance.
        /// </summary>
        public List<string> CaptainItems { get; set; }
        public List<string> GoalkeeperItems { get; set; }
        public List<string> ChildNameKeys { get; set; }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("UpdateMatchInfoTeamEvent"));
            oprot.WriteFieldBegin(new TField("TeamId", TType.Byte, 1));
            oprot.WriteByte(TeamId);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("Captain", TType.Byte, 2));
            oprot.WriteByte(Captain);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("Child1", TType.Byte, 3));
            oprot.WriteByte(Child1);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("Child2", TType.Byte, 4));
            oprot.WriteByte(Child2);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("Child3", TType.Byte, 5));
            oprot.WriteByte(Child3);
            oprot.WriteFieldEnd();
            // A null list skips the field entirely, while an empty list is written with count 0,
            // so the reader ends up with an empty list rather than null.
            if (CaptainItems != null)
            {
                oprot.WriteFieldBegin(new TField("CaptainItems", TType.List, 6));
                // The element type and count come first; the reader takes exactly Count strings,
                // so the count must equal the number of items written.
                oprot.WriteListBegin(new TList(TType.String, CaptainItems.Count));
                foreach (string item in CaptainItems)
                {
                    oprot.WriteString(item);
                }
                oprot.WriteListEnd();
                oprot.WriteFieldEnd();
            }
            if (GoalkeeperItems != null)
            {
                oprot.WriteFieldBegin(new TField("GoalkeeperItems", TType.List, 7));
                oprot.WriteListBegin(new TList(TType.String, GoalkeeperItems.Count));
                foreach (string item in GoalkeeperItems)
                {
                    oprot.WriteString(item);
                }
                oprot.WriteListEnd();
                oprot.WriteFieldEnd();
            }
            if (ChildNameKeys != null)
            {
                oprot.WriteFieldBegin(new TField("ChildNameKeys", TType.List, 8));
                oprot.WriteListBegin(new TList(TType.String, ChildNameKeys.Count));
                foreach (string item in ChildNameKeys)
                {
                    oprot.WriteString(item);
                }
                oprot.WriteListEnd();
                oprot.WriteFieldEnd();
            }
            // The stop marker is the only thing that ends Read's loop.
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }

        public void Read(TProtocol iprot)
        {
            iprot.ReadStructBegin();
            // Fields may arrive in any order, since each one is handled by its id.
            while (true)
            {
                TField field = iprot.ReadFieldBegin();
                if (field.Type == TType.Stop)
                {
                    break;
                }
                switch (field.ID)
                {
                    // The type guard sends an id with an unexpected wire type to the default
                    // branch. The value is then skipped instead of misread, and the property is
                    // left unchanged.
                    case 1 when field.Type == TType.Byte:
                        TeamId = iprot.ReadByte();
                        break;
                    case 2 when field.Type == TType.Byte:
                        Captain = iprot.ReadByte();
                        break;
                    case 3 when field.Type == TType.Byte:
                        Child1 = iprot.ReadByte();
                        break;
                    case 4 when field.Type == TType.Byte:
                        Child2 = iprot.ReadByte();
                        break;
                    case 5 when field.Type == TType.Byte:
                        Child3 = iprot.ReadByte();
                        break;
                    case 6 when field.Type == TType.List:
                    {
                        TList list = iprot.ReadListBegin();
                        // A fresh list replaces any existing one, sized from the wire count; if id
                        // 6 arrives twice, the last copy wins.
                        CaptainItems = new List<string>(list.Count);
                        for (int i = 0; i < list.Count; i++)
                        {
                            CaptainItems.Add(iprot.ReadString());
                        }
                        iprot.ReadListEnd();
                        break;
                    }
                    case 7 when field.Type == TType.List:
                    {
                        TList list = iprot.ReadListBegin();
                        GoalkeeperItems = new List<string>(list.Count);
                        for (int i = 0; i < list.Count; i++)
                        {
                            GoalkeeperItems.Add(iprot.ReadString());
                        }
                        iprot.ReadListEnd();
                        break;
                    }
                    case 8 when field.Type == TType.List:
                    {
                        TList list = iprot.ReadListBegin();
                        ChildNameKeys = new List<string>(list.Count);
                        for (int i = 0; i < list.Count; i++)
                        {
                            ChildNameKeys.Add(iprot.ReadString());
                        }
                        iprot.ReadListEnd();
                        break;
                    }
                    // Unknown ids, or known ids with the wrong type, are consumed by type so the
                    // next field starts at the right place.
                    default:
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                // This runs after every field, including skipped ones, before the next field
                // header is read.
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }
    }
}
