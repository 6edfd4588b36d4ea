/*
 * Keeps a Photon connection while the game is in multiplayer. connectToNetwork runs a coroutine
 * that makes up to five attempts, five seconds apart. It stops early once connected or when the
 * menu leaves multiplayer, and shows a no-connection state if every attempt fails. Pausing
 * disconnects and resuming reconnects. A disconnect also starts a reconnect, but only when
 * raceMode is multiplayer. isConnecting limits this to one attempt loop at a time.
 */
using UnityEngine;
using System.Collections;

public class Networking : MonoBehaviour
{
    public gameManager gm;
    public Matchmaker matchmaker;

    private bool isConnecting;

    void Start()
    {
        // Photon removes a player's networked objects when that player leaves.
        PhotonNetwork.autoCleanUpPlayerObjects = true;
    }

    // Used for connecting to the photon network
    public void connectToNetwork()
    {
        // Very slow devices never connect.
        if (Device.IsVerySlow)
        {
            Debug.Log("This is an old-device so ignoring request to connect to network...");
        }
        else
        {
            // Connecting does not join the lobby by itself.
            PhotonNetwork.autoJoinLobby = false;
            if (isConnecting) {} //abort if already trying
            else
            {
                StartCoroutine(tryConnectToNetwork());
            }
        }
    }

    IEnumerator tryConnectToNetwork()
    {
        isConnecting = true;
        // The coroutine waits one frame before the first attempt.
        yield return null;

        int maxAttempts = 5;
        int attempt = 0;
        // At most 5 attempts at 5 s each, so about 25 s before giving up.
        while (attempt < maxAttempts)
        {
            // Checked before every attempt. Leaving multiplayer disconnects and ends the loop.
            if (gm.menuMode != RaceType.multiplayer)
            {
                PhotonNetwork.Disconnect();
                break;
            }

            if (PhotonNetwork.connected)
            {
                break;
            }

            PhotonNetwork.ConnectUsingSettings("1.9.4");
            yield return new WaitForSeconds(5);
            attempt++;
        }

        // If the player left multiplayer, no failure message is shown.
        if (gm.menuMode != RaceType.multiplayer)
        {
            // Dont show no connection message.
        }
        else if (!PhotonNetwork.connected)
        {
            Debug.Log("No connection could be established after " + attempt + " attempts.");
            gm.matchmakingUI.SetAsNoConnection();
        }

        // Cleared on every exit path, so a later call can start a new loop.
        isConnecting = false;
    }

    void OnApplicationPause(bool state)
    {
        if (gm.raceMode == RaceType.multiplayer)
        {
            if (state)
            {
                if (PhotonNetwork.connected) { PhotonNetwork.Disconnect(); }
            }
            else
            {
                connectToNetwork();
            }
        }
    }

    void OnDisconnectedFromPhoton()
    {
        // If was in multiplayer mode when the game was disconnected, then attempt to reconnect. 
        //Otherwise ignore - success typically due to player has switched off multiplayer mode.
        if (gm.raceMode == RaceType.multiplayer)
        {
            connectToNetwork();
        }
    }

    void OnConnectionFail(DisconnectCause cause)
    {
        Debug.Log("OnConnectionFail: " + cause);
    }

    void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        Debug.Log("OnFailedToConnectToPhoton: " + cause);
    }
}
