// Stand-in for the Upsight analytics/ads plugin: each call only logs what it is given.
using UnityEngine;

public enum UpsightLoggerLevel
{
	Verbose
}

public static class Upsight
{
	public static void init()
	{
		Debug.Log("[Upsight] init");
	}

	public static void setLoggerLevel(UpsightLoggerLevel p_level)
	{
		Debug.Log("[Upsight] setLoggerLevel " + p_level);
	}

	public static void prepareBillboard(string p_scope)
	{
		Debug.Log("[Upsight] prepareBillboard " + p_scope);
	}

	public static void recordMilestoneEvent(string p_scope)
	{
		Debug.Log("[Upsight] recordMilestoneEvent " + p_scope);
	}
}
