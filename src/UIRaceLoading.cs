/*
 * Shows the pre-race loading screen, fading it in with a TweenAlpha and fading it out with the
 * same tween played in reverse. Both OpenAs overloads build a heading, subheading, track photo
 * sprite name and status line for a race type or single-player mode, then pass them to fadeIn.
 * When the forward tween finishes, state becomes open and onLoadingScreen subscribers such as the
 * pause menu are notified; when the reverse tween finishes, state becomes closed and the object
 * deactivates.
 */
using UnityEngine;

public class UIRaceLoading : MonoBehaviour {
	public delegate void eventHandler();
	public gameManager gm;
	public loadingstate state;
	public TweenAlpha tween;
	/// <summary>
	/// Invoked only after a forward fade-in completes, not when fadeIn is called.
	/// </summary>
	public eventHandler onLoadingScreen;
	public UILabel headingLabel, subheadingLabel, statusLabel;
	public UISprite photoSprite;
	
	public void Open() {
		NGUITools.SetActive(gameObject, true);
	}
	
	public void Close() {
		NGUITools.SetActive(gameObject, false);
	}
	
	void OnEnable() {
		EventDelegate.Add(tween.onFinished, onTweenFinished);
	}
	
	void OnDisable() {
		EventDelegate.Remove(tween.onFinished, onTweenFinished);
	}
	
	/// <summary>
	/// UITweener.current is the tween that just finished; its direction tells a fade-out apart from
	/// a fade-in.
	/// </summary>
	void onTweenFinished() {
		if (UITweener.current.direction == AnimationOrTween.Direction.Reverse) {
			state = loadingstate.closed;
			Close();
		} else {
			state = loadingstate.open;
			if (onLoadingScreen != null) onLoadingScreen();
		}
	}
	
	public void OpenAs(RaceType mode) {
		string heading = string.Empty;
		string subheading = string.Empty;
		string photo = string.Empty;
		string status = string.Empty;
		// gm.team.track counts from 1 while gm.tracks is indexed from 0, so track 1 reads
		// gm.tracks[0]. The photo sprite name keeps the 1-based number.
		int i = gm.team.track-1;
		
		// A mode with no case here leaves all four strings empty, and the screen still fades in.
		switch(mode) {
		case RaceType.hotLap:
			heading = gm.tracks[i].name.ToUpper() +"    HOT LAP SESSION";
			subheading = "HOT LAP SESSION";
			photo = "track "+gm.team.track;
			status = FormatTimeWithDecimals(gm.tracks[i].hotLapBestTime);
			break;
		case RaceType.practice:
			heading = gm.tracks[i].name.ToUpper() +"    PRACTICE SESSION";
			subheading = "PRACTICE SESSION";
			photo = "track "+gm.team.track;
			status = string.Empty;
			break;
		case RaceType.qualify:
			heading = gm.tracks[i].name.ToUpper() +"    QUALIFY SESSION";
			subheading = "QUALIFY SESSION";
			photo = "track " + gm.team.track;
			status = FormatTimeWithDecimals(gm.tracks[i].qualifyTime);
			break;
		case RaceType.multiplayer:
			heading = gm.tracks[i].name.ToUpper() +"    MULTIPLAYER    " + gm.tracks[i].laps + " LAPS";
			subheading =  gm.team.getTrackWinsText();
			photo = "track "+gm.team.track;
			// N0 adds group separators and drops decimals, so a prize of 25000 shows as "$25,000
			// 1ST PRIZE" under a comma-grouping culture.
			status = "$"+gm.multiplayer.GetCashPrize(1).ToString("N0")+" 1ST PRIZE";
			break;
		case RaceType.champ:
			heading = "CHAMPIONSHIP SEASON "+ gm.team.season +"    "+ gm.championship.laps +" LAPS";
			subheading = "RACE " + gm.championship.round;
			photo = "track "+gm.team.track;
			status = "$"+ gm.championship.prize.ToString("N0") +" SEASON PRIZE";
			break;
		}
		fadeIn(heading, subheading, photo, status);
	}
	
	public void OpenAs(SinglePlayerManager.Mode mode) {
		string heading = string.Empty;
		string subheading = string.Empty;
		string photo = string.Empty;
		string status = string.Empty;
		int i = gm.team.track-1;
		int level = 0;
		
		switch(mode) {
		case SinglePlayerManager.Mode.ladder:
			level = gm.tracks[i].ladderLevel;
			heading = gm.tracks[i].name.ToUpper() +"  LADDER  " + gm.singlePlayer.trackSettings[i].ladder.laps + " LAPS";
			subheading = "LEVEL "+ level;
			photo = "track "+gm.team.track;
			status = "$"+gm.singlePlayer.trackSettings[i].ladder.getPrize(1, level).ToString()+" 1ST PRIZE";
			break;
		case SinglePlayerManager.Mode.endurance:

			level = gm.tracks[i].enduranceLevel;
			heading = gm.tracks[i].name.ToUpper() +"  ENDURANCE  " + gm.singlePlayer.trackSettings[i].endurance.laps + " LAPS";
			subheading = "LEVEL "+ level;
			photo = "track "+gm.team.track;
			status = "$"+gm.singlePlayer.trackSettings[i].endurance.getPrize(1, level).ToString()+" 1ST PRIZE";
			break;
		case SinglePlayerManager.Mode.regulation:
			difficultyType difficulty = gm.singlePlayer.trackSettings[i].regulation.Difficulty;
			// The enum value of the difficulty is used directly as the index into
			// perDifficultySettings.
			int laps = gm.singlePlayer.trackSettings[i].regulation.perDifficultySettings[(int)difficulty].laps;
			heading = gm.tracks[i].name.ToUpper() +"  REGULATION  " + laps + " LAPS";
			subheading = difficulty.ToString().ToUpper();
			photo = "track "+gm.team.track;
			int prize = gm.singlePlayer.trackSettings[i].regulation.perDifficultySettings[(int)difficulty].getPrizeForStanding(1);
			status = "$"+prize.ToString()+" 1ST PRIZE";
			break;
		}
		fadeIn (heading, subheading, photo, status);
	}
	
	void fadeIn (string headingText, string subheadingText, string photoSpritename, string statusText) {
		headingLabel.text = headingText;
		subheadingLabel.text = subheadingText;
		photoSprite.spriteName = photoSpritename;
		statusLabel.text = statusText;
		
		state = loadingstate.fadingIn;
		// Activating before playing also runs OnEnable, which attaches onTweenFinished before the
		// tween can finish.
		NGUITools.SetActive(gameObject, true);
		tween.Play(true);
	}

	public void fadeOut () {
		state = loadingstate.fadingOut;
		tween.Play(false);
	}
	
	/// <summary>
	/// Returns "- - - -" for zero or negative times. A time is rounded to milliseconds first:
	/// 83.4567 becomes 83.457, giving 1 minute, 23 seconds and 457 milliseconds, shown as
	/// "1:23.457". A time under a minute such as 45.2 shows as "45.200 SEC".
	/// </summary>
	string FormatTimeWithDecimals (float TimeValue) {
		string r = "- - - -";
		
		if (TimeValue > 0) {
			TimeValue = Mathf.Round(TimeValue * 1000f) / 1000f;
			System.TimeSpan time = System.TimeSpan.FromSeconds(TimeValue);		
			float min = time.Minutes;
			float sec = time.Seconds;
			float milli = (TimeValue * 1000) % 1000;
			
				if (min > 0) r = string.Format("{0:0}:{1:00}.{2:000}", min, sec, milli);
				else r = string.Format("{1:00}.{2:000}", min, sec, milli) + " SEC";
		}
		return r;
	}
}
