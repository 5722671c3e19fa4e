// Stand-in for the AppsFlyer attribution SDK: logs each call with its values.
using UnityEngine;

public static class AppsFlyer
{
	public static void setAppsFlyerKey(string key) => Debug.Log($"[AppsFlyer] setAppsFlyerKey {key}");

	public static void setAppID(string appId) => Debug.Log($"[AppsFlyer] setAppID {appId}");

	public static void init(string devKey, string callbackObjectName) =>
		Debug.Log($"[AppsFlyer] init {devKey} {callbackObjectName}");
}
