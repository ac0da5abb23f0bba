// Stand-in for the Photon LoadBalancing client: a named lobby that rooms are listed and matched in.
namespace ExitGames.Client.Photon.LoadBalancing
{
	public class TypedLobby
	{
		public static readonly TypedLobby Default = new TypedLobby("", LobbyType.Default);

		public string Name;
		public LobbyType Type;

		public TypedLobby(string name, LobbyType type)
		{
			Name = name;
			Type = type;
		}

		internal bool Is(TypedLobby other)
		{
			other = other ?? Default;
			return Name == other.Name && Type == other.Type;
		}
	}
}
