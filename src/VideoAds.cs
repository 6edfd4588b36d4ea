/*
 * Shows a Unity Ads video and, only when it is watched to the end, adds the stored reward to the
 * player's credits, plays a purchase sound, refreshes the header, saves and raises
 * OnFinishedVideo. Init must run first, and isPlaying stays true until the callback returns.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public static class VideoAds
{
    public delegate void eventHandler();
    public static event eventHandler OnFinishedVideo;

    public static bool isPlaying = false;

    private static int reward;
      
	public static void Init () 
	{
		Advertisement.debugLevel = Advertisement.DebugLevel.NONE;
        if (Advertisement.isSupported)
        {
            Advertisement.allowPrecache = true;
            string gameId = "YOUR_UNITY_ADS_GAME_ID";
            Advertisement.Initialize(gameId, false);
        }
        else Debug.Log("Unity Ads not supported");
	}



    public static void WatchVideoForReward(int newReward)
    {
        // Kept static so Callback can read it later, and a second call before the callback
        // overwrites it.
        reward = newReward;
        // When no ad is ready nothing happens, and neither the callback nor the event follows.
        if (Advertisement.isReady())
        {
            isPlaying = true;
            ShowOptions options   = new ShowOptions();
            options.pause         = true;
            options.resultCallback = new System.Action<ShowResult>(Callback);
            Advertisement.Show(null, options);
        }
    }

    static void Callback(ShowResult result)
    {
        isPlaying = false;
        Debug.Log("video callback: " + result);
        // Skipped or failed results only clear isPlaying, with no credits granted.
        if (result == ShowResult.Finished)
        {
            gameManager.credits += reward;
            PurchaseManager.Instance.StartCoroutine("BuyCashAudioSequence");

            gameManager.Instance.header.RefreshMenuText();
            gameManager.Instance.prefs.SaveGame();

            if (OnFinishedVideo != null)
                OnFinishedVideo.Invoke();
        }             
    }
}
