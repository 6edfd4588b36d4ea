// Stand-in for Prime31's AdMob Android plug-in (AdMobAndroid; Google's ad service is not available
// here): records whether a banner is up and how many were asked for, prints a line; nothing is shown.
using UnityEngine;

public enum AdMobAndroidAd { smartBanner }
public enum AdMobAdPlacement { topCenter }

public static class AdMobAndroid
{
	public static bool bannerVisible;
	public static int bannersCreated;

	public static void setTestDevices(string[] testDevices)
	{
	}

	public static void createBanner(string adUnitId, AdMobAndroidAd type, AdMobAdPlacement placement)
	{
		bannerVisible = true;
		bannersCreated++;
		Debug.Log("AdMob: banner " + type + " shown at " + placement);
	}

	public static void destroyBanner()
	{
		if (bannerVisible) Debug.Log("AdMob: banner destroyed");
		bannerVisible = false;
	}
}
