/*
 * Wraps the names endpoints. It fetches a random name, fetches the full set of name lists (three
 * string lists in one payload), or posts a list of candidate names and gets back one name as a
 * string. GetAvailableName is the only POST call in this file.
 */
using System.Collections.Generic;
using System;
using Branevia.SuperstarSoccer.Platform.v10.Call;

namespace Branevia.SuperstarSoccer.Platform.v10
{
    // @ResponseType(GetRandom)
    public class GetRandomResult : Result<string>
    {
    }

    // @DataStruct(GetNamesListResultContent)
    public class GetNamesListResultContent
    {
        public List<string> firstNames;
        public List<string> secondNames;
        public List<string> thirdNames;
    }

    // @ResponseType(GetNamesList)
    public class GetNamesListResult : Result<GetNamesListResultContent>
    {
    }

    // @ResponseType(GetAvailableName)
    public class GetAvailableNameResult : Result<string>
    {
    }

	// @APIWrapper(Names)
	public class Names
	{
		public PlatformCaller.CallInstance GetRandom(Action<GetRandomResult> p_callback)
		{
			return PlatformCaller.Call<GetRandomResult>("names/random", p_callback);
		}

		public PlatformCaller.CallInstance GetNamesList(Action<GetNamesListResult> p_callback)
		{
			return PlatformCaller.Call<GetNamesListResult>("names", p_callback);
		}

		public PlatformCaller.CallInstance GetAvailableName(List<string> p_names, Action<GetAvailableNameResult> p_callback)
		{
			// p_names is not checked here, unlike the list arguments in Games and Users. Whatever
			// ListToJSON returns for it becomes the POST body.
			string jsonData = PlatformUtil.ListToJSON(p_names);
			return PlatformCaller.Call<GetAvailableNameResult>("names/getAvailableName", CallMethod.Post, jsonData, p_callback);
		}
	}
}
