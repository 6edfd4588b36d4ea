/*
 * Runs one networked race from scene setup until the player leaves. When the race manager reports
 * setup complete, this reads the track from the room, spawns the local car and sends it to the
 * other clients by RPC, then starts a ready check. The master client polls until every Photon
 * player is ready and then broadcasts BeginRollingStart. Other clients wait with a shorter timeout
 * and either take over the check or leave. BeginRollingStart adds bots, drives the player car by
 * AI through a timed audio countdown, then hands control back and starts the race. Finish events
 * award wins, cash and points. LeaveRace fades out, saves, disconnects and returns to the menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RacingGameKit;
using System;
using Random = UnityEngine.Random;
using CodeStage.AntiCheat.ObscuredTypes;

public class MultiplayerManager : MonoBehaviour
{
    public gameManager gm;
    /// <summary>
    /// Sums the stages of the first three upgrade modules and subtracts the 3 stages every player
    /// starts with. For example, stages 2, 1 and 3 give 6 − 3 = 3. Needs at least three modules in
    /// the list.
    /// </summary>
    int botPoints
    {
        get
        {
            int totalPoints = 0;
            totalPoints += gm.upgradeModules[0].stage;
            totalPoints += gm.upgradeModules[1].stage;
            totalPoints += gm.upgradeModules[2].stage;
            // subtract upgradeModules to what each player starts with
            totalPoints -= 3;
            return totalPoints;
        }
    }
	
    /// <summary>
    /// Per-track bot tuning. BeginRollingStart reads it by team.track − 1, so entry order must
    /// match gm.tracks.
    /// </summary>
    [System.Serializable]
    public class botSettingClass
    {
        [HideInInspector]
        public string name;
        public float startPower;
        public float normalPower;
        public float mass;
        public float steerFactor;
    }
    public List<botSettingClass> botTrackSettings = new List<botSettingClass>();

    PhotonView photonView;

    [HideInInspector]
    public Race_Manager raceManager;

    [HideInInspector]
    public Transform playerCar;

    /// <summary>
    /// Guards BeginRollingStart so it runs once per race. The RPC is buffered and can arrive again
    /// after a master switch. Reset only in leaveRace.
    /// </summary>
    bool startSequenceActivated;
	
	
	
	
    // Awake
    // Called when the script object is being loaded
    void Awake()
    {
        // Cached view used to send the BeginRollingStart and SpawnOnNetwork RPCs.
        photonView = PhotonView.Get(this);
    }
	
    // Open
    // Open the menu from outside asset
    public void open()
    {
        // On slow devices with banner ads enabled, the banner is destroyed before the menu shows.
        if (gm.bannerAdsEnabled && Device.IsSlow)
        {
            BannerAds.DestroyBannerAd();
        }
        gameObject.SetActive(true);
    }
    
    // Close
    // Exit the menu completely - menu requires open before use again
    public void close()
    {
        // Deactivating also runs OnDisable, which unsubscribes the race events.
        gameObject.SetActive(false);
        StopReadyChecks();
    }

    // OnEnable
    // Called when the script object is being enabled.
    void OnEnable()
    {
        // These are static events, so the handlers must be removed in OnDisable. Otherwise they
        // keep firing on an inactive menu.
        Race_Manager.onRaceSetupComplete += onRaceSetupComplete;
        Race_Manager.onRacerRegistered += onRacerRegistered;
        Racer_Register.OnDriverFinished += OnDriverFinished;
    }

    // OnDisable
    // Called when the script object is being disabled.
    void OnDisable()
    {
        Race_Manager.onRaceSetupComplete -= onRaceSetupComplete;
        Race_Manager.onRacerRegistered -= onRacerRegistered;
        Racer_Register.OnDriverFinished -= OnDriverFinished;
    }
	
    // onRaceSetupComplete
    // Called when the level starts
    void onRaceSetupComplete()
    {
        // Looked up by tag each time a race scene is set up. SetupTrack, SpawnVehicle and
        // SpawnOnNetwork all depend on it.
        GameObject raceManagerGameObject = GameObject.FindWithTag("raceManager");
        raceManager = raceManagerGameObject.GetComponent(typeof(Race_Manager)) as Race_Manager;
        
        SetupTrack();
        // Started by name so it can be stopped by name. The coroutine itself waits half a second
        // before spawning.
        StartCoroutine("SpawnVehicle");
        // Only the master runs the full ready check. Clients start a timeout that can promote them
        // to master checker.
        if (PhotonNetwork.isMasterClient)
        {
            StartMasterReadyCheck();
        }
        else
        {
            StartClientTimeout();
        }
    }

    // onRacerRegistered
    // Called whenever a vehicle is spawned successfully and receives its intended driver info
    void onRacerRegistered(int rIndex)
    {
        // Once the registered index reaches the count of other players, the local player marks
        // itself ready. For example, index 2 in a three-player room does this. allPlayersReady
        // then sees the flag.
        if (rIndex >= (PhotonNetwork.playerList.Length - 1)) //minus local player
        {
            PhotonNetwork.player.SetToReady();
        }
    }

    // OnDriverFinished
    // Called whenever a player completes the race
    void OnDriverFinished(Racer_Detail driver)
    {
        // The last lap standing is the finishing position, so lapStandings must be non-empty here.
        int lastIndex = driver.lapStandings.Count - 1;
        int standing = driver.lapStandings[lastIndex];

        int trackID = gm.team.track;
        if (driver.IsPlayer)
        {
            // After finishing, the player's car is handed to AI so it keeps driving while the
            // results show.
            playerCar.GetComponent<vehicleController>().SwitchControlToAI();

            // Races are counted even on DQ. A track win is counted only for a non-DQ first place.
            gm.team.races++;
            
            if (!driver.DQ)
            {
                Debug.Log("player finished...");
                
                // Play post race audio
                AudioController.Play("CHECKEREDOUT_GREATJOB");
                
                if (standing == 1)
                {
                    // Only track ids 1 to 5 have a win counter; any other id counts nothing.
                    if (trackID == 1) { gm.team.mpWinsTrack1++; }
                    else if (trackID == 2) { gm.team.mpWinsTrack2++; }
                    else if (trackID == 3) { gm.team.mpWinsTrack3++; }
                    else if (trackID == 4) { gm.team.mpWinsTrack4++; }
                    else if (trackID == 5) { gm.team.mpWinsTrack5++; }
                    // Gifts a hood sticker when team.multiplayerWins equals one of the milestone
                    // counts in Prizes.
                    Prizes.CheckForWinPrizes();
                }
            }

            // Add cash from post race.
            gameManager.credits += GetTotalCashPrize(driver.lapStandings);
            gameManager.Instance.team.points += Prizes.GetPoints(driver.lapStandings);
            gameManager.Instance.prefs.SaveGame(); // save when player finishes multiplayer

            gm.HUD.FadeOut();
            
            // Open results screen
            gm.multiplayerResults.Open(standing, driver.lapStandings);
        }
        else
        {
            // Other finishers are added to the results screen if it is open. Only bot teams get
            // wins and points recorded on this client.
            gm.multiplayerResults.AddIfActive(driver);

            if (gm.multiplayerBotTeams.Contains(driver.team))
            {
                Debug.Log(driver.team.name + " finished race in " + standing + " place");
            
                if (standing == 1)
                {
                    if (trackID == 1) { driver.team.mpWinsTrack1++; }
                    else if (trackID == 2) { driver.team.mpWinsTrack2++; }
                    else if (trackID == 3) { driver.team.mpWinsTrack3++; }
                    else if (trackID == 4) { driver.team.mpWinsTrack4++; }
                    else if (trackID == 5) { driver.team.mpWinsTrack5++; }
                }
                driver.team.points += Prizes.GetPoints(driver.lapStandings);
            }
        }
    }

    /// <summary>
    /// For example, laps [2, 1, 1] pay lapBonus[1] + lapBonus[0] + lapBonus[0] + prizeMoney[0]. An
    /// empty list pays 0.
    /// </summary>
    public int GetTotalCashPrize(List<int> lapStandings)
    {
        int cash = 0;
        if (lapStandings.Count > 0)
        {
            for (int i = 0; i < lapStandings.Count; i++)
            {
                int standing = lapStandings[i];
                cash += GetLapBonusCash(standing);
            }

            int lastStanding = lapStandings[lapStandings.Count - 1];
            cash += GetCashPrize(lastStanding);
        }

        return cash;
    }
    /// <summary>
    /// Standing is 1-based and must be at least 1. Positions past the table use its last entry. For
    /// example, a 5-entry table and standing 7 give index 6, clamped to 4.
    /// </summary>
    public int GetCashPrize(int standing)
    {
        int index = standing - 1;
        int maxIndex = gm.tracks[gm.team.track - 1].prizeMoney.Length;
        if (index >= maxIndex) { index = maxIndex - 1; }
        return gm.tracks[gm.team.track - 1].prizeMoney[index];
    }

    /// <summary>
    /// Same clamping as GetCashPrize, but against the track's per-lap bonus table.
    /// </summary>
    public int GetLapBonusCash(int standing)
    {
        int index = standing - 1;
        int maxIndex = gm.tracks[gm.team.track - 1].lapBonusMoney.Length;
        if (index >= maxIndex) { index = maxIndex - 1; }
        return gm.tracks[gm.team.track - 1].lapBonusMoney[index];
    }

    // OnDisconnectedFromPhoton
    // Leave race
    void OnDisconnectedFromPhoton()
    {
        // assume we kicked out due to no network activity
        if (raceManager != null)
        {
            // raceManager is null if the disconnect comes before any race scene set up, so the
            // camera step is skipped.
            raceManager.cam.enabled = false;
        }
        gm.gameClosedPopup.Open();
    }

    // OnMasterClientSwitched
    // Check if race has started when master-client has switched. If not, then initiate a new MasterReadyCheck.
    void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        // With no race manager yet, the race counts as not started. A new local master before
        // scene load therefore also begins a ready check.
        bool raceStarted = false;
        if (raceManager != null)
        {
            raceStarted = raceManager.IsRaceStarted;
        }
        
        if (newMasterClient.isLocal && !raceStarted)
        {
            Debug.LogWarning("Master-client switch to this player during pre-race phase! starting MasterReadyCheck...");
            StartMasterReadyCheck();
        }
    }
    
    // OnPhotonPlayerDisconnected
    // Called when another player has left the current game
    void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        if (raceManager != null)
        {
            // Marks the departed player's grid slot as did-not-finish, using the grid ID read from
            // that player.
            raceManager.DNFgridID(player.getGridID());
        }
    }
    
    
    

    // DESYNC-PROTECT CODE //////////////////////////////////////////////////////////////////////////////////////////
    void StartClientTimeout()
    {
        // The two check coroutines are mutually exclusive, and each starter stops the other. Both
        // are started by string name, because Unity's StopCoroutine(string) only stops coroutines
        // started that way.
        StopCoroutine("MasterReadyCheck");
        StartCoroutine("ClientTimeoutLoop");
    }

    IEnumerator ClientTimeoutLoop()
    {
        float startTime = Time.time;
        // Clients wait 15 s and the master waits 25 s. Both poll every 0.1 s and test the timeout
        // after each wait.
        float timeout = startTime + 15f;
        while (!allPlayersReady())
        {
            yield return new WaitForSeconds(0.1f);
            if (Time.time > timeout)
            {
                // A client that is master by the time it times out switches to MasterReadyCheck,
                // which gets a fresh 25 s.
                if (PhotonNetwork.isMasterClient) // Previous MasterClient must have not initiated MasterReadyCheck, but this is still Master
                {
                    Debug.LogWarning("Client timed-out waiting for other players but is actually the master-client!");
                    StartMasterReadyCheck();
                    break;
                }
                else // Still a Client
                {
                    Debug.LogWarning("Client timed-out waiting for other players!");
                    LeaveRace();
                    break;
                }
            }
        }
    }

    void StartMasterReadyCheck()
    {
        StopCoroutine("ClientTimeoutLoop");
        StartCoroutine("MasterReadyCheck");
    }

    IEnumerator MasterReadyCheck()
    {
        float startTime = Time.time;
        float timeout = startTime + 25f;
        while (!allPlayersReady())
        {
            yield return new WaitForSeconds(0.1f);
            if (Time.time > timeout)
            {
                Debug.LogWarning("Master-client timed-out waiting for other players!");
                LeaveRace();
                yield break;
            }
        }

        // Master status is checked again because it can change during the wait. If it is lost,
        // this client falls back to the client timeout.
        if (PhotonNetwork.isMasterClient)
        {
            //Approx 1 sec to sync countdown lights
            yield return new WaitForSeconds(1f);
            
            //Call BeginRollingStart() on all racers
            photonView.RPC("BeginRollingStart", PhotonTargets.AllBuffered);
        }
        else
        {
            Debug.LogWarning("MasterReadyCheck was about to broadcast the beginRace-event but it is no longer the master-client!");
            StartClientTimeout();
        }
    }

    void StopReadyChecks()
    {
        StopCoroutine("ClientTimeoutLoop");
        StopCoroutine("MasterReadyCheck");
    }

    /// <summary>
    /// Covers every player in the room, including the local one. An empty list counts as ready.
    /// </summary>
    bool allPlayersReady()
    {
        bool readyToBegin = true;
        PhotonPlayer[] players = PhotonNetwork.playerList;
        for (int i = 0; i < players.Length; i++)
        {
            PhotonPlayer p = players[i];
            if (!p.isReady())
            {
                readyToBegin = false;
            }
        }
        return readyToBegin;
    }

    // manage leaving the current network race scene
    public void LeaveRace()
    {


        // Results are closed at once if visible; leaveRace closes them again without checking.
        if(gm.multiplayerResults.gameObject.activeInHierarchy){
            gm.multiplayerResults.Close();
        }

        StartCoroutine("leaveRace");
    }

    IEnumerator leaveRace()
    {
        // Stops the checks first so their timeouts cannot call LeaveRace again during the fade.
        StopReadyChecks();

        gm.loading.fadeIn();
        if (gm.raceLoading.state == loadingstate.open) { gm.raceLoading.fadeOut(); }

        // Waits until the loading screen is fully shown before saving, disconnecting and closing
        // the race UI.
        while (gm.loading.state != loadingstate.open)
        {
            yield return null;
        }

        GameServices.Instance.Submit();
        gm.prefs.SaveGame();

        gameObject.SetActive(false);

        if (PhotonNetwork.connected)
        {
            PhotonNetwork.Disconnect();
        }

        close();

        // Cleared so the next race's BeginRollingStart is not ignored.
        startSequenceActivated = false;

        gm.multiplayerResults.Close();

        gm.HUD.Close();

        // Open multiplayer menu
        gm.openMenuScene();
    }

    // BeginRollingStart
    // Wait until everyone is ready to begin race
    [RPC]
    IEnumerator BeginRollingStart()
    {
        Debug.Log("BeginRollingStart()");

        if (!startSequenceActivated)
        {

            startSequenceActivated = true;

            // Add Bots
            int trackIndex = gm.team.track - 1;
            int playerCount = PhotonNetwork.playerList.Length;

            //new botCount logic for realistic slow deveice support with bots
            int botCount = 0;
            // Slow devices get one bot only when racing alone, otherwise none. Other devices use
            // the track's maxBots.
            if (Device.IsSlow)
            {
                if (playerCount < 2)
                {
                    botCount = 1;
                }
                else
                {
                    botCount = 0;
                }
            }
            else
            {
                botCount = gm.tracks[gm.team.track - 1].maxBots;
            }

            if (botCount > 0)
            {
                // Bots fill the grid slots after the players, capped at 8. For example, 3 players
                // and maxBots 7 give slots 4 to 10, clamped to 4 to 8, which is 5 bots.
                int firstBot = playerCount + 1;
                int lastBot = playerCount + botCount;
                if (lastBot > 8) { lastBot = 8; }

                int botID = 1;

                Debug.Log("spawning bots from " + firstBot + " to " + lastBot);
                for (int i = firstBot; i <= lastBot; i++)
                {
                    float startPower = botTrackSettings[trackIndex].startPower;
                    float normalPower = botTrackSettings[trackIndex].normalPower;
                    float mass = botTrackSettings[trackIndex].mass;
                    float drag = 0.09f;
                    // botID counts bots from 1. The third and fourth bots get more drag (0.12 and
                    // 0.15); the rest get 0.09.
                    if (botID == 3) { drag = 0.12f; }
                    if (botID == 4) { drag = 0.15f; }
                    float steerFactor = botTrackSettings[trackIndex].steerFactor;
                    // Bot teams are taken by grid slot − 1, so multiplayerBotTeams needs an entry
                    // for every slot up to lastBot.
                    vehicleController bot = raceManager.SpawnMultiplayerBot(i, gm.multiplayerBotTeams[i - 1]);
                    StartCoroutine(bot.botBeginSequence(startPower, normalPower, mass, drag, steerFactor));
                    botID++;
                }
            }

            // Slow devices skip the one-second sync wait.
            if (!Device.IsSlow)
            {


                //Approx 1 sec to sync countdown lights between devices
                yield return new WaitForSeconds(1f);
            }

            // playerCar is set by SpawnVehicle after its half-second delay, so this waits for it.
            while (playerCar == null)
            { 
                yield return null;
            }

            // Disable Collisions
            vehicleController controller = playerCar.GetComponent<vehicleController>();
            // During the rolling start the car has collisions off and is driven by AI until the
            // green flag.
            controller.DisableCollisions();

            // Translate to AI
            controller.SwitchControlToAI();

            // Stopped here so a timeout cannot make the player leave once the start is under way.
            StopReadyChecks();

            yield return new WaitForSeconds(1f);

            AudioController.Stop("start and idle");

            // Play race instructions
            AudioController.Play("YOUJUSTSEEWHENHELEAVES");

            // Timeline after the bots are spawned: 1 s, instructions audio, 1 s, loading screen
            // fades, 2 s, then the green flag.
            yield return new WaitForSeconds(1f);

            // Make UI static and close loading screen
            gm.HUD.GetComponent<UIPanel>().widgetsAreStatic = true;
            gm.raceLoading.fadeOut();

            yield return new WaitForSeconds(2f);

            AudioController.Stop("YOUJUSTSEEWHENHELEAVES");

            // Play "green green green" so start-light syncs to "go" light
            AudioController.Play("GREENGREENGREEN");

            gm.HUD.SetFlag(flagType.green);

            // Translate to human
            controller.SwitchControlToPlayer();

            // Start Timer and go!!!
            raceManager.StartGame();

            // Player damage switches on 9 to 11 seconds after StartGame. The null check covers a
            // car destroyed in the meantime.
            yield return new WaitForSeconds(Random.Range(7f, 9f));

            yield return new WaitForSeconds(2f);
            // Player damage
            if (controller != null)
            {
                controller.damage.Activate();
            }
        }
        else
        {
            Debug.Log("ignoring request for BeginRollingStart() since it has already been run!");
        }
        
    }

    // SpawnVehicle
    // Spawn vehicle with a network PhotonView and broadcast spawn to other players
    IEnumerator SpawnVehicle()
    {
        yield return new WaitForSeconds(0.5f);

        // The view ID is allocated locally, set on the local car and sent to the other clients.
        // Their copies then share that ID. OthersBuffered also reaches players who join the room
        // later.
        int pvID = PhotonNetwork.AllocateViewID();

        playerCar = raceManager.SpawnLocalVehicle(gm.team);
        playerCar.GetComponent<PhotonView>().viewID = pvID;
        playerCar.name = "**car " + gm.team.gridID + " (local)";
        photonView.RPC("SpawnOnNetwork", PhotonTargets.OthersBuffered, pvID, PhotonNetwork.player);
    }
    
    // SpawnOnNetwork
    // Take info from SpawnVehicle rpc and send to the race manager so it can spawn and register the player
    [RPC]
    void SpawnOnNetwork(int pvID, PhotonPlayer player)
    {
        // A null raceManager means this client's race scene is not set up, so it leaves instead of
        // spawning.
        if (raceManager == null)
        {
            Debug.LogWarning("Received RPC SpawnOnNetwork before race-scene loaded! Leaving race...");
            LeaveRace();
            return;
        }
        
        teamClass playerTeam = player.getTeam();
        Transform remotePlayer = raceManager.SpawnRemoteVehicle(playerTeam);
        remotePlayer.name = "**car " + playerTeam.gridID + " (remote)";
        PhotonView[] remoteViews = remotePlayer.GetComponentsInChildren<PhotonView>();
        // Only the first PhotonView found in the remote car gets the ID.
        remoteViews[0].viewID = pvID; //Sync RootObject ViewID
    }

    void SetupTrack()
    {
        // The track number comes from the room and is 1-based. It sets laps, track physics
        // material and HUD. With no room, nothing is set.
        if (PhotonNetwork.room != null) 
        {
            int track = PhotonNetwork.room.getTrack();
            int numLaps = gm.tracks[track - 1].laps;
            raceManager.RaceLaps = numLaps;
            raceManager.trackCol.material = gm.tracks[track - 1].trackPhysMat;
            gm.HUD.Setup(track);
        }
    }
}
