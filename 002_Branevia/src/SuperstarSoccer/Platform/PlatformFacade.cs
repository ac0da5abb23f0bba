/*
 * Groups static entry points for the v10 backend API: shared Names, Users, Clubs and Games
 * objects, and a server time request queued through PlatformCaller whose callback gets a DateTime
 * result.
 */
using System;

using Branevia.SuperstarSoccer.Platform.v10;
using Branevia.SuperstarSoccer.Platform.v10.Call;
using LitJson;

namespace Branevia.SuperstarSoccer.Platform
{
    public class PlatformFacade
    {
        public static v10.Names Names = new v10.Names();
        public static v10.Users Users = new v10.Users();
        public static v10.Clubs Clubs = new v10.Clubs();
        public static v10.Games Games = new v10.Games();

        public class ServerTimeResult : Result<DateTime> { }

        public static void GetServerTime(Action<ServerTimeResult> p_callback)
        {
            PlatformCaller.Call<ServerTimeResult>("serverTime", p_callback);
        }
    }
}
