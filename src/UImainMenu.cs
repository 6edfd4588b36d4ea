/*
 * Main menu controller. Awake flags very slow devices, Start scales the menu for the screen type
 * and sets up the scroll buttons' collapse tweens, and Open resets race state, shows the header,
 * plays music and refreshes the championship item and the five track items. Championship, arena
 * and qualifying first fade to black through gm.blackout and wait until its state is open before
 * opening the next screen. An unbought track goes through a confirm popup whose callback either
 * buys it or sends the player to qualifying.
 */
using UnityEngine;
using System.Collections;

public class UImainMenu : MonoBehaviour {

	public gameManager gm;
	
	public Transform topScrollBtn;
	public Transform bottomScrollBtn;
	public Transform verticalMenu;
	
	public Transform horizontalMenu;
	
	public UIMainMenuItem[] items;
	
	public GameObject myCarsButton;
	public GameObject arenaButton;
	
	bool isVerySlowDevice=false;
	
	public void Awake() {
		if(Device.IsVerySlow) {
			isVerySlowDevice=true;
		}
	}
	
	public void Start() {
		if(Device.screenType==ScreenType.iphoneWide) {
			topScrollBtn.localScale=Vector3.one;
			bottomScrollBtn.localScale=Vector3.one;
			verticalMenu.localScale=Vector3.one;
			
			horizontalMenu.localScale=Vector3.one;
		}
		else if(Device.screenType==ScreenType.iphone) {
			topScrollBtn.localScale=new Vector3(0.85f, 0.85f, 0.85f);
			bottomScrollBtn.localScale=new Vector3(0.85f, 0.85f, 0.85f);
			verticalMenu.localScale=new Vector3(0.85f, 0.85f, 0.85f);
			
			horizontalMenu.localScale=new Vector3(0.85f, 0.85f, 0.85f);
		}
		else {
			topScrollBtn.localScale=new Vector3(0.75f, 0.75f, 0.75f);
			bottomScrollBtn.localScale=new Vector3(0.75f, 0.75f, 0.75f);
			verticalMenu.localScale=new Vector3(0.75f, 0.75f, 0.75f);
			
			horizontalMenu.localScale=new Vector3(0.75f, 0.75f, 0.75f);
		}
		
		Vector3 scale = verticalMenu.localScale;
		TweenScale tweener = topScrollBtn.GetComponent<TweenScale>();
		tweener.from=scale;
		// The target keeps x and collapses y to 0; z takes scale.y, which equals x because every
		// branch above sets a uniform scale.
		tweener.to = new Vector3(scale.x, 0f, scale.y);
		
		tweener = bottomScrollBtn.GetComponent<TweenScale>();
		tweener.from=scale;
		tweener.to = new Vector3(scale.x, 0f, scale.y);		
	}

	public void Open() {
		// Opening the menu resets the track to 1 and both race and menu modes to inactive before
		// switching managers.
		gm.team.track=1;
		
		gm.raceMode=RaceType.inactive;
		gm.menuMode=RaceType.inactive;
		
		gm.SwitchManager(RaceType.inactive);
		gm.header.OpenAs(UIheader.Mode.menus);
		
		gm.PlayMusic();
		
		NGUITools.SetActive(gameObject, true);
		
		// On very slow devices the championship item and the arena button are hidden.
		if(isVerySlowDevice) {
			DisableForVerySlowDevices();
		}
		
		GameServices.Instance.Submit();
		
		gm.menuCar.SetViewToMainMenu();
		
		Refresh();
		
		// The arena button is hidden on every open, whatever the device.
		arenaButton.SetActive(false);
		
		GoogleAnalytics.LogScreen("Main Menu");
	}
	
	public void Close() {
		NGUITools.SetActive(gameObject, false);
	}
	
	void DisableForVerySlowDevices() {
		
		Debug.Log("disabling race buttons in main menu...");
		
		items[0].gameObject.SetActive(false);
		arenaButton.SetActive(false);
		
	}
	
	public void Refresh() {
		
		bool purchased = false;
		string subTitle = string.Empty;
		string prize = string.Empty;
		
		// Slow devices show items 1 to 5 as not purchased with a practice prompt and no prize;
		// item 0 keeps its championship text untouched.
		if(isVerySlowDevice) {
			for(int i=1; i<6; i++) {
				items[i].refresh(false, "Tap for practice session", string.Empty);
			}
		}
		else {
			purchased = true;
			subTitle = "Tap to enter the championship season "+gm.team.season;
			prize = "$"+gm.championship.prize.ToString("N0")+" season prize";
			
			items[0].refresh(purchased, subTitle, prize);
			
			// Items 1 to 5 map to tracks 0 to 4; item 3 shows tracks[2] and its first prize, e.g.
			// 25000 as "$25,000 1st prize".
			for(int i=1; i<6; i++) {
				int index = i - 1;
				
				purchased = gm.tracks[index].purchased;
				if(purchased) {
					subTitle = "Tap for race or practice session";
				}
				else {
					subTitle = "Tap to qualify or unlock";
				}
				prize = "$"+gm.tracks[i-1].prizeMoney[0].ToString("N0")+" 1st prize";
				items[i].refresh(purchased, subTitle, prize);
			}
		}
		
		
		
		gm.header.RefreshMenuText();
	}
	
	public void OnChampionshipButton() {
		StartCoroutine("onChampionshipButton");
	}
	
	IEnumerator onChampionshipButton() {
		gm.menuMode = RaceType.champ;
		
		// Any Photon connection is dropped before moving to the championship screen.
		if(PhotonNetwork.connected) { PhotonNetwork.Disconnect(); }
		
		gm.blackout.fadeIn();
		// Polls once per frame until the blackout's forward fade ends and UIloading sets its state
		// to open.
		while(gm.blackout.state!=loadingstate.open) {
			yield return null;
		}
		
		gm.champEventMenu.Open();
		Close();
	}
	
	public void OnSettingsButton() {
		gm.settingsMenu.Open();
	}
	
	public void OnRepairsBtn() {
		Close();
		gm.garage.OpenInRepairs();
	}
	
	public void OnMyCarsButton() {
		gm.garage.OpenInMyCars();
		Close();
	}
	
	public void OnPaintshopBtn() {
		Close();
		gm.garage.OpenInPaintshop();
	}
	
	public void OnRankingsButton() {
		GameServices.Instance.ShowLeaderboard();
	}
	
	public void OnTrack01Button() {
		OnTrackButton(1);
	}
	
	public void OnTrack02Button() {
		OnTrackButton(2);
	}
	
	public void OnTrack03Button() {
		OnTrackButton(3);
	}
	
	public void OnTrack04Button() {
		OnTrackButton(4);
	}
	
	public void OnTrack05Button() {
		OnTrackButton(5);
	}
	
	public void OnArenaButton() {
		
		StartCoroutine("onArenaButton");
		
	}
	
	IEnumerator onArenaButton() {
		gm.menuMode = RaceType.arena;
		
		if(PhotonNetwork.connected) { PhotonNetwork.Disconnect(); }
		
		gm.blackout.fadeIn();
		while(gm.blackout.state!=loadingstate.open) {
			yield return null;
		}
	
		// Unlike the championship path, this one fades the blackout back out once the tuning
		// screen is open.
		gm.tuning.Open();
		Close();
		
		gm.blackout.fadeOut();
	}
	
	/// <summary>
	/// trackID runs 1 to 5 while gm.tracks is 0-based. Slow devices go straight to qualifying
	/// through the repair shop, bought tracks open the mode menu, and any other track opens the
	/// confirm popup with its affordability.
	/// </summary>
	void OnTrackButton(int trackID) {
		
		if(isVerySlowDevice) {
			gm.menuMode = RaceType.qualify;
			gm.team.track=trackID;
			StartCoroutine("OpenRepairShop");
		}
		else if(gm.tracks[trackID-1].purchased) {
			gm.team.track=trackID;
			gm.modeMenu.Open();		// normal
		}
		else {
			// Clearing before adding leaves popupCallback as the only subscriber, and
			// popupCallback clears it again when it runs.
			gm.trackConfirmPopup.callback=null;
			gm.trackConfirmPopup.callback+=popupCallback;
			gm.trackConfirmPopup.Open(gm.tracks[trackID-1].isAffordable(), trackID);
		}
	}
	
	void popupCallback(popupBtn button, int trackID) {
		gm.trackConfirmPopup.callback=null;
		if(button==popupBtn.yes) {
			// yes buys the track: the price comes out of credits, the purchase is saved, and the
			// menu is redrawn. alt goes to qualifying instead.
			gameManager.credits-=gm.tracks[trackID-1].price;
			gm.tracks[trackID-1].purchased=true; 
			gm.prefs.SaveGame();
			Refresh();
		}
		else if(button==popupBtn.alt) {
			gm.menuMode = RaceType.qualify;
			gm.team.track=trackID;
			StartCoroutine("OpenRepairShop");
		}
	}
	
	/// <summary>
	/// Qualifying entry: fades to black, waits until the fade is fully open, then opens the repair
	/// shop and closes this menu.
	/// </summary>
	IEnumerator OpenRepairShop() {
		gm.blackout.fadeIn();
		while(gm.blackout.state!=loadingstate.open) {
			yield return null;
		}
		
		gm.repairshop.Open();
		Close();
	}
}
