/*
 * Describes a match room: region, name, friend details, platform type and an untyped data payload.
 */
namespace Branevia.SuperstarSoccer.Network
{
    public class RoomInfo
    {
        public string Region;
        public string Name;
        public string FriendName;
        public FriendRoomType RoomType;
        public string FriendSocialName;
        public object CustomData;

        public T GetData<T>() where T : class
        {
            // Direct cast: null yields null, and a payload of another type throws
            // InvalidCastException.
            return (T)CustomData;
        }


        public enum FriendRoomType
        {
            Undefined = 0,
            LocalWifi = 1,
            GameCenter = 2,
            GooglePlayGames = 3
        }
    }
}
