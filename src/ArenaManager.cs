/*
 * Runs an arena match: loads the scene, spawns the player and bot cars, ranks them once a second,
 * and ends the match when the player is wrecked or is the last car standing. The arena menu fills
 * botTeams before the scene loads. The player takes spawn slot 1, and each bot takes the slot
 * given by its gridID. At the end it awards points by standing, raises the arena level of either
 * the player or a random bot team, and saves. close clears the per-match lists so the next match
 * starts empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ArenaManager : MonoBehaviour {

    public delegate void EventHandler ();
    public delegate void SpawnEventHandler (Transform car);
    public static event SpawnEventHandler OnArenaPlayerCarSpawn;
    public static event EventHandler OnArenaSetupComplete;
	public static event EventHandler OnPlayerWon;
	
	public gameManager gm;
	
	public float healthMultiplier = 1;
	
	public int botCount = 7;
	
	public GameObject playerPrefab, botPrefab;

	[HideInInspector] public List<teamClass> botTeams = new List<teamClass>();
	
	[HideInInspector] public ArenaCarController playerCar;
	
	[HideInInspector] public List<ArenaCarController> cars = new List<ArenaCarController>();
	
	[HideInInspector] public GameObject SpawnPoints;
	
	[HideInInspector] public float startTime;
	
	[HideInInspector] public bool isFinished;
	
	private List<ArenaBotAI> botAIs = new List<ArenaBotAI>();
	
	private Skidmarks skidmarks;
	
	/// <summary>
	/// Counts cars with damage below 1 and subtracts one, so 0 means a single car is left.
	/// </summary>
	private int carsRemaining() {
		int carsRemaining = 0;
		foreach (ArenaCarController car in cars) {
			if (car.damage < 1) {
				carsRemaining ++;
			}
		}
		return carsRemaining - 1;
	}
	
	public void open () {
		// Slow devices run 4 bots instead of the default.
		if (Device.IsSlow) {
			SetupForSlowDevice();
		}
		
		gameObject.SetActive(true);
		
		// The standings loop keeps running until EndRace or close stops it.
		StartCoroutine("Refresh");

	}
	
	public void close () {
		gameObject.SetActive(false);	
		StopCoroutine("Refresh");
		botAIs.Clear();
		cars.Clear();
		botTeams.Clear();
		isFinished = false;
	}
	
	void OnEnable () {
		ArenaCarController.OnBotWrecked += OnBotWrecked;
		ArenaCarController.OnPlayerLost += OnPlayerLost;
		OnPlayerWon += onPlayerWon;
	}
	
	void OnDisable () {
		ArenaCarController.OnBotWrecked -= OnBotWrecked;
		ArenaCarController.OnPlayerLost -= OnPlayerLost;
		OnPlayerWon -= onPlayerWon;
	}
	
	public void OnBotWrecked (teamClass team) {
		StartCoroutine ("onBotWrecked");
	}
	
	IEnumerator onBotWrecked () {
		
		// Once one car remains and it is the player's, the win fires after a random 1 to 2 s delay.
		if (carsRemaining() == 0 && playerCar.damage < 1) {
			
			yield return new WaitForSeconds(UnityEngine.Random.Range(1f,2f));
			OnPlayerWon();
			
		} else {
			
			yield return null;
			
		}

	}
	
	void OnPlayerLost (GameObject wreck) {
		StartCoroutine(EndRace(false));
	}
	
	void onPlayerWon () {
		StartCoroutine(EndRace(true));
	}
	
	void SetupForSlowDevice () {
		botCount = 4;
	}
	
	/// <summary>
	/// Recomputes standings, then waits one second, forever.
	/// </summary>
	IEnumerator Refresh () { while (true) {
		yield return StartCoroutine(CalculateStandings ());
		yield return new WaitForSeconds(1);
	}}
	
	public void LoadScene () {
		gm.raceMode = RaceType.arena;
		PhotonNetwork.LoadLevel("Arena");
	}

	void OnLevelWasLoaded (int sceneID) {
		// Only scene index 7 starts a match.
		if (sceneID == 7) {
			StartCoroutine(StartGame());
		}
	}
	
	IEnumerator StartGame () {
		
		// UI --------------
		gm.menuCar.Close();
		gm.HUD.Open();
		gm.HUD.damageMeter.Open();
		gm.header.OpenAs( UIheader.Mode.arena );
		yield return StartCoroutine(gm.widgets.OpenArena ());
		
		// AI --------------
		skidmarks = GameObject.Find("Skidmarks").GetComponent<Skidmarks>();
		SpawnPoints = GameObject.Find("spawn points");
		playerCar = SpawnPlayer( gm.team );
		botAIs.Clear();
		// Bots read botTeams from index 1 to botCount, with a 0.05 s gap between spawns. Their
		// gridIDs, set by the menu as index plus 1, put them on spawn points 2 onwards while the
		// player holds point 1.
		for (int i = 1; i < botCount + 1; i++) {
			yield return new WaitForSeconds(0.05f);
			botAIs.Add(SpawnBot(botTeams[i]).GetComponent<ArenaBotAI>());
		} 
		
		// EVENT --------------
		startTime = Time.time;
		if (OnArenaSetupComplete != null) OnArenaSetupComplete();
		
		// BLACKOUT
		gm.blackout.fadeOut();
		gm.HUD.GetComponent<UIPanel>().widgetsAreStatic = true;
	}
	
	/// <summary>
	/// Picks the spawn point at gridID minus 1 from the numerically sorted spawn children. It then
	/// loads team data and scales bot health by the player's arena level before registering the car
	/// for standings.
	/// </summary>
	GameObject SpawnBot (teamClass team) {
		// get transforms in children
		Transform[] sp = GetChildTransforms(SpawnPoints.transform);
		// set spawn point by grid ID
		Transform spawnPoint = sp[team.gridID-1];
		// instantiate
		GameObject car = (GameObject)Instantiate(botPrefab, spawnPoint.position, spawnPoint.rotation);
		// name
		car.name = "**car " + team.gridID + " (arena-bot)";
		// setup
		vehicleController carController = car.GetComponent<vehicleController>();
		ArenaCarController botController = car.GetComponent<ArenaCarController>();
		carController.SetupSkidmarks(skidmarks);
		carController.loadTeamData(team);
		botController.InitBot(team, healthMultiplier, gm.team.arenaLevel);
		// register bot
		cars.Add(botController);
		// register bot with standings display
		gm.widgets.arenaStandings.registerCar(botController, team);
		// set bot spawn
		car.GetComponent<ArenaBotAI>().sp = spawnPoint;
		
		return car;
	}
	
	/// <summary>
	/// Always uses grid slot 1. Team data loads before InitPlayer, and upgrade settings are applied
	/// after the car is registered.
	/// </summary>
	ArenaCarController SpawnPlayer (teamClass team) {
		team.gridID = 1;
		// get transforms in children
		Transform[] sp = GetChildTransforms(SpawnPoints.transform);
		// set spawn point by grid ID
		Transform spawnPoint = sp[team.gridID-1];
		// instantiate
		GameObject car = (GameObject)Instantiate(playerPrefab, spawnPoint.position, spawnPoint.rotation);
		// set ground check respawn point
		car.GetComponent<ArenaPlayerRecoverer>().sp = spawnPoint;
		// setup
		vehicleController carController = car.GetComponent<vehicleController>();
		ArenaCarController playerController = car.GetComponent<ArenaCarController>();
		// register player
		cars.Add(playerController);
		carController.SetupSkidmarks(skidmarks);
		carController.loadTeamData(team);
		playerController.InitPlayer(team);
		gm.widgets.arenaStandings.registerCar(playerController, team);
		carController.loadSettings(gm.upgradeModules, gm.advancedModules, gm.settingsMenu.getSteeringSetting()); 
		// tell listeners about arena player spawn
		OnArenaPlayerCarSpawn(car.transform);
		
		return playerController;
	}
	
	IEnumerator EndRace (bool isWinner) {
		// Standings are stopped and recomputed once, so the result uses final damage.
		StopCoroutine("Refresh");
		yield return StartCoroutine (CalculateStandings ());
		isFinished = true;
		gm.arenaResults.Init(gm.team.arenaLevel, isWinner);
		
		// get standing result ------------------------------
		int standing = playerCar.standing;
		
		// award points and level increase for challenge ------------------------------
		gm.team.points += gm.ArenaTrack.points[standing-1];
		
		// Points were taken from the track table at standing minus 1, so the table needs an entry
		// per car. A win raises the player's level; a loss raises the level of one random bot
		// team.
		if (isWinner) {
			gm.team.arenaLevel ++;
		} else {
			int index = UnityEngine.Random.Range(0, botTeams.Count);
			botTeams[index].arenaLevel ++;
			Debug.Log ("awarding arena win to " + botTeams[index].name);
		}
		
		// save player --------------------------------------------------------
		gm.prefs.SaveGame();
		
		gm.arenaResults.Open();
		gm.HUD.FadeOut();
	}
	
	public void Exit () {
		StartCoroutine("ExitSequence");
	}
	
	IEnumerator ExitSequence () {
		// exit -----------------
		Debug.Log ("Leaving arena...");
		// Waits until the loading screen reports open before saving and tearing down, so the
		// switch happens behind it.
		gm.loading.fadeIn();
		// wait until blackout is over
		while (gm.loading.state != loadingstate.open) {
			yield return null;
		}
		// save player
		gm.prefs.SaveGame();
		// close open UIs
		if (gm.arenaResults.gameObject.activeInHierarchy) {
			gm.arenaResults.Close();
		}
		// close behaviour
		close();
		gm.HUD.Close();
		// start menu scene
		gm.openMenuScene();
	}
	
	IEnumerator CalculateStandings () {
		
		// Sorts by least damage, with ties going to the larger elapsed time, assigns standings 1
		// to n, then sorts by standing.
		var carComparer = new Comparer();
		
		cars.Sort(0, cars.Count, carComparer);
		
		for (int i = 0; i < cars.Count; i++) {
			cars[i].standing = i + 1;
		}
		
		cars.Sort(delegate(ArenaCarController car1, ArenaCarController car2) 
		{ return car1.standing.CompareTo(car2.standing); });
		
		yield return null; 	
	}
	
	/// <summary>
	/// Returns descendant transforms, without the root, ordered by their names read as integers. A
	/// name that is not a whole number makes Convert.ToInt32 throw. A null root gives an empty
	/// array.
	/// </summary>
	public Transform[] GetChildTransforms (Transform RootTransform) {
	    if (RootTransform == null) return new Transform[0];
	
	    var components = new List<Component>(RootTransform.GetComponentsInChildren(typeof(Transform)));
	    var transformList = components.ConvertAll<Transform>(delegate(Component c) {
	        return (Transform)c;
	    });
	    
	    transformList.Remove(RootTransform.transform);
	    transformList.Sort(delegate(Transform a, Transform b) {
	        return System.Convert.ToInt32(a.name).CompareTo(System.Convert.ToInt32(b.name));
	    });
	
	    return transformList.ToArray();
	}
	
	internal class Comparer : IComparer<ArenaCarController> {
		public int Compare(ArenaCarController car1, ArenaCarController car2) {
			int comparison = car1.damage.CompareTo(car2.damage);
			
			if (comparison == 0) {
				// Negated so that, between equally damaged cars, the larger ET comes first.
				comparison = -car1.team.ET.CompareTo(car2.team.ET);
			}
		
			return comparison;
		}
	}
}
