using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Banner that shows itself only while a video ad is ready to play.
/// </summary>
public class UIwatchVideoBanner : MonoBehaviour {

	/// <summary>
	/// Once the banner is inactive, Update stops running on it, so only another component can show
	/// it again.
	/// </summary>
	void Update () {
		if (UnityEngine.Advertisements.Advertisement.isReady()) {
			if (!gameObject.activeInHierarchy) gameObject.SetActive(true);
		}
		else {
			if (gameObject.activeInHierarchy) gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The success handler removes itself after one call. Each click subscribes it once, and it
	/// is removed when the banner is destroyed.
	/// </summary>
	public void OnBtnClicked () {
		VideoAds.OnFinishedVideo -= success;
		VideoAds.OnFinishedVideo += success;
		VideoAds.WatchVideoForReward (100);
	}

	void success() {
		VideoAds.OnFinishedVideo -= success;
		gameObject.SetActive(false);
	}

	void OnDestroy() {
		VideoAds.OnFinishedVideo -= success;
	}
}
