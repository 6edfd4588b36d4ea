// Stand-in for Photon PUN's PhotonNetwork (Photon's cloud, a game server, is not available here):
// a server on this machine with the local player alone. Connecting, creating and leaving rooms
// take effect on the next frame (Engine.Post), and PUN's callbacks are then sent as messages to
// every live MonoBehaviour, as PUN does. No other room ever exists, so a random join fails.
// PHOTON_NO_NETWORK=1 (read at each connect) or PhotonNetwork.noNetwork makes connecting fail.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum PeerState { Disconnected, Connecting, ConnectedToMaster, JoinedLobby, Joining, Joined, Leaving, Disconnecting }
public enum DisconnectCause { ExceptionOnConnect }
public enum MatchmakingMode { FillRoom }
public enum PhotonTargets { All, AllBuffered, OthersBuffered }

public static class PhotonNetwork
{
	public static bool noNetwork;
	public static bool autoCleanUpPlayerObjects = true;
	public static bool autoJoinLobby = true;
	public static readonly PhotonPlayer player = new PhotonPlayer(true, "");
	public static Room room { get; private set; }
	public static PeerState connectionStateDetailed { get; private set; }
	static int lastViewID;

	// The connection and the player belong to the running application: a restart starts anew.
	static PhotonNetwork()
	{
		Application.quitting += () => { room = null; connectionStateDetailed = PeerState.Disconnected; player.customProperties.Clear(); };
	}

	public static bool connected
	{
		get { PeerState s = connectionStateDetailed; return s != PeerState.Disconnected && s != PeerState.Connecting && s != PeerState.Disconnecting; }
	}
	static bool onMaster
	{
		get { return connectionStateDetailed == PeerState.ConnectedToMaster || connectionStateDetailed == PeerState.JoinedLobby; }
	}
	public static string playerName { get { return player.name; } set { player.name = value; } }
	public static PhotonPlayer[] playerList { get { return room == null ? new PhotonPlayer[0] : new PhotonPlayer[] { player }; } }
	public static PhotonPlayer[] otherPlayers { get { return new PhotonPlayer[0]; } }
	public static bool isMasterClient { get { return room != null; } }
	public static bool isNonMasterClientInRoom { get { return room != null && !isMasterClient; } }

	// The server runs on this machine: no network round trip.
	public static int GetPing() { return 0; }

	// The local player is actor 1 of its room, so its view ids are 1001, 1002, ...
	public static int AllocateViewID() { return 1000 + ++lastViewID; }

	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (connectionStateDetailed != PeerState.Disconnected) return false;
		bool fail = noNetwork || Environment.GetEnvironmentVariable("PHOTON_NO_NETWORK") == "1";
		connectionStateDetailed = PeerState.Connecting;
		Engine.Post(() => {
			if (connectionStateDetailed != PeerState.Connecting) return;
			if (fail)
			{
				connectionStateDetailed = PeerState.Disconnected;
				Send("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
				return;
			}
			connectionStateDetailed = PeerState.ConnectedToMaster;
			Send("OnConnectedToPhoton");
			if (connectionStateDetailed == PeerState.ConnectedToMaster) ArriveOnMaster();
		});
		return true;
	}

	static void ArriveOnMaster()
	{
		if (autoJoinLobby)
		{
			connectionStateDetailed = PeerState.JoinedLobby;
			Send("OnJoinedLobby");
		}
		else Send("OnConnectedToMaster");
	}

	public static bool JoinRandomRoom(ExitGames.Client.Photon.Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers, MatchmakingMode matchingType, TypedLobby typedLobby, string sqlLobbyFilter)
	{
		if (!onMaster) return false;
		Engine.Post(() => Send("OnPhotonRandomJoinFailed"));
		return true;
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (!onMaster) return false;
		connectionStateDetailed = PeerState.Joining;
		Engine.Post(() => {
			if (connectionStateDetailed != PeerState.Joining) return;
			room = new Room(roomOptions);
			connectionStateDetailed = PeerState.Joined;
			Send("OnCreatedRoom");
			Send("OnJoinedRoom");
		});
		return true;
	}

	public static bool LeaveRoom()
	{
		if (room == null || connectionStateDetailed != PeerState.Joined) return false;
		connectionStateDetailed = PeerState.Leaving;
		Engine.Post(() => {
			if (connectionStateDetailed != PeerState.Leaving) return;
			room = null;
			connectionStateDetailed = PeerState.ConnectedToMaster;
			Send("OnLeftRoom");
			if (connectionStateDetailed == PeerState.ConnectedToMaster) ArriveOnMaster();
		});
		return true;
	}

	// The master client may close a player's connection; the player then leaves the room.
	public static bool CloseConnection(PhotonPlayer kickPlayer)
	{
		if (!isMasterClient) return false;
		if (kickPlayer.isLocal) LeaveRoom();
		return true;
	}

	public static void Disconnect()
	{
		if (connectionStateDetailed == PeerState.Disconnected || connectionStateDetailed == PeerState.Disconnecting) return;
		connectionStateDetailed = PeerState.Disconnecting;
		Engine.Post(() => {
			if (connectionStateDetailed != PeerState.Disconnecting) return;
			bool wasInRoom = room != null;
			room = null;
			connectionStateDetailed = PeerState.Disconnected;
			if (wasInRoom) Send("OnLeftRoom");
			Send("OnDisconnectedFromPhoton");
		});
	}

	public static void LoadLevel(string levelName)
	{
		Application.LoadLevel(levelName);
	}

	// As PUN: every GameObject with a live MonoBehaviour gets the message (no receiver required).
	static void Send(string message, object argument = null)
	{
		List<GameObject> targets = new List<GameObject>();
		foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
			if (!targets.Contains(behaviour.gameObject)) targets.Add(behaviour.gameObject);
		foreach (GameObject target in targets)
			if (target != null) target.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
	}
}
