// Stand-in for Apache Thrift (synchronous C# library): the compact protocol (delta field headers, zigzag varints).
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Thrift.Transport;

namespace Thrift.Protocol
{
	public class TCompactProtocol : TProtocol
	{
		// Type codes as they appear on the wire; a bool field carries its value in the type code.
		private const byte STOP = 0;
		private const byte BOOLEAN_TRUE = 1;
		private const byte BOOLEAN_FALSE = 2;
		private const byte BYTE = 3;
		private const byte I16 = 4;
		private const byte I32 = 5;
		private const byte I64 = 6;
		private const byte DOUBLE = 7;
		private const byte BINARY = 8;
		private const byte LIST = 9;
		private const byte STRUCT = 12;

		private readonly Stack<short> m_lastFieldIds = new Stack<short>();
		private short m_lastFieldId;

		// A bool field's header is written by WriteBool, which knows the value.
		private bool m_hasPendingBoolField;
		private TField m_pendingBoolField;

		// Set by ReadFieldBegin for a bool field, taken by the following ReadBool.
		private bool m_hasReadBoolValue;
		private bool m_readBoolValue;

		private readonly byte[] m_buffer = new byte[10];

		public TCompactProtocol(TTransport trans) : base(trans)
		{
		}

		public override void WriteStructBegin(TStruct struc)
		{
			m_lastFieldIds.Push(m_lastFieldId);
			m_lastFieldId = 0;
		}

		public override void WriteStructEnd()
		{
			m_lastFieldId = m_lastFieldIds.Pop();
		}

		public override void WriteFieldBegin(TField field)
		{
			if (field.Type == TType.Bool)
			{
				m_pendingBoolField = field;
				m_hasPendingBoolField = true;
			}
			else
			{
				WriteFieldHeader(field.ID, GetCompactType(field.Type));
			}
		}

		private void WriteFieldHeader(short id, byte compactType)
		{
			int delta = id - m_lastFieldId;
			if (delta > 0 && delta <= 15)
			{
				WriteByteDirect((byte)((delta << 4) | compactType));
			}
			else
			{
				WriteByteDirect(compactType);
				WriteI16(id);
			}
			m_lastFieldId = id;
		}

		public override void WriteFieldEnd()
		{
		}

		public override void WriteFieldStop()
		{
			WriteByteDirect(STOP);
		}

		public override void WriteListBegin(TList list)
		{
			byte elementType = GetCompactType(list.ElementType);
			if (list.Count <= 14)
			{
				WriteByteDirect((byte)((list.Count << 4) | elementType));
			}
			else
			{
				WriteByteDirect((byte)(0xF0 | elementType));
				WriteVarint((uint)list.Count);
			}
		}

		public override void WriteListEnd()
		{
		}

		public override void WriteBool(bool b)
		{
			byte value = b ? BOOLEAN_TRUE : BOOLEAN_FALSE;
			if (m_hasPendingBoolField)
			{
				m_hasPendingBoolField = false;
				WriteFieldHeader(m_pendingBoolField.ID, value);
			}
			else
			{
				WriteByteDirect(value);
			}
		}

		public override void WriteByte(sbyte b)
		{
			WriteByteDirect((byte)b);
		}

		public override void WriteI16(short i16)
		{
			WriteVarint(ZigZag(i16));
		}

		public override void WriteI32(int i32)
		{
			WriteVarint(ZigZag(i32));
		}

		public override void WriteDouble(double d)
		{
			BinaryPrimitives.WriteDoubleLittleEndian(m_buffer, d);
			trans.Write(m_buffer, 0, 8);
		}

		public override void WriteString(string s)
		{
			WriteBinary(Encoding.UTF8.GetBytes(s));
		}

		public override void WriteBinary(byte[] b)
		{
			WriteVarint((uint)b.Length);
			trans.Write(b, 0, b.Length);
		}

		private void WriteByteDirect(byte b)
		{
			m_buffer[0] = b;
			trans.Write(m_buffer, 0, 1);
		}

		private void WriteVarint(uint n)
		{
			int length = 0;
			while (n > 0x7F)
			{
				m_buffer[length++] = (byte)((n & 0x7F) | 0x80);
				n >>= 7;
			}
			m_buffer[length++] = (byte)n;
			trans.Write(m_buffer, 0, length);
		}

		private static uint ZigZag(int n)
		{
			return (uint)((n << 1) ^ (n >> 31));
		}

		public override TStruct ReadStructBegin()
		{
			m_lastFieldIds.Push(m_lastFieldId);
			m_lastFieldId = 0;
			return new TStruct("");
		}

		public override void ReadStructEnd()
		{
			m_lastFieldId = m_lastFieldIds.Pop();
		}

		public override TField ReadFieldBegin()
		{
			byte header = ReadByteDirect();
			if (header == STOP)
			{
				return new TField("", TType.Stop, 0);
			}

			int delta = header >> 4;
			byte compactType = (byte)(header & 0x0F);
			short id = delta == 0 ? ReadI16() : (short)(m_lastFieldId + delta);
			if (compactType == BOOLEAN_TRUE || compactType == BOOLEAN_FALSE)
			{
				m_readBoolValue = compactType == BOOLEAN_TRUE;
				m_hasReadBoolValue = true;
			}
			m_lastFieldId = id;
			return new TField("", GetTType(compactType), id);
		}

		public override void ReadFieldEnd()
		{
		}

		public override TList ReadListBegin()
		{
			byte header = ReadByteDirect();
			int count = header >> 4;
			if (count == 15)
			{
				count = (int)ReadVarint();
			}
			return new TList(GetTType((byte)(header & 0x0F)), count);
		}

		public override void ReadListEnd()
		{
		}

		public override bool ReadBool()
		{
			if (m_hasReadBoolValue)
			{
				m_hasReadBoolValue = false;
				return m_readBoolValue;
			}
			return ReadByteDirect() == BOOLEAN_TRUE;
		}

		public override sbyte ReadByte()
		{
			return (sbyte)ReadByteDirect();
		}

		public override short ReadI16()
		{
			return (short)ReadI32();
		}

		public override int ReadI32()
		{
			uint n = ReadVarint();
			return (int)(n >> 1) ^ -(int)(n & 1);
		}

		public override long ReadI64()
		{
			ulong n = 0;
			int shift = 0;
			while (true)
			{
				byte b = ReadByteDirect();
				n |= (ulong)(b & 0x7F) << shift;
				if ((b & 0x80) == 0)
				{
					break;
				}
				shift += 7;
			}
			return (long)(n >> 1) ^ -(long)(n & 1);
		}

		public override double ReadDouble()
		{
			trans.ReadAll(m_buffer, 0, 8);
			return BinaryPrimitives.ReadDoubleLittleEndian(m_buffer);
		}

		public override string ReadString()
		{
			return Encoding.UTF8.GetString(ReadBinary());
		}

		public override byte[] ReadBinary()
		{
			int length = (int)ReadVarint();
			byte[] data = new byte[length];
			trans.ReadAll(data, 0, length);
			return data;
		}

		private byte ReadByteDirect()
		{
			trans.ReadAll(m_buffer, 0, 1);
			return m_buffer[0];
		}

		private uint ReadVarint()
		{
			uint n = 0;
			int shift = 0;
			while (true)
			{
				byte b = ReadByteDirect();
				n |= (uint)(b & 0x7F) << shift;
				if ((b & 0x80) == 0)
				{
					return n;
				}
				shift += 7;
			}
		}

		private static byte GetCompactType(TType type)
		{
			switch (type)
			{
				case TType.Stop: return STOP;
				case TType.Bool: return BOOLEAN_TRUE;
				case TType.Byte: return BYTE;
				case TType.I16: return I16;
				case TType.I32: return I32;
				case TType.I64: return I64;
				case TType.Double: return DOUBLE;
				case TType.String: return BINARY;
				case TType.List: return LIST;
				case TType.Struct: return STRUCT;
				// Any other type, sets and maps among them, throws InvalidDataException here,
				// whereas Thrift's compact protocol writes sets and maps and reports a bad type
				// with TProtocolException.
				default: throw new InvalidDataException("No compact type for " + type);
			}
		}

		private static TType GetTType(byte compactType)
		{
			switch (compactType)
			{
				case STOP: return TType.Stop;
				case BOOLEAN_TRUE:
				case BOOLEAN_FALSE: return TType.Bool;
				case BYTE: return TType.Byte;
				case I16: return TType.I16;
				case I32: return TType.I32;
				case I64: return TType.I64;
				case DOUBLE: return TType.Double;
				case BINARY: return TType.String;
				case LIST: return TType.List;
				case STRUCT: return TType.Struct;
				// Compact types 10 and 11, which are Thrift's set and map, throw here, unlike
				// Thrift, which reads them.
				default: throw new InvalidDataException("Unknown compact type " + compactType);
			}
		}
	}
}
