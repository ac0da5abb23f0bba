// Stand-in for Apache Thrift (synchronous C# library): the interface every Thrift struct implements.
namespace Thrift.Protocol
{
	public interface TBase
	{
		void Read(TProtocol iprot);
		void Write(TProtocol oprot);
	}
}
