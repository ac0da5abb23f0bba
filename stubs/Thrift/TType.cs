// Stand-in for Apache Thrift (synchronous C# library): the field and element types a protocol knows.
namespace Thrift.Protocol
{
	public enum TType : byte
	{
		Stop = 0,
		Bool = 2,
		Byte = 3,
		Double = 4,
		I16 = 6,
		I32 = 8,
		I64 = 10,
		String = 11,
		Struct = 12,
		List = 15
	}
}
