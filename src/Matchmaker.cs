/*
 * Finds or creates a Photon room for online races and starts the race once the room is full or its
 * countdown runs out. Joining looks for rooms with the team's tier and track, falls back from tier
 * 2 to tier 1 and otherwise creates a room. The master client hands out one-based grid slots by
 * RPC, renumbers them when players leave and broadcasts the countdown, while each client runs
 * LocalTimer and VerifyGridSlot itself. BeginSequence closes the room, checks slots and driver
 * count twice and then sends BeginRace to all. Most callbacks act only while isMatchmaking is set,
 * which Close clears along with every coroutine.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using RacingGameKit;

public class Matchmaker : MonoBehaviour {	//id = 1 - 9
	public gameManager gm;
	public UImatchmaking UI;

	private bool isMatchmaking = false;
	private PhotonView photonView;
	public bool beginSequenceRunning = false;

	//Room
	private float timer;
	public float timeout;
	private int searchTier = 0;	//honeymoon tie-down
	/// <summary>
	/// -1 means no countdown has been received yet; received values are clamped to 0 or more.
	/// </summary>
	public float roomCountdown = -1;

	void Awake() {
		photonView = PhotonView.Get(this); 
	}

	public void Open() {
		gameObject.SetActive(true);
		
		gm.RefreshMultiplayerBots();	//repopulate the grid with the strongest (past) drivers
		gm.team.gridID = 0;	//to remove spinning wheels from stats while waiting for start
		
		searchTier = gm.team.GetTier();
		isMatchmaking = true;
		// A client at the master server with no room joins at once, and one still in a room only
		// leaves it. A disconnected client connects, and OnConnectedToMaster then starts the
		// search.
		if (PhotonNetwork.connected) {
			if(PhotonNetwork.connectionStateDetailed == PeerState.ConnectedToMaster) {
				if(PhotonNetwork.room == null) {
					JoinRandomRoom();
				}
				else {
					Debug.Log("matchmaker activating while you are still in a room! Leaving room...");
					PhotonNetwork.LeaveRoom();
				}
			}
		}
		else {
			gm.networking.connectToNetwork();
		}
	}
	
	public void Close() {
		isMatchmaking = false;
		gameObject.SetActive(false);
		beginSequenceRunning = false;
		roomCountdown = 0;
		timeout = 0;
		StopAllCoroutines();
	}
	
	
	void JoinRandomRoom() {
		ExitGames.Client.Photon.Hashtable properties = new ExitGames.Client.Photon.Hashtable();
		properties["tier"] = searchTier;
		properties["track"] = gm.team.track;
		
		PhotonNetwork.JoinRandomRoom(properties, (byte)gm.getMaxDrivers(), MatchmakingMode.FillRoom, null, string.Empty);
	}
	
	void CreateNewRoom() {
		ExitGames.Client.Photon.Hashtable roomProperties = new ExitGames.Client.Photon.Hashtable();
		// The tier comes from the team, not searchTier, so a tier-2 team that fell back still
		// creates a tier-2 room. Listing tier and track for the lobby lets random joins filter on
		// them. Tracks without multiplayer get a hidden, closed room.
		roomProperties["tier"] = gm.team.GetTier();
		roomProperties["track"] = gm.team.track;
		
		RoomOptions roomOptions = new RoomOptions();
		roomOptions.customRoomProperties = roomProperties;
		roomOptions.maxPlayers = gm.getMaxDrivers();
		roomOptions.isVisible = gm.tracks[gm.team.track-1].modesAvailable.multiplayer;
		roomOptions.isOpen = gm.tracks[gm.team.track-1].modesAvailable.multiplayer;
		roomOptions.customRoomPropertiesForLobby = new string[] {"tier", "track"};
		
		PhotonNetwork.CreateRoom(null, roomOptions, null);
	}

	//Network Events

	void OnConnectedToMaster() {
		PhotonNetwork.player.SetTeam(gm.team);
		if(isMatchmaking) {
			gm.PlayMusic();
			UI.SetAsMatchmaking();
			
			searchTier = gm.team.GetTier();
			JoinRandomRoom();
		}
	}
	
	void OnJoinedRoom() {
		if(isMatchmaking) {
			searchTier = gm.team.GetTier();	//setup
			PhotonNetwork.player.SetTeam(gm.team);
			
			roomCountdown = -1;
			ResetLocalTimer();
			
			UI.UpdateList();
			StartCoroutine("VerifyGridSlot");
		}
	}
	
	/// <summary>
	/// Tier 2 gets one retry at tier 1. Any other failure, that retry included, creates a room.
	/// </summary>
	void OnPhotonRandomJoinFailed() {
		if(isMatchmaking) {
			if(searchTier == 2) {
				searchTier = 1;
				JoinRandomRoom();
			}
			else {
				CreateNewRoom();
			}
		}
	}
	
	void OnCreatedRoom() {	//assigned before VerifyGridSlot is called
		if(isMatchmaking) {
			AssignGridSlot(1);
		}
	}
	
	void OnLeftRoom() {
		gm.team.gridID = 0;	//to remove spinning wheels from stats while waiting for start
		
		roomCountdown = -1;
		StopCoroutine("VerifyGridSlot");
		
		if(isMatchmaking) {
			UI.SetAsMatchmaking();
			if(beginSequenceRunning) {CancelBeginSequence();}
		}
	}
	
	/// <summary>
	/// playerList already counts the newcomer, so the third player in the room gets slot 3.
	/// </summary>
	void OnPhotonPlayerConnected(PhotonPlayer player) {
		Debug.Log("player connected: " + player);
		if(isMatchmaking) {
			if(PhotonNetwork.isMasterClient) {
				photonView.RPC("AssignGridSlot", player, PhotonNetwork.playerList.Length);
			}
			else {	//if still alone and someone is joining
				timeout += 5;
			}
			UI.UpdateList();
		}
	}
	
	void OnPhotonPlayerDisconnected(PhotonPlayer player)
	{
		if(isMatchmaking) {
			if(PhotonNetwork.isMasterClient) {
				RemoveGridSlot(player.getTeam().gridID);
				if(beginSequenceRunning) {CancelBeginSequence();}
			}
			UI.UpdateList();
		}
	}
	
	/// <summary>
	/// The new master takes slot 1, shifts the others down and reopens a room that BeginSequence
	/// may have closed. Every client restarts its timer.
	/// </summary>
	void OnMasterClientSwitched(PhotonPlayer newMasterClient)
	{
		if(isMatchmaking) {
			if(newMasterClient.isLocal) {
				AssignGridSlot(1);
				RemoveGridSlot(newMasterClient.getGridID());	//second player is redundant
				PhotonNetwork.room.open = true;
				PhotonNetwork.room.visible = true;
			}
			ResetLocalTimer();
		}
	}
	
	void OnApplicationPause(bool state) {
		if(state == false) {
			if(isMatchmaking) {
				UI.SetAsMatchmaking();
			}
		}
	}
	
	void OnDisconnectedFromPhoton() {
		if(beginSequenceRunning) {CancelBeginSequence();}
	}

	/// <summary>
	/// Reconnects are requested every frame while disconnected. A full room starts BeginSequence on
	/// the master without waiting for the countdown.
	/// </summary>
	void Update() {
		if(PhotonNetwork.connected) {
			UI.UpdateList();
		}
		else {	//retry connection
			gm.networking.connectToNetwork();
		}
		
		if(PhotonNetwork.isMasterClient && PhotonNetwork.playerList.Length == gm.getMaxDrivers() && beginSequenceRunning == false) {
			StartCoroutine("BeginSequence");
		}
	}
	
	/// <summary>
	/// Runs about getMatchmakerTimer seconds, ±2 s, in one-second steps, and joins can add 5 s to
	/// timeout meanwhile. The first phase ends 6 s early, so a timeout of 31.5 stops it at 25.5.
	/// The master then starts the race if there are enough drivers, or leaves to find another room.
	/// A non-master leaves if the master still shows over 10 s, and otherwise restarts its timer.
	/// timer++ then counts the last 5 s.
	/// </summary>
	IEnumerator LocalTimer() {
		float startTime = Time.time;
		timer = 0;
		timeout = gm.getMatchmakerTimer() + UnityEngine.Random.Range(-2.0f, 2.0f);
		
		while(timer < timeout - 6) {	//when timer expires, decide what the room should do: 
			CheckForMusicStop();
			timer = Time.time - startTime;
			
			if(PhotonNetwork.room != null && PhotonNetwork.isMasterClient == true) {	//master-client updates the room with countdown every second
				if(beginSequenceRunning) {
					break;
				}

				// All includes the master, so its own roomCountdown, which RefreshRoomTier and the
				// music check read, follows this value too.
				photonView.RPC("SyncRoomCountdown", PhotonTargets.All, timeout - timer);
				RefreshRoomTier();
			}
			
			yield return new WaitForSeconds(1);
		}
		
		if(PhotonNetwork.room != null) {
			if(PhotonNetwork.isMasterClient) {
				if(PhotonNetwork.playerList.Length >= gm.getMinDrivers()) {
					if(!beginSequenceRunning) {StartCoroutine("BeginSequence");}
				}
				else {
					PhotonNetwork.LeaveRoom();	//setup another room
				}
			}
			else if (roomCountdown > 10) {
				PhotonNetwork.LeaveRoom();
			}
			else {ResetLocalTimer();}
		}
		
		timer = timeout-5;
		
		while(timer < timeout) {
			CheckForMusicStop();
			if(PhotonNetwork.room != null && PhotonNetwork.isMasterClient == true) {	//master-client updates the room with countdown every second
				photonView.RPC("SyncRoomCountdown", PhotonTargets.All, timeout - timer);
			}
			timer++;
			yield return new WaitForSeconds(1);
		}
	}
	
	/// <summary>
	/// With under 30 s left, a tier-2 room drops to tier 1 so tier-1 searches can join it.
	/// </summary>
	void RefreshRoomTier() {
		int openRoomTier = 1;	//dont nededlessly expand gates
		int lockedRoomTier = 2;
		
		int roomTier = PhotonNetwork.room.getTier();
		
		if(roomCountdown < 30 && roomTier == lockedRoomTier) {Debug.Log("Still not enough players. Opening room to everyone...");
			RoomExtensions.SetTier(PhotonNetwork.room, openRoomTier);
		}
	}

	void ResetLocalTimer() {
		StopCoroutine("LocalTimer");
		StartCoroutine("LocalTimer");
	}
	
	/// <summary>
	/// Only a received countdown from 0 up to 5 s stops the music; -1 skips it.
	/// </summary>
	void CheckForMusicStop() {
		if(roomCountdown >= 0) {
			if(roomCountdown < 5) {gm.StopMusic(6);}
		}
	}

	/// <summary>
	/// Waits 1 s plus the ping in seconds (120 ms gives 1.12 s) for a slot RPC, then leaves an open
	/// room with others present if it is still on slot 0. After that it checks every 2 s while the
	/// room is open and leaves if it shares its slot. Each client checks itself, so both holders of
	/// a shared slot leave.
	/// </summary>
	IEnumerator VerifyGridSlot() {	//make sure no grid slot crash occurred
		float delay = (1+PhotonNetwork.GetPing()*0.001f);
		yield return new WaitForSeconds(delay);	//wait until properly assigned (at least a couple pings)
		bool aborting = false;
		if(PhotonNetwork.room != null && PhotonNetwork.room.open && PhotonNetwork.otherPlayers.Length > 0 && PhotonNetwork.player.getGridID() == 0) {
			Debug.LogWarning("No grid-slot assignment received! Leaving room...");
			if(PhotonNetwork.room != null) {
				PhotonNetwork.LeaveRoom();
			}
			aborting = true;
		}
		while(enabled) {
			if(!aborting && PhotonNetwork.room != null && PhotonNetwork.room.open) {
				//force disconnect of any duplicate gridID occurences
				foreach(PhotonPlayer player in PhotonNetwork.otherPlayers) {
					if(player.getGridID()  == PhotonNetwork.player.getGridID()) {
						PhotonNetwork.LeaveRoom();
						break;
					}
				}
				yield return new WaitForSeconds(2);
			}
			else {break;}
		}
	}

	//Grid Slots

	[RPC]
	public void AssignGridSlot(int newGridID) {
		if(newGridID == 0) {
			Debug.LogWarning("requested to assign gridID 0");
			if(PhotonNetwork.room != null) {
				PhotonNetwork.LeaveRoom();
			}
			return;
		}
		
		gm.team.gridID = newGridID;
		
		// The slot goes out as the player's gridID custom property, which reaches the other
		// clients in the room.
		ExitGames.Client.Photon.Hashtable properties = new ExitGames.Client.Photon.Hashtable();
		properties["gridID"] = gm.team.gridID;
		
		PhotonNetwork.player.SetCustomProperties(properties);	//None sent when not room-master to avoid duplicates
		UI.UpdateList();
	}

	[RPC]
	private void BeginRace() {
		AudioController.Play("start and idle");
		gm.SwitchManager(RaceType.multiplayer);
		gm.LoadMultiplayerTrack(gm.team.track);
		Close();
	}
	
	void CancelBeginSequence() {
		beginSequenceRunning = false;
		if(PhotonNetwork.room != null) {
			PhotonNetwork.room.open = true;
			PhotonNetwork.room.visible = true;
		}
		
		StopCoroutine("BeginSequence");
		ResetLocalTimer();
		Debug.Log("Begin-sequence Cancelled.");
	}

	/// <summary>
	/// Makes two checks 3 s apart. Unassigned or duplicate slots abort the whole room, while too
	/// few drivers only cancel and reopen it. AllBuffered also delivers BeginRace to clients that
	/// join afterwards.
	/// </summary>
	IEnumerator BeginSequence() {	//ends by throwing RPC. close room to further connections
		beginSequenceRunning = true;
		if(PhotonNetwork.room != null) {
			PhotonNetwork.room.open = false;	//stop anyone from joining while beginning
			PhotonNetwork.room.visible = false;	//# new late visiters will get seemlessly connnected to local room as something is wrong with callbacks (spectating other room)
		}
		
		yield return new WaitForSeconds(3);
		if(KickUnallocatedGridSlots() || isDuplicatGridSlots()) {
			Debug.LogWarning("Cancelled race-start during first-check because of unassigned or duplicate GridIDs.");
			AbortRoom();
			yield break;
		}
		if(PhotonNetwork.playerList.Length < gm.getMinDrivers()) {
			Debug.LogWarning("Cancelled race-start during first-check because there was less than the minimum number of drivers.");
			CancelBeginSequence();
			yield break;
		}
		
		yield return new WaitForSeconds(3);
		if(KickUnallocatedGridSlots() || isDuplicatGridSlots()) {	//extra insurance
			Debug.LogWarning("Left Room during final-check because of unassigned or duplicate GridIDs.");
			AbortRoom();
			yield break;
		}
		if(PhotonNetwork.playerList.Length < gm.getMinDrivers()) {
			Debug.LogWarning("Cancelled race-start during final-check because there was less than the minimum number of drivers.");
			CancelBeginSequence();
		}
		else if(PhotonNetwork.room != null) {	//Throw RPC
			photonView.RPC("BeginRace", PhotonTargets.AllBuffered);
		}
	}

	/// <summary>
	/// Counts slots from 1 to the max driver count; slot 0 is left to KickUnallocatedGridSlots.
	/// </summary>
	bool isDuplicatGridSlots() {
		bool incidentDetected = false;
		for(int gridSlot = 1;gridSlot < gm.getMaxDrivers() + 1; gridSlot++) {
			int teamCountForGridSlot = 0;
			foreach(PhotonPlayer player in PhotonNetwork.playerList) {
				if(player.getGridID() == gridSlot) {
					teamCountForGridSlot++;
				}
				if(teamCountForGridSlot > 1) {
					incidentDetected = true;
					Debug.LogWarning(player.name + " has a duplicate grid slot!");
					break;
				}
			}
		}
		return incidentDetected;
	}
	
	/// <summary>
	/// Only reports a player on slot 0; nobody is removed here.
	/// </summary>
	bool KickUnallocatedGridSlots() {
		bool incidentDetected = false;
		foreach(PhotonPlayer player in PhotonNetwork.playerList) {
			if(player.getGridID() == 0) {
				incidentDetected = true;
				Debug.LogWarning(player.name + " had an unallocated grid slot!");
				break;
			}
		}
		return incidentDetected;
	}

	/// <summary>
	/// Other players at or above the freed slot move down one: with slots 1 to 4 and slot 2 freed,
	/// 3 becomes 2 and 4 becomes 3.
	/// </summary>
	void RemoveGridSlot(int removedGridID) {
		if(removedGridID == 0) {
			Debug.LogWarning("ignoring request to remove gridID 0");
			return;
		}
		foreach(PhotonPlayer player in PhotonNetwork.otherPlayers) {
			int gridID = player.getGridID();
			if(gridID >= removedGridID) {
				photonView.RPC("AssignGridSlot", player, gridID - 1);
			}
		}
		UI.UpdateList();
	}

	void AbortRoom() {
		StartCoroutine("abortRoom");
	}
	/// <summary>
	/// Drops every player's connection, then after half a second leaves the room if still in it.
	/// </summary>
	IEnumerator abortRoom() {
		Debug.Log("aborting room...");
		if(PhotonNetwork.room != null) {
			PhotonNetwork.room.open = false;
			PhotonNetwork.room.visible = false;
			
			foreach(PhotonPlayer player in PhotonNetwork.playerList) {
				PhotonNetwork.CloseConnection(player);
			}
		}
		
		yield return new WaitForSeconds(0.5f);
		
		if(PhotonNetwork.room != null) {
			PhotonNetwork.LeaveRoom();
		}
	}

	[RPC]
	void SyncRoomCountdown(float updatedTimeRemaining) {	//occurs only every second
		roomCountdown = updatedTimeRemaining;
		if(roomCountdown < 0) {roomCountdown = 0;}
	}
}
