// Stand-ins for the game's iOS native bridges (the ad service's MetaUnity plug-in and the CppBridge
// to the app's own code), which exist only in the iPhone build. Each call is logged; SDKManager
// reaches them only when Application.platform is IPhonePlayer.
using UnityEngine;

public static class MetaUnity
{
	public static void invokeMeta(int code, string json)
	{
		Debug.Log("MetaUnity.invokeMeta " + code + " " + json);
	}
}

public static class CppBridge
{
	public static void GoToRate()
	{
		Debug.Log("CppBridge.GoToRate");
	}

	public static void StartLevel(string level)
	{
		Debug.Log("CppBridge.StartLevel " + level);
	}

	public static void FinishLevel(string level)
	{
		Debug.Log("CppBridge.FinishLevel " + level);
	}

	public static void FailLevel(string level)
	{
		Debug.Log("CppBridge.FailLevel " + level);
	}

	public static void RecordEvent(string key, int count)
	{
		Debug.Log("CppBridge.RecordEvent " + key + " " + count);
	}
}
