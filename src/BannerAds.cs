/*
 * Wraps the AdMob Android plugin to show a top-centre smart banner, gated by the game manager's
 * bannerAdsEnabled flag.
 */
using UnityEngine;

public static class BannerAds
{
	public static void Init()
	{
		string[] devices = new string[] { "YOUR_TEST_DEVICE_ID" };
		AdMobAndroid.setTestDevices( devices );	
	}
	public static void ShowBannerAd()
	{

		if(!gameManager.Instance.bannerAdsEnabled){
			return;
		}else
			Debug.Log("requesting Admob banner...");

		AdMobAndroid.createBanner("YOUR_ADMOB_BANNER_AD_UNIT_ID",AdMobAndroidAd.smartBanner,AdMobAdPlacement.topCenter);



	}
	
	public static void DestroyBannerAd()
	{
		AdMobAndroid.destroyBanner();	
	}


	/// <summary>
	/// Turns banner ads off for the session, removes any current banner, and disables every button
	/// held in removeAdsBtns.
	/// </summary>
	public static void DeactivateAllAdvertisements(){
		
		gameManager.Instance.bannerAdsEnabled = false;
		DestroyBannerAd();

		foreach(UIButton btn in gameManager.Instance.removeAdsBtns){

			btn.isEnabled = false;
		}
	}
	
	static void OnIadBannerLoaded()
	{
	}
}
