/*
 * Starting grid for a championship race. Open builds the eight-racer field, labels the round,
 * darkens slots below the cut-off and starts a countdown that launches the race unless the race or
 * home button comes first. Round 1 puts the player's team first, draws seven distinct random bots
 * and saves; later rounds keep the existing field. Launching waits for the loading screen to open
 * before loading the track scene.
 */
using UnityEngine;
using System.Collections;

public class UIChampGridMenu : MonoBehaviour {

	public gameManager gm;
	public UILabel headingLabel;
	public UILabel messageLabel;
	public UIEliminationLine eliminationLine;
	public UIplayerSlot[] playerItems;
	public UILabel countdownLabel;
	public float countdown = 10;
	
	

	public void Close(){
		NGUITools.SetActive(gameObject, false);

	}

	
	public void Open(){
		gm.header.OpenAs(UIheader.Mode.menus);
		NGUITools.SetActive(gameObject, true);
		gm.menuCar.SetViewToMainMenu();
		gm.blackout.fadeOut();
		StartCoroutine("ResetMenu");
		StartCoroutine("AutoStartTimer");
	}




	IEnumerator ResetMenu(){
		int raceRound = gm.championship.round;

		// Each bot draw is retried until it is not already in the field, yielding one frame per
		// retry.
		if(raceRound == 1){
			gm.championship.racers[0]= gm.team;
			for (int i = 1;i<8;i++){
				int index = Random.Range(0,gm.bots.Length);
				while (gm.championship.racers.Contains(gm.bots[index])){
					index = Random.Range(0,gm.bots.Length);
					yield return null;
				}
				gm.championship.racers[i] = gm.bots[index];

			}
			gm.prefs.SaveGame();
		}

		// Grid IDs are 1-based, so racers[0] gets grid 1, and every racer takes the player's
		// track.
		for (int i = 0;i<8;i++){
			gm.championship.racers[i].gridID = i+1;
			gm.championship.racers[i].track = gm.team.track;
		}
			
		headingLabel.text = "RACE " + raceRound + " OF 5" ;

		for (int i = 0; i < 8; i++){
			playerItems[i].FillSlot( gm.championship.racers[i],i);
		}


		eliminationLine.MoveTo(raceRound);

		DarkenSlots(raceRound);
	}

	void DarkenSlots(int round){
		int start = 0;
		// The first start slots stay lit and the rest are darkened. Round 1 gives start 5, which
		// darkens slots 5 to 7; any round outside 1 to 5 leaves start at 0 and darkens all eight.
		switch(round){
		case 1:
			start = 5;
			break;
		case 2:
			start = 4;
			break;
		case 3:
			start = 3;
			break;
		case 4:
			start = 2;
			break;
		case 5:
			start = 1;
			break;



		}

		for (int i = start;i<8;i++){
			playerItems[i].DarkenSlot();
		}
	}

	void SetMessage(int round){
		string msg = string.Empty;
		switch(round){
		case 0: msg = string.Empty; break;

		case 1: msg = "MUST PLACE 5TH OR BETTER TO MOVE ON!"; break;
		case 2: msg = "MUST PLACE 4TH OR BETTER TO MOVE ON!"; break;
		case 3: msg = "MUST PLACE 1ST, 2ND OR 3RD TO MOVE ON!"; break;
		case 4: msg = "MUST PLACE 1ST OR 2ND TO MOVE ON!"; break;
		case 5: msg = "MUST PLACE 1ST TO WIN THE CHAMPIONSHIP!"; break;
			
		}

		messageLabel.text = msg;
	}

	IEnumerator AutoStartTimer() {
		// With countdown 10 the label shows 9 down to 1, one second each, so the race starts after
		// about nine seconds.
		float currentTime = countdown;
		while(currentTime > 1)
		{
			currentTime--;
			countdownLabel.text = currentTime.ToString();
			yield return new WaitForSeconds(1.0f);
		}

		StartCoroutine ("onRaceButton");
	}



	public void OnRaceButton(){
		StartCoroutine("onRaceButton");
	}

	IEnumerator onRaceButton(){

		// AutoStartTimer was started by name, so stopping it by name here cancels the countdown
		// when the button is pressed first.
		StopCoroutine("AutoStartTimer");
		countdownLabel.text = string.Empty;
		gm.raceMode = RaceType.champ;

		gm.raceLoading.OpenAs(RaceType.champ);
		while(gm.raceLoading.state != loadingstate.open){
			yield return null;
		}




		Close();
		
		gm.StopMusic(3f); //audio
		AudioController.Play("start and idle");

		// Track 3 gives the scene name track03.
		string sceneName = "track" + gm.team.track.ToString("00");
		PhotonNetwork.LoadLevel(sceneName);
		
	}

	void OpenQualifying(){
		gm.championship.close();
		gm.menuMode = RaceType.qualify;
		gm.repairshop.Open();
		Close();
	}
	
	void RestartSeason(){
		Debug.Log("Restarting Season");
		gm.championship.round = 1;
		gm.prefs.SaveGame();
		StartCoroutine("ResetMenu");
		
	}
	
	public void OnHomeButton(){

		StartCoroutine("onHomeButton");
	}

	IEnumerator onHomeButton(){

		StopCoroutine("AutoStartTimer");
		// The screen fades to black before the menus switch and fades back in afterwards.
		gm.blackout.fadeIn();
		while(gm.blackout.state != loadingstate.open){
			yield return null;
		}

		gm.mainmenu.Open();
		Close();
		gm.championship.close();




		gm.blackout.fadeOut();

	}

	
}
