/*
 * Runs the hot-lap widget. Open loads the stored best lap for the current track, and while the
 * widget is enabled each completed lap is compared with it. A faster lap, or any lap when the
 * stored best is 0, replaces the track's hotLapBestTime and saves the game. The gap label is shown
 * only after a lap slower than the best.
 */
using UnityEngine;
using RacingGameKit;


public class UIwidgetHotLap : MonoBehaviour {
	                    
	public gameManager gm; 

	public UILabel currentTimeLabel;
	public UILabel bestTimeTitleLabel;
	public UILabel bestTimeLabel;
	public UILabel gapLabel;

	private float cachedBestTime;

	void OnEnable () {
		Racer_Register.OnLapCompleted += onLapCompleted;
	}
	
	void OnDisable () {
		Racer_Register.OnLapCompleted -= onLapCompleted;
	}

	public void Open(){
		// gm.team.track is 1-based, hence the -1 when indexing tracks.
		cachedBestTime = gm.tracks[gm.team.track-1].hotLapBestTime;
		bestTimeLabel.text = cachedBestTime.ToString("0.000");
		// A best time of 0 means no lap is recorded yet, so both best-lap labels stay blank.
		if (cachedBestTime == 0) {
			bestTimeTitleLabel.text = string.Empty;
			bestTimeLabel.text = string.Empty;
		}
		else {
			bestTimeTitleLabel.text = "Best Lap";
			bestTimeLabel.text = cachedBestTime.ToString("0.000");
		}
		gapLabel.text = string.Empty;
		NGUITools.SetActive(gameObject, true);
	}
	
	void onLapCompleted(Racer_Detail racer){
		int index = racer.RacerLapTimes.Count;
		// The newest lap time is the last entry in the racer's lap list.
		float lastET = racer.RacerLapTimes[index-1];

		if (cachedBestTime == 0 || lastET < cachedBestTime) {
			cachedBestTime = lastET;
			gm.tracks[gm.team.track-1].hotLapBestTime = cachedBestTime;
			bestTimeLabel.text = cachedBestTime.ToString("0.000");
			bestTimeTitleLabel.text = "Best Lap";
			gm.prefs.SaveGame();
		}

		// Computed after any update, so a new best gives 0 and a slower lap a negative value, e.g.
		// best 61.2 and lap 62.0 show -00.8000.
		float gap = cachedBestTime - lastET;
		if (gap < 0) {
			gapLabel.text = gap.ToString("00.0000");
		}
		else {
			gapLabel.text = string.Empty;
		}
	}

	public void OnContinueBtn(){
		gm.LeaveSoloRace();
	}
}
