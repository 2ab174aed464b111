// Stand-ins for the ad services (not the real SDKs): CBArcher shows interstitials and
// BannerRouter reports events. They log what they were asked and nothing more.
using System;
using UnityEngine;

public static class CBArcher
{
	public static void ShowImp() { Debug.Log("ads: interstitial asked for"); }
}

public static class BannerRouter
{
	/// <summary>Takes the game's RouterEvent.</summary>
	public static void SetEvent(Enum pEvent, string pValue) { Debug.Log("ads: event " + pEvent + " " + pValue); }
}
