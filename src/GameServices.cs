/*
 * Connects the game to Google Play Games Services through the Prime31 plugin. The instance is
 * found lazily and kept across scene loads. A sign-in success fills the team's player ID and name
 * and raises OnPlayerDataLoaded. Submit pushes achievements and leaderboard scores from
 * gameManager state. It returns at once unless game services are enabled in settings, the player
 * is signed in and the build is not running in the editor, so ShowLeaderboard and the championship
 * exit both go through that gate.
 */
using System;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

public class GameServices : MonoBehaviour {
	#region Members
	
	#region Constants
	#endregion

	#region Properties
	
	public delegate void EventHandler(PlayerData player);

	public static event EventHandler OnPlayerDataLoaded;

	private static GameServices instance;
	/// <summary>
	/// Returns null if no GameServices exists in the loaded scenes. The first one found is kept
	/// across scene loads and reused.
	/// </summary>
	public static GameServices Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType<GameServices>();
				if (instance != null) {
					DontDestroyOnLoad(instance.gameObject);
				}
			}
			return instance;
		}
	}
	
	[Serializable]
	public class Achievement {
		public string name;
		public string gameCenterId;
		public string playGameServicesId;
	}
	public List<Achievement> achievements;
	
	#endregion
	
	#region Properties Events
	#endregion
	#region Components and Cached Transforms
	#endregion

	#region Fields
	#endregion

	#region Fields Events
	#endregion
	#region Unity Methods
	#endregion

	#region Methods
	public void Submit() {
		if (!gameManager.Instance.settingsMenu.gameServices || !(PlayGameServices.isSignedIn()) || (Application.isEditor)) {
			return;
		}
		CheckForAchievements();
		SubmitLeaderboards();
	}
	#endregion
	public class PlayerData {
		public string playerId;
		public Texture2D profilePhoto;
	}
	#region Methods Events

	void Awake() {
		Prime31.GPGManager.authenticationSucceededEvent  += authenticationSucceededEvent;
	}

	void OnDestroy() {
		Prime31.GPGManager.authenticationSucceededEvent  -= authenticationSucceededEvent;
	}


	/// <summary>
	/// Copies the signed-in player's ID onto the team, and also onto the Photon player when already
	/// connected. The fallback name is used when the account name is null or empty. Listeners get a
	/// PlayerData with only playerId set, so profilePhoto stays null.
	/// </summary>
	void authenticationSucceededEvent( string param ) {
		Debug.Log("Google Play Services authenticationSucceededEvent: " + param);
		Prime31.GPGPlayerInfo playerInfo = PlayGameServices.getLocalPlayerInfo();
		
		gameManager.Instance.team.googlePlayId = playerInfo.playerId;
		
		string name = playerInfo.name;
		if(string.IsNullOrEmpty(name)) {name = gameManager.Instance.fallbackPlayerName;}
		gameManager.Instance.team.name = name;
		
		if(PhotonNetwork.connected) {
			PhotonNetwork.player.SetGooglePlayID(gameManager.Instance.team.googlePlayId);
		}
		if (OnPlayerDataLoaded != null) OnPlayerDataLoaded(new PlayerData { playerId = playerInfo.playerId });
	}
	
	#endregion

	#region Event Handling
	#endregion
	#endregion
	
	public void Login() {
		PlayGameServices.authenticate();
	}

	public void ShowLeaderboard() {
		if (gameManager.Instance.settingsMenu.gameServices) {
			Submit();
			Prime31.PlayGameServices.showLeaderboard("YOUR_LEADERBOARD_ID_01");
		}
	}

	/// <summary>
	/// Id indexes the inspector achievements list, so the list needs entries 0 to 10 for the calls
	/// in CheckForAchievements.
	/// </summary>
	private void SubmitAchievement(int Id) {
		string achievementId = achievements[Id].playGameServicesId;
		Debug.Log("reporting achievement " + achievementId);
		Prime31.PlayGameServices.unlockAchievement(achievementId, true);
	}
	
	/// <summary>
	/// Sends 21 scores on every call. Best hot-lap times go in as truncated hundredths, so 83.456
	/// becomes 8345. gm.tracks needs at least five entries.
	/// </summary>
	private void SubmitLeaderboards() {
		PlayGameServices.submitScore("YOUR_LEADERBOARD_ID_01",gameManager.Instance.team.points2015);
		PlayGameServices.submitScore("YOUR_LEADERBOARD_ID_02",gameManager.Instance.team.season);
		PlayGameServices.submitScore("YOUR_LEADERBOARD_ID_03",gameManager.Instance.team.mpWinsTrack1);
		PlayGameServices.submitScore("YOUR_LEADERBOARD_ID_04",gameManager.Instance.tracks[0].ladderLevel);
		PlayGameServices.submitScore("YOUR_LEADERBOARD_ID_05",gameManager.Instance.tracks[0].enduranceLevel);
		PlayGameServices.submitScore("YOUR_LEADERBOARD_ID_06",(int)(gameManager.Instance.tracks[0].hotLapBestTime * 100));
		PlayGameServices.submitScore("YOUR_LEADERBOARD_ID_07",gameManager.Instance.tracks[1].ladderLevel);
		PlayGameServices.submitScore("YOUR_LEADERBOARD_ID_08",gameManager.Instance.tracks[1].enduranceLevel);
		PlayGameServices.submitScore("YOUR_LEADERBOARD_ID_09",(int)(gameManager.Instance.tracks[1].hotLapBestTime * 100));
		PlayGameServices.submitScore("YOUR_LEADERBOARD_ID_10",gameManager.Instance.tracks[2].ladderLevel);
		PlayGameServices.submitScore("YOUR_LEADERBOARD_ID_11",gameManager.Instance.tracks[2].enduranceLevel);
		PlayGameServices.submitScore("YOUR_LEADERBOARD_ID_12",(int)(gameManager.Instance.tracks[2].hotLapBestTime * 100));
		PlayGameServices.submitScore("YOUR_LEADERBOARD_ID_13",gameManager.Instance.tracks[3].ladderLevel);
		PlayGameServices.submitScore("YOUR_LEADERBOARD_ID_14",gameManager.Instance.tracks[3].enduranceLevel);
		PlayGameServices.submitScore("YOUR_LEADERBOARD_ID_15",(int)(gameManager.Instance.tracks[3].hotLapBestTime * 100));
		PlayGameServices.submitScore("YOUR_LEADERBOARD_ID_16",gameManager.Instance.team.mpWinsTrack5);
		PlayGameServices.submitScore("YOUR_LEADERBOARD_ID_17",gameManager.Instance.tracks[4].ladderLevel);
		PlayGameServices.submitScore("YOUR_LEADERBOARD_ID_18",gameManager.Instance.tracks[4].enduranceLevel);
		PlayGameServices.submitScore("YOUR_LEADERBOARD_ID_19",(int)(gameManager.Instance.tracks[4].hotLapBestTime * 100));
		PlayGameServices.submitScore("YOUR_LEADERBOARD_ID_20",gameManager.credits);
		PlayGameServices.submitScore("YOUR_LEADERBOARD_ID_21",gameManager.Instance.team.allTimeCareerPoints);
	}

	/// <summary>
	/// Re-reports every achievement whose condition holds each time Submit runs, not only ones that
	/// were just met.
	/// </summary>
	private void CheckForAchievements() {
		
		int multiplayerWins = gameManager.Instance.team.multiplayerWins;
		trackClass[] tracks = gameManager.Instance.tracks;
		
		//Multiplayer
		if(multiplayerWins > 0) {
			SubmitAchievement(0);
		}
		
		if(multiplayerWins > 9) {
			SubmitAchievement(1);
		}
		
		if(multiplayerWins > 49) {
			SubmitAchievement(2);
		}
		
		if(multiplayerWins > 99) {
			SubmitAchievement(3);
		}
		
		//Single player
		int tracksWithEnduranceWin = 0;
		foreach(trackClass t in tracks) {
			// An endurance level above 1 on any track counts here.
			if(t.enduranceLevel > 1) {
				tracksWithEnduranceWin++;
			}
		}
		if(tracksWithEnduranceWin > 0) {SubmitAchievement(4);}
		
		//Career
		if(gameManager.Instance.team.season > 1) {SubmitAchievement(5);}
		if(gameManager.Instance.team.season > 4) {SubmitAchievement(6);}
		
		//Tracks
		if(tracks[1].purchased) {SubmitAchievement(7);}
		if(tracks[2].purchased) {SubmitAchievement(8);}
		if(tracks[3].purchased) {SubmitAchievement(9);}
		if(tracks[4].purchased) {SubmitAchievement(10);}
	}
}
