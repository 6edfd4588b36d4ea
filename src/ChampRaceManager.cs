/*
 * Runs a five-round championship for the player's team against seven bots on an eight-slot grid.
 * open builds and numbers the racers list, then the race scene's setup event spawns the player and
 * bots and runs a timed rolling start. Each driver's finish event adds points and, for the player,
 * settles the next round and saves. LeaveRace reshapes the grid for the next visit and returns to
 * the menu. The round field links these steps: open uses it as the track number and the finish
 * handler moves it on.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using RacingGameKit;

public class ChampRaceManager : MonoBehaviour {
	public gameManager gm;

	[System.Serializable]
	public class botSettingsClass {	//mirrors team_skills
		public string name;
		public float startPower, racePower, mass, steerFactor;
		public float[] drag;
	}
	
	public int round = 1;
	
	[HideInInspector] public List<teamClass> racers = new List<teamClass>();

	public List<botSettingsClass> botSettings = new List<botSettingsClass>();
	[HideInInspector] public Race_Manager raceManager;
	[HideInInspector] public Transform playerCar;

	/// <summary>
	/// Season 1 gives 5 laps, season 3 gives 7.
	/// </summary>
	public int laps {get {return 4 + gm.team.season;}}
	public int prize = 5000;
	public int pointsBonus = 100;
	public int settingIncrement = 1;
	public float startVariationMin = -10f;
	public float startVariationMax;
	public float dragSpacing = 0.01f;

	public void open() {
		Debug.Log("ChampRaceManager.open()");
		gm.team.gridID = 1;
		gm.team.track = round;	//apply at menu

		gameObject.SetActive(true);
		StartCoroutine("SetupRacers");
	}


	/// <summary>
	/// On round 1 the team takes slot 0 and seven distinct bots are drawn at random from gm.bots,
	/// waiting a frame after each repeated draw; later rounds keep the lineup. racers must already
	/// hold eight entries, because index assignment does not grow a List, and gm.bots needs enough
	/// entries not already in racers or the draw keeps retrying.
	/// </summary>
	IEnumerator SetupRacers() {
		if (round == 1) {
			racers[0] = gm.team;	//player will always start in first place
			for(int i=1;i<8;i++) {	//i == grid ID
				//pick bot
				int index = UnityEngine.Random.Range(0, gm.bots.Length);
				while(racers.Contains(gm.bots[index])) {
					index = UnityEngine.Random.Range(0, gm.bots.Length);
					yield return null;
				}
				racers[i] = gm.bots[index];
			}
			gm.prefs.SaveGame();
		}
		
		//update grid variables //bots always get the same grid id in paddock
		for(int i=0;i<8;i++) {	//i == grid ID
			// Grid numbers are one-based, so slot 0 gets gridID 1 and slot 7 gets 8.
			racers[i].gridID = i+1;
			racers[i].track = gm.team.track;
		}
	}

	public void close() {
		gameObject.SetActive(false);
	}

	void OnEnable() {
		Race_Manager.onRaceSetupComplete += onRaceSetupComplete;
		Racer_Register.OnDriverFinished += OnDriverFinished;
	}
	void OnDisable() {
		Race_Manager.onRaceSetupComplete -= onRaceSetupComplete;
		Racer_Register.OnDriverFinished -= OnDriverFinished;
	}

	void onRaceSetupComplete() {
		if(gm.bannerAdsEnabled && Device.IsSlow) {
			BannerAds.DestroyBannerAd();
		}

		//prepare race
		GameObject o = GameObject.FindWithTag("raceManager");
		raceManager = o.GetComponent(typeof(Race_Manager)) as Race_Manager;
		
		playerCar = raceManager.SpawnChampionshipPlayer(gm.team);
		playerCar.name = "**car " + gm.team.gridID + " (champ-player)";
		
		raceManager.RaceLaps = laps;
		raceManager.trackCol.material = gm.tracks[gm.team.track-1].trackPhysMat;
		gm.HUD.Setup(gm.team.track);
		StartCoroutine("BeginRollingStart");
	}
	
	/// <summary>
	/// Bot start sequences are launched before the player's timed steps. The player then waits
	/// 1+2+1+2 = 6 s to the green flag, or 5 s on a slow device, gets collisions back 7 to 9 s
	/// after it and ground damage 2 s after that.
	/// </summary>
	IEnumerator BeginRollingStart() {	//bots get start going first
		//spawn bots and begin start-sequence
		for(int i=0;i<8;i++) {	//i == grid ID
			if(racers[i] != gm.team) {	//bot
				vehicleController bot = raceManager.SpawnChampionshipBot(racers[i].gridID, racers[i]);
				
				int track = gm.team.track-1;
				float startPower = botSettings[track].startPower;
				
				startPower += UnityEngine.Random.Range(startVariationMin, startVariationMax);
				
				float racePower = botSettings[track].racePower;
				float mass = botSettings[track].mass;
				float steerFactor = botSettings[track].steerFactor;
				
				// Seasons past the end of drag reuse its last entry: season 6 with three entries
				// reads drag[2].
				int dragIndex = gm.team.season-1;
				if(dragIndex >= botSettings[track].drag.Length) {
					dragIndex = botSettings[track].drag.Length-1;
				}
				float drag = botSettings[track].drag[dragIndex];
				// Bots further down the list get more drag: a base of 0.02 with spacing 0.01 gives
				// 0.03 in slot 1 and 0.09 in slot 7. The floor keeps it above zero.
				drag += i*dragSpacing;
				if(drag < 0.000001f) {
					drag = 0.000001f;
				}
				
				StartCoroutine(bot.botBeginSequence(startPower, racePower, mass, drag, steerFactor));
			}
		}
		
		//$remaining player setup
		vehicleController controller = playerCar.GetComponent<vehicleController>();
		controller.DisableCollisions();
		if (!Device.IsSlow) {
			yield return new WaitForSeconds(1);
		}
		
		//get the AI done it's job and stop!
		controller.SwitchControlToAI();
		yield return new WaitForSeconds(2);
		
		//$set-off!
		AudioController.Stop("start and idle");
		AudioController.Play("YOUJUSTSEEWHENHELEAVES");
		yield return new WaitForSeconds(1);
		
		gm.HUD.GetComponent<UIPanel>().widgetsAreStatic = true;
		gm.raceLoading.fadeOut();
		yield return new WaitForSeconds(2);
		
		//$set-on!
		AudioController.Stop("YOUJUSTSEEWHENHELEAVES");
		AudioController.Play("GREENGREENGREEN");
		gm.HUD.SetFlag(flagType.green);
		controller.SwitchControlToPlayer();	//continue!
		raceManager.StartGame();
		
		//enable collisions
		yield return new WaitForSeconds(UnityEngine.Random.Range(7f,9f));
		// The controller reads as null once its object is destroyed, so these late steps are
		// skipped if the car is gone.
		if (controller != null) {
			controller.EnableCollisions();
		}

		yield return new WaitForSeconds(2);
		if (controller != null) {
			controller.damage.Activate();	//register ground-collisions
		}
	}

	void OnDriverFinished(Racer_Detail driver) {
		int finalLap = driver.lapStandings.Count;
		finalLap--;
		
		if (finalLap < 0) {
			Debug.LogWarning("final-lap should not be less than 0");
		}
		// The last lap entry is the finishing position, 1 being first.
		int lastLapPosition = driver.lapStandings[finalLap];

		if(!driver.IsPlayer) {	//AI vehicles
			gm.championshipResults.AddIfActive(driver);
			driver.team.points += Prizes.GetPoints(driver.lapStandings);
		}
		else if (!driver.DQ) {	//player driver finished
			playerCar.GetComponent<vehicleController>().SwitchControlToAI();	//cease acceleration immediately (after collision with finish cone)
			gm.HUD.FadeOut();
			
			//judge championship result (promote driver)
			gm.championshipResults.currentRound = round;
			gm.championshipResults.currentSeason = gm.team.season;
			gm.team.points += Prizes.GetPoints(driver.lapStandings);
			gm.team.races++;
			
			//EVALUATE PRIZE
			bool promoted = true, championshipWin = false;
			// promoted stays true, repeating the round, when the finish is too low. Round 1 needs
			// 1st to 5th to move on, round 2 1st to 4th, round 3 the top three and round 4 the top
			// two. Round 5 needs a win, which also pays the prize and starts a new season.
			switch(round) {
				case 1:
					if(lastLapPosition < 6) {promoted = false;}
						break;
				case 2:
					if(lastLapPosition < 5) {promoted = false;}
						break;
				case 3:
					if(lastLapPosition < 4) {promoted = false;}
						break;
				case 4:
					if(lastLapPosition < 3) {promoted = false;}
						break;
				case 5:
					if(lastLapPosition == 1) {
						gameManager.credits += prize;
						gm.team.season ++;
						gm.team.points += pointsBonus;
						promoted = false;	//completes season
						championshipWin = true;
						Prizes.CheckForWinPrizes();
					}
						break;
			}
			
			//increment and assign
			int nextRound = round;
			if(!promoted) {nextRound ++;}
			if(nextRound > 5) {nextRound = 1;}
			round = nextRound;

			gm.championshipResults.Open(lastLapPosition, promoted, championshipWin);
			gm.prefs.SaveGame();
		}
	}
	
	public void LeaveRace() {// currently only works from results screen
		if(gm.championshipResults.gameObject.activeInHierarchy) {
			gm.championshipResults.Close();
		}
		StartCoroutine("leaveRace");
	}


	IEnumerator leaveRace() {
		if(raceManager.IsRaceFinished) {	//started
			//mirror raceManager.RegisteredRacers
			for(int i=0;i<8;i++) {	//i == grid ID
				racers[i] = raceManager.RegisteredRacers[i].team;
				racers[i].gridID = i;
			}
			
			//repopulate all drivers behind player (starting with appropriate starting position)
			int from = 0;
			if(round == 1) {from = 1;}
			else if(round == 2) {from = 5;}
			else if(round == 3) {from = 4;}
			else if(round == 4) {from = 3;}
			else if(round == 5) {from = 2;}
			
			for(int i=from;i<8;i++) {	//i == grid ID
				//pick new (random) bot
				int index = UnityEngine.Random.Range(0, gm.bots.Length);
				while(racers.Contains(gm.bots[index])) {
					index = UnityEngine.Random.Range(0, gm.bots.Length);
					yield return null;
				}
				racers[i] = gm.bots[index];
			}
			
			//place player in leaver's slot
			if(round == 1) {
				racers[0] = gm.team;	
			}
			else {
				// gridID was just set to the team's zero-based finishing index, so the team goes
				// back there and replaces any bot drawn into that slot.
				racers[gm.team.gridID] = gm.team;	
			}
		}
		
		//load menu
		gm.loading.fadeIn();
		if(gm.raceLoading.state == loadingstate.open) {
			gm.raceLoading.fadeOut();
		}
		while (gm.loading.state != loadingstate.open) {yield return null;}
		
		GameServices.Instance.Submit();
		gm.prefs.SaveGame();
		
		close();
		gm.championshipResults.Close();
		gm.HUD.Close();
		gm.openMenuScene();
	}
	
}
