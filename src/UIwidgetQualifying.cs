/*
 * Runs the qualifying widget. Open takes the target time from gm.getQualifyTime and resets the
 * qualified state, and while the widget is enabled each completed lap is compared with it. Until
 * the player qualifies, the gap label shows the margin in green when at or under target and in red
 * when over. The first lap at or under target raises OnPlayerQualified, which this widget also
 * handles to show the banner, mark the current track purchased and save.
 */
using UnityEngine;
using RacingGameKit;

public class UIwidgetQualifying : MonoBehaviour {
	
	public gameManager gm; 

	public UILabel currentTimeLabel;
	public UILabel targetTimeLabel;
	public UILabel gapLabel;
	public UIPanel qualifiedPanel;
	public UILabel bannerLabel;

	public delegate void EventHandler (float ET);
	/// <summary>
	/// Static, so every instance subscribed in OnEnable receives it, not only the one that raised
	/// it.
	/// </summary>
	public static event EventHandler OnPlayerQualified;
	
	private float qualifyTime;
	private bool hasQualified;

	void OnEnable () {
		Racer_Register.OnLapCompleted += onLapCompleted;
		OnPlayerQualified += onPlayerQualified;
	}
	
	void OnDisable () {
		Racer_Register.OnLapCompleted -= onLapCompleted;
		OnPlayerQualified -= onPlayerQualified;
	}

	public void Open(){
		// Hides the qualified banner until a lap meets the target.
		qualifiedPanel.alpha = 0;
		qualifyTime = gm.getQualifyTime();
		hasQualified = false;
		targetTimeLabel.text = qualifyTime.ToString("0.000");
		gapLabel.text = string.Empty;
		NGUITools.SetActive(gameObject, true);
	}
	
	void onLapCompleted(Racer_Detail racer){		
		int index = racer.RacerLapTimes.Count;
		float lastET = racer.RacerLapTimes[index-1];

		// Positive when the lap beat the target, e.g. target 60.0 and lap 59.5 show +00.5000 in
		// green, while lap 60.4 shows -00.4000 in red.
		float gap = qualifyTime - lastET;

		if (!hasQualified) {
			targetTimeLabel.text = qualifyTime.ToString("0.000");
			string prefix = gap.ToString("00.0000");
			if (gap > 0) {
				prefix = "+" + prefix;
			}
			gapLabel.text = prefix;
			if (gap >= 0) {
				gapLabel.color = Color.green;
			}
			else {
				gapLabel.color = Color.red;
			}
		}
		
		if (gap >= 0 && !hasQualified) {
			if (OnPlayerQualified != null) OnPlayerQualified(lastET);
		}
	}

	void onPlayerQualified(float ET){
		AudioController.Play("CHECKEREDOUT_GREATJOB");
		gm.HUD.FadeOutExceptWidgets();
		qualifiedPanel.alpha = 1;
		bannerLabel.text = gm.tracks[gm.team.track-1].name.ToUpper();
		// From here on, later laps neither update the gap nor raise the event again.
		hasQualified = true;
		// Qualifying marks the current track as purchased, and it is saved straight away.
		gm.tracks[gm.team.track-1].purchased = true;
		gm.prefs.SaveGame();
	}

	public void OnContinueBtn(){
		gm.LeaveSoloRace();
	}

}
