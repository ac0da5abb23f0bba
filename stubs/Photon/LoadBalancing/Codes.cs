// Stand-in for the Photon LoadBalancing client: operation, return and parameter codes.
namespace ExitGames.Client.Photon.LoadBalancing
{
	public static class OperationCode
	{
		public const byte GetRegions = 220;
		public const byte JoinRandomGame = 225;
		public const byte JoinGame = 226;
		public const byte CreateGame = 227;
		public const byte Authenticate = 230;
		public const byte SetProperties = 252;
		public const byte Leave = 254;
	}

	public static class ErrorCode
	{
		public const short Ok = 0;
		public const short InvalidRegion = 32754;
		public const short GameDoesNotExist = 32758;
		public const short NoRandomMatchFound = 32760;
		public const short GameFull = 32765;
		public const short GameIdAlreadyExists = 32766;
	}

	public static class ParameterCode
	{
		public const byte CustomEventContent = 245;
		public const byte ActorNr = 254;
	}
}
