/*
 * Wraps the club-week endpoints. Each method builds a relative path under "clubs/" and passes it,
 * together with the caller's callback, to PlatformCaller.Call, then returns the CallInstance that
 * Call produces. Only GetWeekById checks its argument.
 */
using System;
using Branevia.SuperstarSoccer.Platform.v10.Call;

namespace Branevia.SuperstarSoccer.Platform.v10
{
    // @APIWrapper(Clubs)
    public class Clubs
    {
        public PlatformCaller.CallInstance GetCurrentWeek(Action<GetCurrentWeekesult> p_callback)
        {
            return PlatformCaller.Call<GetCurrentWeekesult>("clubs/weeks/current", p_callback);
        }

        public PlatformCaller.CallInstance GetPreviousWeek(Action<GetPreviousWeekResult> p_callback)
        {
            return PlatformCaller.Call<GetPreviousWeekResult>("clubs/weeks/previous", p_callback);
        }
        
        public PlatformCaller.CallInstance GetPreviousAndCurrentWeek(Action<GetPreviousAndCurrentWeekResult> p_callback)
        {
            return PlatformCaller.Call<GetPreviousAndCurrentWeekResult>("clubs/weeks/previousAndCurrent", p_callback);
        }

        public PlatformCaller.CallInstance GetWeekById(string p_id, Action<GetWeekByIdResult> p_callback)
        {
            // Throws before PlatformCaller.Call is reached when the id is null or empty, so no
            // call is issued for a bad id.
            if (string.IsNullOrEmpty(p_id))
                throw new ArgumentException("Invalid week id.");

            return PlatformCaller.Call<GetWeekByIdResult>("clubs/weeks/" + p_id, p_callback);
        }

        public PlatformCaller.CallInstance SetClub(string p_userId, string p_weekId, int p_clubId, Action<SetClubResult> p_callback)
        {
            // Nothing is validated here. string.Format turns a null user or week id into an empty
            // segment. For example, ("u1", "w2", 5) gives "clubs/setClub/u1/w2/5".
            return PlatformCaller.Call<SetClubResult>(string.Format("clubs/setClub/{0}/{1}/{2}", p_userId, p_weekId, p_clubId), p_callback);
        }

        public PlatformCaller.CallInstance AddVictory(string p_userId, string p_weekId, Action<AddVictoryResult> p_callback)
        {
            // AddVictory has the same unchecked pattern as SetClub. ("u1", "w2") gives
            // "clubs/addVictory/u1/w2".
            return PlatformCaller.Call<AddVictoryResult>(string.Format("clubs/addVictory/{0}/{1}", p_userId, p_weekId), p_callback);
        }
    }
}
