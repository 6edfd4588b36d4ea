/*
 * Acts as the persistent hub of the game: it holds the car, track, upgrade and bot data, the
 * player's team, and references to the menus and mode managers, and it moves play between the menu
 * scene and the track scenes. Start loads the saved game; when preferencesManager raises
 * onLoadingComplete, onPrefsLoaded hides the panels, opens the main menu and loads the menu scene
 * with raceMode set to inactive. Solo sessions (practice, qualifying, hot lap) and multiplayer set
 * raceMode, wait for the race loading screen, then load a track scene named from the track number;
 * for solo sessions, onRaceSetupComplete spawns and starts the car. On return to the menu scene,
 * OnLevelWasLoaded reads raceMode to pick the menu to reopen, then resets it to inactive. The
 * remaining members read per-track settings through team.track and generate random bot teams for
 * multiplayer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Cars;


public class gameManager : MonoBehaviour
{
	/// <summary>
	/// Signature for OnRacePause; the flag is true when a race pauses and false when it resumes.
	/// </summary>
	public delegate void EventHandler(bool state);
	public static event EventHandler OnRacePause;
	
	static gameManager instance;
	/// <summary>
	/// Lazily finds the first gameManager in the loaded scene and marks its object to survive scene
	/// loads; if none exists the getter returns null and searches again on the next access.
	/// </summary>
	public static gameManager Instance 
	{
		get 
		{
			if(null == instance)
			{
				instance = GameObject.FindObjectOfType<gameManager>();
				if(null != instance)
				{
					GameObject.DontDestroyOnLoad(instance.gameObject);
				}
			}
			return instance;
		}
	}
	
	/// <summary>
	/// raceMode names the session being loaded or run and is set back to inactive in the menus;
	/// menuMode is the mode chosen in the menus, which modeName and the damage getters read.
	/// </summary>
	public RaceType raceMode;
	public RaceType menuMode;
    public myCarClass[] cars;
    public panelHealth[] carDamage;
    public trackClass[] tracks;
    public trackClass ArenaTrack;
    public upgradeClass[] upgradeModules;
	public advUpgradeClass[] advancedModules;
    public teamClass[] bots;
	public int[] mainColourDefaults;
	public UIButton[] removeAdsBtns;
	public Texture[] textureMipmaps;
    public  Networking networking;
    public  MultiplayerManager multiplayer;
	public ArenaManager arena;
    public ChampRaceManager championship;
	public GameObject championshipCheckeredFlag;
	public UIChampResults championshipResults;
	public SinglePlayerManager singlePlayer;
	public GameObject spCheckeredFlag;
	public UIspResults spResults;
	public UIspStartMenu spStartMenu;
    public Matchmaker matchmaker;
	public preferencesManager prefs;
	
	[HideInInspector]
    public bool firstRun;
	
	[HideInInspector]
	public int teamColorID;
	[HideInInspector]
	public int fillColorID;
	[HideInInspector]
	public int innerColorID;
	[HideInInspector]
	public int outerColorID;
	public colourPalette colours;
	
	/// <summary>
	/// Credit balance held in an anti-cheat obscured int and shared statically.
	/// </summary>
	public static ObscuredInt credits;
	public teamClass team;
	[HideInInspector]
	public string fallbackPlayerName;
	[HideInInspector]
	public List<teamClass> multiplayerBotTeams = new List<teamClass>();
	[HideInInspector]
	public bool bannerAdsEnabled=true;
	
	[HideInInspector]
	public Race_Manager RaceManager;
    public UImainMenu mainmenu;
    public UIGarage garage;
    public UIPaintshop paintshop;
    public UIRepairShop repairshop;
    public UIHUD HUD;
    public UIHUDWidgets widgets;
    public UImatchmaking matchmakingUI;
    public UIChampGridMenu champGridMenu;
    public UIChampEventMenu champEventMenu;
    public UIArenaMenu arenaMenu;
	public UIArenaResults arenaResults;
	public GameObject arenaCheckeredFlag;
    public UISettingsMenu settingsMenu;
    public UIraceResults multiplayerResults;
	public GameObject multiplayerCheckeredFlag;
    public UItuning tuning;
    public UIheader header;
    public UIMyCarsMenu myCarsMenu;
    public UIloading loading;
	public UIloading blackout;
	public UIRaceLoading raceLoading;
    public UIpopup popup;
    public UItrackUnlockPopup trackConfirmPopup;
    public UIBuyCash buyCash;
    public UIPauseMenu pauseMenu;
    public UIGameClosed gameClosedPopup;
    public UIModeMenu modeMenu;
    public UICarController menuCar;
	public GameObject networkErrorPopup;
	public GameObject helpOverlay;
	public UIRestorePopup restorePopup;
	public UIcloudSavingPopup cloudSavingPopup;
	public ObscuredBool unlockEverythingPurchased;
	public UIprocessingPurchasePopup processingPurchasePopup;
	public UIGiftPopup giftPopup;
	
	/*========================================*/
	
    public string modeName
    {
        // Starts from SINGLEPLAYER RACE, which also stands for any single-player mode or race type
        // not matched below; for the championship the season is appended, so season 2 gives
        // CHAMPIONSHIP SEASON 2.
        get
        {
            string n = "SINGLEPLAYER RACE";
            switch(menuMode)
            {
                case RaceType.singleplayer:
                    // team.track is one-based, so track 1 reads tracks[0].
                    SinglePlayerManager.Mode spMode = tracks[team.track - 1].spSelectedMode;
                    switch(spMode)
                    {
                        case SinglePlayerManager.Mode.ladder:
                            n = "LADDER RACE";
                            break;
                        case SinglePlayerManager.Mode.endurance:
                            n = "ENDURANCE RACE";
                            break;
                        case SinglePlayerManager.Mode.regulation:
                            n = "REGULATION RACE";
                            break;
                    }
					break;
                case RaceType.hotLap:
            		n = "HOT LAP SESSION";
            		break;
                case RaceType.practice:
            		n = "PRACTICE SESSION";
            		break;
                case RaceType.multiplayer:
            		n = "MULTIPLAYER RACE";
            		break;
                case RaceType.champ:
            		n = "CHAMPIONSHIP SEASON " + team.season.ToString();
            		break;
                case RaceType.arena:
            		n = "DESTRUCTION ARENA";
            		break;
            }
            return n;
        }
    }
	
	/// <summary>
	/// Picks the collision damage multiplier for the current track and menu mode: single-player
	/// modes and hot lap read the per-track settings in singlePlayer, practice gives 0 so
	/// collisions add nothing, and every other mode uses the track's own value. A single-player
	/// mode with no case keeps the starting value of 1.
	/// </summary>
	public float getTrackDamageMultiplier()
	{
		// NOTE: returns a float which translates to a percentage value for how much damage caused by collisions is added to overall vehicle damage
		
		int trackIndex = team.track - 1;
		SinglePlayerManager.trackSettingsClass trackSettings = singlePlayer.trackSettings[trackIndex];
        float multiplier = 1;
		switch(menuMode)
		{
        	case RaceType.singleplayer:
				SinglePlayerManager.Mode spMode = tracks[trackIndex].spSelectedMode;
				switch(spMode)
				{
        			case SinglePlayerManager.Mode.ladder:
        				multiplier = trackSettings.ladder.damageMultiplier;
        				break;
        			case SinglePlayerManager.Mode.endurance:
						multiplier = trackSettings.endurance.damageMultiplier;
						break;
					case SinglePlayerManager.Mode.regulation:
						difficultyType difficulty = trackSettings.regulation.Difficulty;
						// The difficulty enum's integer value indexes perDifficultySettings, so
						// the array order must follow the enum order.
						multiplier = trackSettings.regulation.perDifficultySettings[(int)difficulty].damageMultiplier;
						break;
				}
				break;
                case RaceType.hotLap:
            	multiplier = trackSettings.hotLap.damageMultiplier;
            	break;
                case RaceType.practice:
            	multiplier = 0;
            	break;
        		default:
        			multiplier = tracks[trackIndex].damageMultiplier;
        			break;
        }
        return multiplier;
    }
	
	/// <summary>
	/// Same selection as getTrackDamageMultiplier but reading maxDamage; practice gives 0 and a
	/// single-player mode with no case keeps 1.
	/// </summary>
	public float getTrackMaxDamage()
	{
		
		int trackIndex = team.track - 1;
		SinglePlayerManager.trackSettingsClass trackSettings = singlePlayer.trackSettings[trackIndex];
        float maxDamage = 1f;
		switch(menuMode)
		{
        	case RaceType.singleplayer:
				SinglePlayerManager.Mode spMode = tracks[trackIndex].spSelectedMode;
				switch(spMode)
				{
        			case SinglePlayerManager.Mode.ladder:
        				maxDamage = trackSettings.ladder.maxDamage;
        				break;
        			case SinglePlayerManager.Mode.endurance:
						maxDamage = trackSettings.endurance.maxDamage;
						break;
					case SinglePlayerManager.Mode.regulation:
						difficultyType difficulty = trackSettings.regulation.Difficulty;
						maxDamage = trackSettings.regulation.perDifficultySettings[(int)difficulty].maxDamage;
						break;
				}
				break;
				case RaceType.hotLap:
					maxDamage = trackSettings.hotLap.maxDamage;
        			break;
                case RaceType.practice:
            		maxDamage = 0;
            		break;
        		default:
        			maxDamage = tracks[trackIndex].maxDamage;
        			break;
        }
        return maxDamage;
    }

    public float getQualifyTime()
    {
		// These four getters read the current track through the one-based team.track, so
		// team.track must lie between 1 and tracks.Length.
		return tracks[team.track - 1].qualifyTime;
    }
    
    public int getMaxDrivers()
    {
		return tracks[team.track - 1].maxDrivers;
    }
    
    public int getMinDrivers()
    {
		return tracks[team.track - 1].minDrivers;
    }
    
    public float getMatchmakerTimer()
    {
		return tracks[team.track - 1].matchmakerTimer;
    }
    
	/*========================================*/
	
	public void SwitchManager(RaceType type)
	{
		// All four mode managers are closed first so at most the chosen one is open afterwards;
		// inactive, or a type with no case, leaves them all closed.
		arena.close();
        championship.close();
        multiplayer.close();
        singlePlayer.close();
		switch(type)
		{
			case RaceType.arena:
				arena.open();
				break;
			case RaceType.champ:
				championship.open();
				break;
			case RaceType.multiplayer:
				multiplayer.open();
				break;
			case RaceType.singleplayer:
				singlePlayer.open();
				break;
			case RaceType.inactive:
				break;
		}
	}
	
	/*========================================*/
	
	// Use this for initialization
	void Start ()
	{
		// Sets device graphics, analytics, ads and notifications, caps the frame rate at 60, then
		// loads the saved game; start-up continues in onPrefsLoaded once loading completes.
		Device.SetGraphicsQualifyForDevice();
		
		UnityEngine.Cloud.Analytics.UnityAnalytics.StartSDK("YOUR_UNITY_ANALYTICS_APP_ID");
		
		VideoAds.Init();
		BannerAds.Init();
		Notifications.Init();
		
		Application.targetFrameRate = 60;
		prefs.LoadGame();
		header.RefreshMenuText();
	}


	// achievements/DLC unlocking
	
	public void UnlockEverything()
	{
		// Marks the purchase, then unlocks the cars, hoods, upgrades and tracks, refreshing each
		// affected menu only if it is currently active.
		unlockEverythingPurchased = true;
		
		// first, unlock ALL the cars
		foreach(myCarClass c in cars)
		{
			c.unlocked = true;
			c.purchased = true;
		}
		
		// next, unlock ALL hoods
		foreach(StickerDatabase.Sticker s in StickerDatabase.Instance.hoods)
		{
			s.purchased = true;
		}
		
		if(myCarsMenu.gameObject.activeInHierarchy == true)
		{
			myCarsMenu.Refresh();
		}
		
		// unlock body ...
		upgradeModules[0].stage = 13;
		// unlock suspension ...
		upgradeModules[1].stage = 13;
		// unlock engine ...
		upgradeModules[2].stage = 13;
		// unlock aero ...
        upgradeModules[3].unlocked = true;
		
		if(tuning.gameObject.activeInHierarchy == true)
		{
			tuning.refresh();
		}
		
		// unlock ALL TRACKS ...
		foreach(trackClass t in tracks)
		{
			t.purchased = true;
		}
		
		if(mainmenu.gameObject.activeInHierarchy == true)
		{
			mainmenu.Refresh();
		}
		
		// Buying everything also turns off banner ads and disables each remove-ads button before
		// the new state is saved.
		bannerAdsEnabled = false;
		foreach (UIButton btn in removeAdsBtns)
		{
			btn.isEnabled=false;
		}
		
		prefs.SaveGame();
	}

	public void OnPrototypeCarPurchased()
	{
		// Car index 3 is marked purchased and made the team's car, then the game is saved and the
		// car list refreshed.
		cars[3].purchased = true;
		team.carID = 3;
		prefs.SaveGame();
		myCarsMenu.Refresh();
	}
	
	public void OnBuyDollarsButton()
	{
		buyCash.Open();
	}

	void OnEnable()
	{
		// Static events keep a reference to these handlers, so each subscription here is removed
		// again in OnDisable.
		preferencesManager.onLoadingComplete += onPrefsLoaded;
		Race_Manager.onRaceSetupComplete += onRaceSetupComplete;
    }

	void OnDisable()
	{
		preferencesManager.onLoadingComplete -= onPrefsLoaded;
		Race_Manager.onRaceSetupComplete -= onRaceSetupComplete;
    }
	
	void onPrefsLoaded()
	{
        // init
        multiplayer.gameObject.SetActive(false);
        // Hides the mode managers and panels so start-up begins from a known state before the
        // menus below are opened.
        championship.gameObject.SetActive(false);
        singlePlayer.gameObject.SetActive(false);
		arena.gameObject.SetActive(false);
        matchmaker.gameObject.SetActive(false);

        NGUITools.SetActive(paintshop.gameObject, false);
        NGUITools.SetActive(repairshop.gameObject, false);
		NGUITools.SetActive(garage.gameObject, false);
        NGUITools.SetActive(HUD.gameObject, false);
        HUD.damageMeter.Close();
        NGUITools.SetActive(widgets.gameObject, false);
        NGUITools.SetActive(matchmakingUI.gameObject, false);
        NGUITools.SetActive(championshipResults.gameObject, false);
        NGUITools.SetActive(championshipCheckeredFlag, false);
        NGUITools.SetActive(arenaMenu.gameObject, false);
        NGUITools.SetActive(champGridMenu.gameObject, false);
        NGUITools.SetActive(champEventMenu.gameObject, false);
		NGUITools.SetActive(arenaResults.gameObject, false);
		NGUITools.SetActive(arenaCheckeredFlag, false);
        NGUITools.SetActive(settingsMenu.gameObject, false);
        NGUITools.SetActive(multiplayerResults.gameObject, false);
        NGUITools.SetActive(multiplayerCheckeredFlag, false);
        NGUITools.SetActive(myCarsMenu.gameObject, false);
        NGUITools.SetActive(tuning.gameObject, false);
        NGUITools.SetActive(loading.gameObject, false);
        NGUITools.SetActive(blackout.gameObject, false);
        NGUITools.SetActive(raceLoading.gameObject, false);
        NGUITools.SetActive(popup.gameObject, false);
        NGUITools.SetActive(trackConfirmPopup.gameObject, false);
        NGUITools.SetActive(buyCash.gameObject, false);
        NGUITools.SetActive(pauseMenu.gameObject, false);
		NGUITools.SetActive(networkErrorPopup, false);
        NGUITools.SetActive(modeMenu.gameObject, false);
        NGUITools.SetActive(spCheckeredFlag, false);
        NGUITools.SetActive(spResults.gameObject, false);
        NGUITools.SetActive(spStartMenu.gameObject, false);
        NGUITools.SetActive(helpOverlay, false);
		NGUITools.SetActive(restorePopup.gameObject, false);
		NGUITools.SetActive(cloudSavingPopup.gameObject, false);
		giftPopup.gameObject.SetActive(false);
        
        // reset visual ui state ...
        confetti.Close();
        
		// enable start menus ...
		header.OpenAs(UIheader.Mode.menus);
		// Shows the car on the menu stage.
		menuCar.Open();
		// this should only really spawn the 3D paint AFTER purchase ...
		//  ... on start up, it just prevents issues in editor if playing the scene directly !
		paintshop.Init();
		
		// set audio
		settingsMenu.updateSoundEvent();

		// An empty saved name is replaced by fallbackPlayerName.
		if(team.name == string.Empty) team.name = fallbackPlayerName;
		
		mainmenu.Open();
		PlayMusic();
		
		if(settingsMenu.gameServices) GameServices.Instance.Login();
		
		// With ads enabled the banner is shown; otherwise the remove-ads buttons are disabled, as
		// UnlockEverything also does.
		if(bannerAdsEnabled)
		{
			BannerAds.ShowBannerAd();
		}
		else
		{
			foreach (UIButton btn in removeAdsBtns)
			{
				btn.isEnabled=false;
			}
		}
		
		// Reset before loading the menu scene so OnLevelWasLoaded does not run OpenMenusAfterRace
		// on this first load.
		raceMode = RaceType.inactive;
		openMenuScene();
	}
	
	void onRaceSetupComplete()
	{
		// The race scene must contain an object tagged raceManager; its Race_Manager is kept in
		// RaceManager for spawning and starting the car.
		GameObject raceManager = GameObject.FindWithTag("raceManager");
		RaceManager = raceManager.GetComponent<Race_Manager>();
		
		
		menuCar.Close();
		HUD.Open();
		multiplayerResults.SetEmptySlots(8);
		
		// Only the solo modes start a coroutine here; other race types stop after the HUD opens.
		// The coroutines are started by name so leaveSoloRace can stop them by name.
		if(raceMode == RaceType.qualify)
		{
			StartCoroutine("BeginQualifyingRace");
		}
		else if(raceMode == RaceType.practice)
		{
			StartCoroutine("BeginPracticeRace");
		}
		else if(raceMode == RaceType.hotLap)
		{
			StartCoroutine("BeginHotLapRace");
		}
	}
	
	void OnLevelWasLoaded(int sceneId)
	{
		// The general loading screen is faded out here unless raceMode is qualify, and the
		// matchmaking UI closes when either loading screen is open.
		if(loading.state == loadingstate.open)
		{
			if(matchmakingUI.gameObject.activeInHierarchy == true)
			{
				matchmakingUI.Close();
			}
			
			if(raceMode != RaceType.qualify)
			{
				loading.fadeOut();
			}
		}

		if(raceLoading.state == loadingstate.open)
		{
			if(matchmakingUI.gameObject.activeInHierarchy == true)
			{
				matchmakingUI.Close();
			}
		}

		// On return to the menu scene unused assets are released, and the post-race menus open
		// only when a race was running.
		if(Application.loadedLevelName == "menu")
		{
            Resources.UnloadUnusedAssets();
			if(raceMode != RaceType.inactive)
			{
				OpenMenusAfterRace();
			}
		}
	}
	
	#region MULTIPLAYER
	public void LoadMultiplayerTrack(int ID)
	{
		// Started by name, passing the track number as the coroutine argument.
		StartCoroutine("loadMultiplayerTrack", ID);
	}
	
	IEnumerator loadMultiplayerTrack(int ID)
	{
		// Marks the session as multiplayer and clears menuMode, then waits a frame at a time until
		// the race loading screen reports open before loading the track through Photon, so the
		// scene change happens behind it; ID 3 loads track03.
		Resources.UnloadUnusedAssets();
		raceMode = RaceType.multiplayer;
		menuMode = RaceType.inactive;
		raceLoading.OpenAs(RaceType.multiplayer);
		while(raceLoading.state != loadingstate.open)
		{
			yield return null;
		}

		string trackName = "track" + ID.ToString("00");
        PhotonNetwork.LoadLevel(trackName);
    }
	#endregion
	
	/*========================================*/
	
	public void LeaveRace()
	{
		// Dispatches on raceMode to the code that owns the session; practice, qualifying and hot
		// lap share leaveSoloRace.
		if(raceMode == RaceType.practice || raceMode == RaceType.qualify || raceMode == RaceType.hotLap)
		{
			LeaveSoloRace();
		}
		else if(raceMode == RaceType.arena)
		{
			arena.Exit();
		}
		else if(raceMode == RaceType.champ)
		{
			championship.LeaveRace();
		}
		else if(raceMode == RaceType.multiplayer)
		{
			multiplayer.LeaveRace();
		}
		else if(raceMode == RaceType.singleplayer)
		{
			singlePlayer.LeaveRace();
		}
		else
		{
			Debug.LogWarning("raceMode not wired-in!");
		}
	}
	
	public void openMenuScene()
	{
		// Loads through PhotonNetwork, as the track loads do.
		PhotonNetwork.LoadLevel("menu");
	}
	
	void OpenMenusAfterRace()
	{
		// Runs on arrival in the menu scene after a race. The banner is shown again only when ads
		// are enabled and Device.IsSlow is true.
		confetti.Close();
		
		// set banner visibility
		if(bannerAdsEnabled)
		{
			if(Device.IsSlow == true)
			{
				BannerAds.ShowBannerAd();
			}
		}
		
		HUD.Close();
		menuCar.Open();
		header.OpenAs(UIheader.Mode.menus);
        PlayMusic();

		if(loading.state == loadingstate.open)
		{
			loading.fadeOut();
		}
		
		// Arena and qualifying return to the main menu, championship to its event menu, and every
		// other mode to the mode menu.
		if(raceMode == RaceType.arena || raceMode == RaceType.qualify)
		{
			mainmenu.Open();
		}
		else if(raceMode == RaceType.champ)
		{
			champEventMenu.Open();
		}
		else
		{
			modeMenu.Open();
		}
		
		// Cleared last so later menu-scene loads skip this method.
		raceMode = RaceType.inactive;
	}

	
	#region SOLO RACE
	public void LoadQualifyingRace()
	{
		// raceMode is set before loading because onRaceSetupComplete reads it to choose which
		// Begin coroutine runs; the same holds for the practice and hot lap loaders.
		raceMode = RaceType.qualify;
		
		raceLoading.OpenAs(RaceType.qualify);

		StartCoroutine("initSoloRace", team.track);
	}
	
	public void LoadPracticeRace()
	{
		raceMode = RaceType.practice;
		
		raceLoading.OpenAs(RaceType.practice);

		StartCoroutine("initSoloRace", team.track);
	}
	
	public void LoadHotLapRace()
	{
		raceMode = RaceType.hotLap;
		
		raceLoading.OpenAs(RaceType.hotLap);

		StartCoroutine("initSoloRace", team.track);
	}
	
	IEnumerator  initSoloRace(int ID)
	{
		// Each solo loader passes team.track here. Music fades over 1 second while the loading
		// screen opens; the tuning menu closes only once the screen is covered, then the track
		// scene loads and its setup is handled by onRaceSetupComplete.
		StopMusic(1f);
        while (raceLoading.state != loadingstate.open)
        {
            yield return null;
        }
        
        // remove tuning menu infovision feeds from offscreen renderer ...
		tuning.Close();
		AudioController.Play("Air Wrench B");
        
        string trackName = "track" + ID.ToString("00");
        PhotonNetwork.LoadLevel(trackName);
	}
	
	IEnumerator  BeginPracticeRace()
	{
		Debug.Log("BeginPracticeRace ()");
		
		HUD.widgets.OpenPractice();
		
		// Practice places the car at grid slot 9.
		team.gridID = 9;
		
		qualifyingCar = RaceManager.SpawnLocalVehicle(team);
		// The PhotonView is disabled so the solo car is not synchronised over the network.
		qualifyingCar.GetComponent<PhotonView>().enabled = false;
		qualifyingCar.name = "** practice-car (gridID " + team.gridID + ")";

		vehicleController controller = qualifyingCar.GetComponent<vehicleController>();
		HUD.damageMeter.Close();
		AudioController.Stop("Air Wrench B");
		AudioController.Play("start and idle short");
		
		// Control goes to the player at once; the race starts 2 seconds after the loading screen
		// begins to fade.
		controller.SwitchControlToPlayer();
		
		HUD.GetComponent<UIPanel>().widgetsAreStatic = true;
		
		System.GC.Collect();
		
		raceLoading.fadeOut();

		yield return new WaitForSeconds(2);
		RaceManager.StartGame();
	}
	
	IEnumerator BeginQualifyingRace()
	{
		Debug.Log("BeginQualifyingRace ()");
		
		HUD.widgets.OpenQualifying();
		
		// Qualifying uses grid slot 3.
		team.gridID = 3;
		
		qualifyingCar = RaceManager.SpawnLocalVehicle(team);
		qualifyingCar.GetComponent<PhotonView>().enabled = false;
		qualifyingCar.name = "** qualifying-car (gridID " + team.gridID + ")";

		vehicleController controller = qualifyingCar.GetComponent<vehicleController>();
		HUD.damageMeter.Close();
		AudioController.Stop("Air Wrench B");
		AudioController.Play("start and idle short");

		// The AI drives for the first 3 seconds while the loading screen still covers the track;
		// after the fade and 2 more seconds the green flag shows and control passes to the player
		// as the race starts.
		controller.SwitchControlToAI();

		yield return new WaitForSeconds(3);
		
		HUD.GetComponent<UIPanel>().widgetsAreStatic = true;

		System.GC.Collect();
		
		raceLoading.fadeOut();
		
		yield return new WaitForSeconds(2);
		
		HUD.SetFlag(flagType.green);
		controller.SwitchControlToPlayer();
		
		RaceManager.StartGame();
	}
	
	IEnumerator BeginHotLapRace()
	{
		HUD.widgets.OpenHotLap();
		
		// Hot lap uses the same grid slot and AI-then-player sequence as qualifying.
		team.gridID = 3;
		
		qualifyingCar = RaceManager.SpawnLocalVehicle(team);
		qualifyingCar.GetComponent<PhotonView>().enabled = false;
		qualifyingCar.name = "** Hot Lap car (gridID " + team.gridID + ")";

		vehicleController controller = qualifyingCar.GetComponent<vehicleController>();
		HUD.damageMeter.Close();
		AudioController.Stop("Air Wrench B");
		AudioController.Play("start and idle short");

		controller.SwitchControlToAI();

		yield return new WaitForSeconds(3);
		
		HUD.GetComponent<UIPanel>().widgetsAreStatic = true;
		
		System.GC.Collect();
		
		raceLoading.fadeOut();
		
		yield return new WaitForSeconds(2);
		
		HUD.SetFlag(flagType.green);
		controller.SwitchControlToPlayer();
		
		RaceManager.StartGame();
	}
	
	public void LeaveSoloRace()
	{
		// Started by name; the work is in leaveSoloRace.
		StartCoroutine("leaveSoloRace");
    }

	IEnumerator leaveSoloRace()
	{
		// Stops any Begin coroutine still running, so leaving during setup does not start the race
		// afterwards.
		StopCoroutine("BeginPracticeRace");
		StopCoroutine("BeginQualifyingRace");
		StopCoroutine("BeginHotLapRace");
		
		Debug.Log("Leaving practice/qualifying race...");
		// Waits until the loading screen fully covers the scene, then saves, closes the race UI
		// and loads the menu scene, where OnLevelWasLoaded or OpenMenusAfterRace fade it out.
		loading.fadeIn();
		while(loading.state != loadingstate.open)
		{
			yield return null;
		}

		prefs.SaveGame();
        multiplayerResults.Close();

        HUD.Close();
		openMenuScene();
	}
	#endregion
	
	
	/// <summary>
	/// Transform of the car spawned for the current practice, qualifying or hot lap session.
	/// </summary>
	Transform qualifyingCar;
	

    public UIConfettiController confetti;
    
	/// <summary>
	/// Records whether the playlist was started here, so PlayMusic does not restart it and
	/// StopMusic does nothing when it is silent.
	/// </summary>
	bool isMusicPlaying;
	public void PlayMusic()
	{
		// Plays only when settingsMenu.sound is true, settingsMenu.music is false and no playlist
		// is running.
		if(settingsMenu.sound && !settingsMenu.music && !isMusicPlaying)
		{
			AudioController.PlayMusicPlaylist();
			isMusicPlaying=true;
		}
	}
	
	public void StopMusic(float fadeout)
	{
		if(isMusicPlaying)
		{
			// fadeout is passed through as the fade time; initSoloRace uses 1 second.
			AudioController.StopMusic(fadeout);
			isMusicPlaying=false;
		}
	}


	void OnApplicationPause(bool paused)
	{
		// On pausing, notifications are scheduled and a running race is paused unless a video ad
		// is playing; on resuming, gifts are checked and the notifications cancelled.
		if (paused)
		{
			Notifications.ScheduleAll();
			if (raceMode != RaceType.inactive)
			{
				if (VideoAds.isPlaying == false)
				{
					PauseRace();
				}
			}
		}
		else
		{
			Prizes.CheckForGifts();
			Notifications.CancelAll();
		}
	}
	
	public void PauseRace()
	{
		// In multiplayer the time scale is left unchanged and OnRacePause is not raised, while the
		// pause menu still opens. The game is saved on every pause.
		if(raceMode != RaceType.multiplayer)
		{
			Time.timeScale = 0f;
			if (OnRacePause != null) OnRacePause(true);
		}
		pauseMenu.Open();
		prefs.SaveGame();
	}
	
	public void ResumeRace()
	{
		// Mirrors PauseRace: the time scale and OnRacePause are restored only outside multiplayer,
		// and nothing is saved on resume.
		if(raceMode != RaceType.multiplayer)
		{
			Time.timeScale = 1f;
			if (OnRacePause != null) OnRacePause(false);
		}
		pauseMenu.Close();
	}
	
	#region MULTIPLAYER
	public void RefreshMultiplayerBots()
	{
		StartCoroutine("refreshMultiplayerBots");
	}
	
	public IEnumerator refreshMultiplayerBots()
	{
		// Builds eight teams, redrawing any team that Contains finds already in the list and
		// waiting one frame per redraw.
		multiplayerBotTeams.Clear();
		for(int i = 0; i < 8; i++)
		{
			teamClass botTeam = getRandomBotTeam(true);
			while(multiplayerBotTeams.Contains(botTeam))
			{
				botTeam = getRandomBotTeam(true);
				yield return null;
			}
			multiplayerBotTeams.Add(botTeam);
		}
		yield break;
	}
	
	public teamClass getRandomBotTeam(bool throwaways)
	{
		// Picks a bot uniformly; with throwaways true, Random.Range(0, 5) returns 0 for one of its
		// five values, so one time in five a generated team replaces it. The chosen team gets the
		// player's current track, and a team taken from bots is changed in place.
		int botIndex = UnityEngine.Random.Range(0, bots.Length);
		teamClass output = bots[botIndex];
		
		// 20% of the time use a randomly generated driver/car
		if(throwaways && Random.Range(0, 5) == 0)output = getRandomTeam();
		
		output.track = team.track;

		return output;
	}
	
	public teamClass getRandomTeam()
	{
		// Builds a rookie team with random colours, number and stats. The integer upper bound of
		// Range is exclusive, so names run from ROOKIE0000 to ROOKIE9998; a draw of 42 gives
		// ROOKIE0042.
		teamClass output = new teamClass();
		output.colour = colours.palette[getRandonColourID()];
		
		output.name = "ROOKIE" + UnityEngine.Random.Range(0, 9999).ToString("0000");
		
		// 50/50 - chance of getting either number set
		output.num.aNum = getRandomCarNum();
		// Each of aNum and bNum is 10 half the time and otherwise 0 to 9; cNum is always 0 to 9.
		output.num.bNum = getRandomCarNum();
		
		output.num.cNum = UnityEngine.Random.Range(0, 10);
		
		output.num.fill = colours.palette[getRandonColourID()];
		output.num.inner = colours.palette[getRandonColourID()];
		output.num.outer = colours.palette[getRandonColourID()];
		
		// Values 3 to 9 of Range(0, 10) pass, so 7 draws in 10 give 1 to 199 points. Wins and
		// arena level are rolled only when points is above 0: 8, 8, 7 and 6 draws in 10 set wins
		// on the four tracks, and 8 in 10 set an arena level of 2 to 14.
		if(UnityEngine.Random.Range(0, 10) > 2) output.points = UnityEngine.Random.Range(1, 200);
		
		if(output.points > 0)
		{
			if(UnityEngine.Random.Range(0, 10) > 1) output.mpWinsTrack1 = UnityEngine.Random.Range(1, 30);
			if(UnityEngine.Random.Range(0, 10) > 1) output.mpWinsTrack2 = UnityEngine.Random.Range(1, 30);
			if(UnityEngine.Random.Range(0, 10) > 2) output.mpWinsTrack3 = UnityEngine.Random.Range(1, 15);
			if(UnityEngine.Random.Range(0, 10) > 3) output.mpWinsTrack4 = UnityEngine.Random.Range(1, 8);
			
			if(UnityEngine.Random.Range(0, 10) > 1) output.arenaLevel = UnityEngine.Random.Range(2, 15);
		}
		
		// An arena level left at 0 becomes 1.
		if(output.arenaLevel == 0) output.arenaLevel = 1;
		
		return output;
	}
	
	int getRandonColourID()
	{
		// Returns a palette index drawn from mainColourDefaults, so generated teams use only those
		// default colours.
		return mainColourDefaults[UnityEngine.Random.Range(0, mainColourDefaults.Length)];
	}
	
	int getRandomCarNum()
	{
		int output;
		// Range(0, 2) returns 0 or 1, an even coin flip.
		int coinFlip = UnityEngine.Random.Range(0, 2);
		if(coinFlip == 0)
		{
			output = UnityEngine.Random.Range(0, 10);
		}
		else
		{
			output = 10;
		}
		return output;
	}
	#endregion
}
