/*
 * Runs the per-track race mode screen. Open hides the main menu and calls Refresh. Refresh reads
 * the current track (gm.team.track, counted from 1) and that track's saved mode from gm, then
 * redraws the track art, button positions, damage meter, photo position, stat, prize and
 * description. Mode and difficulty buttons write the choice back into gm's track or single-player
 * settings and then call Refresh, so after each change the panel is redrawn from gm. Home returns
 * to the main menu, Continue opens the repair shop, and both close this panel.
 */
using UnityEngine;
using System;

public class UIModeMenu : MonoBehaviour {
	public gameManager gm;
	public Transform trackWidget;
	public UILabel headingLabel;
	/// <summary>
	/// One entry per track, indexed by track number minus one in step with gm.tracks; Refresh shows
	/// only the current track's sprite.
	/// </summary>
	public UIModeMenuTrack[] tracks;
	/// <summary>
	/// Order matters: DisableUnusedModes treats indices 0 to 5 as endurance, hot lap, ladder,
	/// multiplayer, practice and regulation, and Refresh places button j at the current track's
	/// btnPositions[j].
	/// </summary>
	public UIModeMenuButton[] modeBtns;

	/// <summary>
	/// Indexed by SetPhotoPos: 0 endurance, 1 hot lap, 2 ladder, 3 multiplayer, 4 practice, 5
	/// regulation.
	/// </summary>
	public Transform[] PhotoPositions;
	public UITexture photo;

	public UILabel statLabel;

	public Transform difficultySelector;

	public UISprite detailIcon;
	public UILabel detailHeadingLabel;
	public UILabel detailDescriptionLabel;

	public Transform damageMeter;
	public UILabel damageMeterLabel;
	/// <summary>
	/// SetDamageMeter colours four pips. Colour 0 is the unlit colour and colours 1 to 4 belong to
	/// settings 1 to 4, so five colours are needed.
	/// </summary>
	public UISprite[] damageMeterPips;
	public Color[] damageMeterPipColours;

	public UISprite easySelectedSprite;
	public UISprite hardSelectedSprite;

	public UILabel prizeLabel;

	/// <summary>
	/// Selects, in ShowWidget, whether the stat label or the difficulty selector is visible; only
	/// one of them shows at a time.
	/// </summary>
	public enum widgetType
	{
		stat,
		difficultySelector
	};

	public void Open(){
		NGUITools.SetActive (gameObject, true);
		gm.mainmenu.Close ();
		Refresh ();
		// The track number counts from 1, so track 3 reads gm.tracks[2].
		headingLabel.text = gm.tracks [gm.team.track - 1].name.ToUpper ();
	}

	public void Close(){
		NGUITools.SetActive (gameObject, false);
	}

	public void Start(){
		// Activates every track widget once. Refresh then hides all but the current track through
		// sprite alpha rather than by deactivating them.
		for (int i = 0; i < tracks.Length; i++) {
			tracks [i].gameObject.SetActive (true);
		}

		//Set scale based on screen dims
		if (Device.screenType == ScreenType.iphoneWide) {
			trackWidget.localScale = Vector3.one;
			damageMeter.localScale = Vector3.one;
		} else if(Device.screenType == ScreenType.iphone) {
			trackWidget.localScale = new Vector3 (0.85f, 0.85f, 0.85f);
			damageMeter.localScale = new Vector3 (0.85f, 0.85f, 0.85f);
		} else {
			// Any screen type other than the two named ones gets the smallest scale.
			trackWidget.localScale = new Vector3 (0.75f, 0.75f, 0.75f);
			damageMeter.localScale = new Vector3 (0.75f, 0.75f, 0.75f);
		}
	}

	public void Refresh(){
		// Converts the 1-based track number to an array index used throughout this method.
		int track = gm.team.track - 1;

		//Enable and disable mode buttons based on what modes are avalable for the current track
		DisableUnusedModes ();

		for (int i = 0; i < tracks.Length; i++) {
			if(i == track){
				tracks[i].sprite.alpha = 1;
				// gm.menuMode is reset to the current track's saved mode here, so the switch below
				// shows that track's mode.
				gm.menuMode = gm.tracks[i].selectedMode;
				for(int j = 0; j < modeBtns.Length; j++){
					// Each track layout has its own button anchors, so btnPositions needs at least
					// as many entries as modeBtns.
					modeBtns[j].transform.position = tracks[i].btnPositions[j].position;
				}
			}
			else{
				tracks[i].sprite.alpha = 0;
			}
		}

		// The easy/hard highlight follows the saved regulation difficulty in every mode, even
		// while the difficulty selector is hidden.
		if (gm.singlePlayer.trackSettings [track].regulation.Difficulty == difficultyType.easy) {
			SelectEasyDifficulty ();	
		} else {
			SelectHardDifficulty ();
		}

		int level = 0;
		int prize = 0;
		switch(gm.menuMode){
		
		case RaceType.singleplayer:
		{
			switch(gm.tracks[track].spSelectedMode){
				case SinglePlayerManager.Mode.ladder:
				{
					ShowWidget(widgetType.stat);
					SetPhotoPos(2);

					SetDamageMeter(gm.singlePlayer.trackSettings [track].ladder.damageMeterSetting);

					level = gm.tracks[track].ladderLevel;
					// The prize is looked up with 1 and the saved ladder level. For example, level
					// 3 shows "LEVEL 3", and N0 prints the prize with no decimals and with group
					// separators.
					prize = gm.singlePlayer.trackSettings[track].ladder.getPrize(1, level);

					SetStatText("LEVEL "+level.ToString());
					SetPrizeText("$"+prize.ToString("N0"));

					detailIcon.spriteName = "icon - ladder mode";
					detailHeadingLabel.text = "LADDER";
					detailDescriptionLabel.text = "Race against progressively faster opponents for increasing prizes.";
				}
				break;

				case SinglePlayerManager.Mode.endurance:
				{
					ShowWidget(widgetType.stat);
					SetPhotoPos(0);

					SetDamageMeter(gm.singlePlayer.trackSettings [track].endurance.damageMeterSetting);

					level = gm.tracks[track].enduranceLevel;
					prize = gm.singlePlayer.trackSettings[track].endurance.getPrize(1, level);

					SetStatText("LEVEL "+level.ToString());
					SetPrizeText("$"+prize.ToString("N0"));

					detailIcon.spriteName = "icon - endurance mode";
					detailHeadingLabel.text = "ENDURANCE";
					detailDescriptionLabel.text = "Race the full 400 lap distance.";
				}
				break;

				case SinglePlayerManager.Mode.regulation:
				{
					ShowWidget(widgetType.difficultySelector);
					SetPhotoPos(5);

					// The difficulty enum's integer value indexes perDifficultySettings, so its
					// entries must follow the enum order. The damage meter and the prize below
					// both come from that entry.
					difficultyType diff = gm.singlePlayer.trackSettings [track].regulation.Difficulty;
					int settingID = gm.singlePlayer.trackSettings [track].regulation.perDifficultySettings [(int)diff].damageMeterSetting;
					SetDamageMeter (settingID);

					// Shows the prize for standing 1. No stat text is set because ShowWidget has
					// hidden the stat label in this mode.
					prize = gm.singlePlayer.trackSettings [track].regulation.perDifficultySettings [(int)diff].getPrizeForStanding(1);
					SetPrizeText("$"+prize.ToString("N0"));

					detailIcon.spriteName = "icon - regulation mode";
					detailHeadingLabel.text = "REGULATION";
					detailDescriptionLabel.text = "Race and set the difficulty for higher prizes.";
				}
				break;
			}
		}
		break;

		case RaceType.hotLap:
		
		{
			ShowWidget(widgetType.stat);
			SetPhotoPos(1);

			SetDamageMeter(0);

			// Hot lap has no prize. The stat shows the best lap, or dashes while the best time is
			// 0.
			SetPrizeText(string.Empty);
			SetStatText(FormatTimeWithDecimals(gm.tracks [track].hotLapBestTime));

			detailIcon.spriteName = "icon - hot lap mode";
			detailHeadingLabel.text = "HOT LAP";
			detailDescriptionLabel.text = "Race against the clock and post your fastest lap on Gamecenter";
		}

		break;

		case RaceType.practice:

		{
			ShowWidget(widgetType.stat);
			SetPhotoPos(4);

			// Setting 0 shows "No Damage" with all pips in the unlit colour.
			SetDamageMeter(0);
			SetStatText(string.Empty);
			SetPrizeText(string.Empty);

			detailIcon.spriteName = "icon - practice mode";
			detailHeadingLabel.text = "PRACTICE";
			detailDescriptionLabel.text = "Practice racing lines and dial-in race trim.";
		}

		break;

		case RaceType.multiplayer:

		{
			ShowWidget(widgetType.stat);
			SetPhotoPos(3);

			// Multiplayer shows the "Damage Low" setting, one lit pip.
			SetDamageMeter(1);
			SetStatText(gm.team.getTrackWinsText());
			
			// Shows the cash prize for standing 1 with a trailing "+".
			SetPrizeText("$" + gm.multiplayer.GetCashPrize(1).ToString("N0")+ "+");

			detailIcon.spriteName = "icon - multiplayer mode";
			detailHeadingLabel.text = "MULTIPLAYER";
			detailDescriptionLabel.text = "Race head to head against players from around the world.";
		}

		break;
		}

	}

	/// <summary>
	/// Reads the current track's modesAvailable flags. Each flag enables or disables one button at
	/// a fixed index, so modeBtns needs at least six entries.
	/// </summary>
	void DisableUnusedModes(){
		trackClass.ModesAvailableClass modeBools = gm.tracks[gm.team.track-1].modesAvailable;
		if(modeBools.endurance){ 
			modeBtns[0].SetEnabled();
		}
		else{ 
			modeBtns[0].SetDisabled();
		}
		
		if(modeBools.hotLap){ 
			modeBtns[1].SetEnabled();
		}
		else{ 
			modeBtns[1].SetDisabled();
		}
		
		if(modeBools.ladder){ 
			modeBtns[2].SetEnabled();
		}
		else{
			modeBtns[2].SetDisabled();
		}

		if(modeBools.multiplayer){ 
			modeBtns[3].SetEnabled();
		}
		else{
			modeBtns[3].SetDisabled();
		}

		if(modeBools.practice){ 
			modeBtns[4].SetEnabled();
		}
		else{
			modeBtns[4].SetDisabled();
		}
		
		if(modeBools.regulation){ 
			modeBtns[5].SetEnabled();
		}
		else{
			modeBtns[5].SetDisabled();
		}

	}

	void SetStatText(string text){
		statLabel.text = text;
	}

	void SetPrizeText(string text){
		prizeLabel.text = text;
	}

	/// <summary>
	/// Setting n from 0 to 4 colours the first n pips with colour n and leaves the rest in colour
	/// 0. For example, 3 gives "Damage High" with pips 0 to 2 in colour 3 and pip 3 unlit. Values
	/// outside 0 to 4 match no case and leave the meter as it was.
	/// </summary>
	void SetDamageMeter(int setting){
		switch (setting) {
			case 0:
				damageMeterLabel.text = "No Damage";
				damageMeterPips[0].color = damageMeterPipColours[0];
				damageMeterPips[1].color = damageMeterPipColours[0];
				damageMeterPips[2].color = damageMeterPipColours[0];
				damageMeterPips[3].color = damageMeterPipColours[0];
			break;
				case 1:
				damageMeterLabel.text = "Damage Low";
				damageMeterPips[0].color = damageMeterPipColours[1];
				damageMeterPips[1].color = damageMeterPipColours[0];
				damageMeterPips[2].color = damageMeterPipColours[0];
				damageMeterPips[3].color = damageMeterPipColours[0];
			break;
			case 2:
				damageMeterLabel.text = "Damage Med";
				damageMeterPips[0].color = damageMeterPipColours[2];
				damageMeterPips[1].color = damageMeterPipColours[2];
				damageMeterPips[2].color = damageMeterPipColours[0];
				damageMeterPips[3].color = damageMeterPipColours[0];
			break;
			case 3:
				damageMeterLabel.text = "Damage High";
				damageMeterPips[0].color = damageMeterPipColours[3];
				damageMeterPips[1].color = damageMeterPipColours[3];
				damageMeterPips[2].color = damageMeterPipColours[3];
				damageMeterPips[3].color = damageMeterPipColours[0];
			break;
			case 4:
				damageMeterLabel.text = "Realistic Damage";
				damageMeterPips[0].color = damageMeterPipColours[4];
				damageMeterPips[1].color = damageMeterPipColours[4];
				damageMeterPips[2].color = damageMeterPipColours[4];
				damageMeterPips[3].color = damageMeterPipColours[4];
			break;
		}
	}

	/// <summary>
	/// The stat label is hidden by alpha and stays active, while the difficulty selector is
	/// activated or deactivated.
	/// </summary>
	void ShowWidget(widgetType widget){
		switch (widget) {
			case widgetType.stat:
			{
				statLabel.alpha = 1;
				difficultySelector.gameObject.SetActive(false);
			}
			break;
			
			case widgetType.difficultySelector:
			{
				statLabel.alpha = 0;
				difficultySelector.gameObject.SetActive(true);
			}
			break;
		}
	}

	void SetPhotoPos(int id){
		// Only the photo's position changes; its texture is not set here.
		photo.transform.position = PhotoPositions [id].position;
	}

	public void OnEasyBtn(){
		// Stores the difficulty in the current track's regulation settings. Refresh then moves the
		// highlight and reloads the damage meter and prize from that difficulty's entry.
		gm.singlePlayer.trackSettings [gm.team.track - 1].regulation.Difficulty = difficultyType.easy;
		Refresh ();
	}

	public void OnHardBtn(){
		gm.singlePlayer.trackSettings [gm.team.track - 1].regulation.Difficulty = difficultyType.hard;
		Refresh ();
	}

	void SelectEasyDifficulty(){
		easySelectedSprite.alpha = 1;
		hardSelectedSprite.alpha =0;
	}
	
	void SelectHardDifficulty(){
		easySelectedSprite.alpha = 0;
		hardSelectedSprite.alpha =1;
	}

	public void OnPracticeBtn(){
		SetMode (RaceType.practice);
	}

	public void OnMultiplayerBtn(){
		SetMode (RaceType.multiplayer);
	}

	public void OnLadderBtn(){
		SetMode (SinglePlayerManager.Mode.ladder);
	}

	public void OnRegulationBtn(){
		SetMode (SinglePlayerManager.Mode.regulation);
	}

	public void OnHotLapBtn(){
		SetMode (RaceType.hotLap);
	}

	public void OnEnduranceBtn(){
		SetMode (SinglePlayerManager.Mode.endurance);
	}

	/// <summary>
	/// Non-single-player modes set only selectedMode. spSelectedMode keeps its last value for when
	/// single-player is picked again.
	/// </summary>
	void SetMode(RaceType mode){
		int track = gm.team.track - 1;

		gm.tracks [track].selectedMode = mode;
		Refresh ();
	}

	void SetMode(SinglePlayerManager.Mode mode){
		int track = gm.team.track - 1;

		gm.tracks [track].spSelectedMode = mode;
		// selectedMode must also become singleplayer, because Refresh branches on it first and
		// only then looks at spSelectedMode.
		gm.tracks [track].selectedMode = RaceType.singleplayer;
		Refresh ();
	}

	public void OnHomeBtn(){
		// Opens the main menu before this panel closes itself.
		gm.mainmenu.Open ();
		Close ();
	}

	public void OnContinueBtn(){
		gm.repairshop.Open ();
		Close ();
	}

	/// <summary>
	/// Rounds seconds to milliseconds and formats the result as m:ss.fff, or as ss.fff plus " SEC"
	/// when the minutes part is zero. For example, 83.4567 rounds to 83.457 and gives "1:23.457",
	/// and 45.2 gives "45.200 SEC". Zero or negative times give "- - - -".
	/// </summary>
	public string FormatTimeWithDecimals(float TimeValue)
	{
		string prettyTime = "- - - -";
		if (TimeValue > 0.0f) {
			TimeValue = Mathf.Round(TimeValue * 1000f) / 1000f;
			TimeSpan t = TimeSpan.FromSeconds(TimeValue);
			// Minutes is the TimeSpan's minutes component, from 0 to 59, not its total minutes.
			float m = t.Minutes;
			float s = t.Seconds;
			// Milliseconds come from the rounded value modulo 1000, e.g. 83457 % 1000 = 457. The
			// 000 format absorbs small float error such as 456.99.
			float ms = (TimeValue * 1000.0f) % 1000.0f;
			if (m > 0.0f){
				prettyTime = string.Format(("{0:0}:{1:00}.{2:000}"),m,s,ms);
			}
			else{
				// Format index 0 is skipped, so minutes are left out of this string.
				prettyTime = string.Format(("{1:00}.{2:000}"),m,s,ms) + " SEC";	
			}
		}
		return prettyTime;
	}
}
