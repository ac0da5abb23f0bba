// Stand-in for the Photon LoadBalancing client: the result of an operation, handed to OnOpResponseAction.
namespace ExitGames.Client.Photon.LoadBalancing
{
	public class OperationResponse
	{
		public byte OperationCode;
		public short ReturnCode;

		public override string ToString()
		{
			return "OperationResponse " + OperationCode + ": ReturnCode: " + ReturnCode;
		}
	}
}
