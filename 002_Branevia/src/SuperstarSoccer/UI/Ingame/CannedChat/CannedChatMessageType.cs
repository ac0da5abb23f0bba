namespace Branevia.SuperstarSoccer.UI.Ingame.CannedChat
{
	/// <summary>
	/// Canned chat message ids with a meaning of their own. OurClub names the player's club, so
	/// players without a club don't get it.
	/// </summary>
	public enum CannedChatMessageType
	{
		OurClub = 3
	}
}
