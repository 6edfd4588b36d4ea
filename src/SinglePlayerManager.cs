using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;
using RacingGameKit;

// ----------------
// handles single player game
// levelling ready
// holds AI configs
// ----------------

public class SinglePlayerManager : MonoBehaviour 
{
    // structure holding game setting for a single track, one track only has a ladder and one endurance mode so far
    [System.Serializable]
    public class trackSettingsClass
    {
        [HideInInspector]public string name;
        public regulationClass regulation;
        public levelingClass ladder;                    // ladder game settings
        public levelingClass endurance;                 // endurance game settings
        public hotLapClass hotLap;
    }

    [System.Serializable]
    public class levelingClass
    {
        public int laps;                        // track laps per level
        
        public int damageMeterSetting;          // damage meter enabled in this track/mode
        public float damageMultiplier = 0.8f;
        public float maxDamage = 200f;

        public float botStartSpreadDrag;        // drag per grid position in the rolling start
        public float botStartPower;             // bot launch power in the rolling start
        public float botRacePower;              // bot power in race

        public float botMass;                   // bot mass
        public float botSteerFactor;            // bot steering yaw factor
        public float botDragBase;               // bot drag = base -step *level (from level up)
        public float botDragStep;               // bot drag = base-step *level (from level up)
        public float botDragMinCap;             // bot drag minimum drag achievable in levels
        public int champPointsBonus;            // the driver champ points the player gets after winning this mode
        public int[] prizesBase;                // prize calculation per level per standing
        public int[] prizesIncrement;
        public int[] prizesMaxCap;

        public float botDrag(int level)
        { 
            // Drag falls linearly with level and is floored at botDragMinCap, e.g. base 1.0, step
            // 0.05, cap 0.6: level 4 gives 0.8, level 10 gives 0.6 rather than 0.5.
            float selectedDrag = botDragBase - (botDragStep * (float) level);
            if (selectedDrag < botDragMinCap) selectedDrag = botDragMinCap;
            return selectedDrag;
        }

        /// <summary>
        /// standing is 1-based (1 = winner) and indexes the three prize arrays, so each needs at
        /// least as many entries as there are finishing positions, or this throws.
        /// </summary>
        public int getPrize(int standing, int level)
        {
            int standingArrayPos = standing - 1;
            int prize = prizesBase[standingArrayPos];
            int prizeIncrement = prizesIncrement[standingArrayPos];
            int prizeCap = prizesMaxCap[standingArrayPos];
            // Prize grows linearly with level up to a per-standing cap, e.g. base 500, increment
            // 100, cap 1200: level 3 pays 800, level 9 pays 1200.
            prize = prize + (prizeIncrement * level);
            if (prize > prizeCap)
            {
                prize = prizeCap;
            }
            return prize;
        }
    }

    [System.Serializable]
    public class regulationClass
    {
        public float botStartSpreadDrag;        // drag per grid position in the rolling start
        public float botStartPower;             // bot launch power in the rolling start
        public float botRacePower;              // bot power in race
        public float botMass;                   // bot mass
        public float botSteerFactor;            // bot steering yaw factor

        private difficultyType difficulty;      // bot power determined by selected game difficulty
        public List<regDifficultyClass> perDifficultySettings = new List<regDifficultyClass>();

        public difficultyType Difficulty 
        {
            get
            {
                return difficulty;
            }
            set
            {
                difficulty = value;
            }
        }
    }

    // structure holding single player hotlap mode
    [System.Serializable]
    public class hotLapClass
    {
        public float damageMultiplier = 0.8f;
        public float maxDamage = 200f;
    }

    // game modes
    public enum Mode
    {
        regulation,         // single race
        endurance,          // 10 race level up  
        ladder
    }

    [HideInInspector]public Race_Manager raceManager;
    [HideInInspector]public Transform playerCar;

    public gameManager gm;
    public int playerGridPos = 5;
    private int trackId;
    private trackClass track;
    private trackSettingsClass settings;

    [HideInInspector]public List<teamClass> racers = new List<teamClass>();
    public List<trackSettingsClass> trackSettings = new List<trackSettingsClass>();

    // enable game object, set up race event listeners
    public void open()
    {
        trackId = gm.team.track - 1;
        track = gm.tracks[trackId];                     // track data
        settings = trackSettings[trackId];              // track setting
    
        this.gameObject.SetActive(true);
    }

    // disable game object
    public void close()
    {
        this.gameObject.SetActive(false);
    }


    // delegates
    void OnEnable()
    {
        Race_Manager.onRaceSetupComplete += onRaceSetupComplete;
        Racer_Register.OnDriverFinished += OnDriverFinished;
    }

    void OnDisable()
    {
        Race_Manager.onRaceSetupComplete -= onRaceSetupComplete;
        Racer_Register.OnDriverFinished -= OnDriverFinished;
    }


    // spawns cars once map and prefabs are loaded, starts game coroutine
    void onRaceSetupComplete()
    {
        if (gm.bannerAdsEnabled)
        {
            if (Device.IsSlow)
                BannerAds.DestroyBannerAd();
        }
        GameObject race_ManagerObject = GameObject.FindWithTag("raceManager");
        raceManager = race_ManagerObject.GetComponent(typeof(Race_Manager)) as Race_Manager;

        playerCar = raceManager.SpawnSingleplayerCar(gm.team);                     // spawn player car
        playerCar.name = "car " + gm.team.gridID + " (player)";                                            // for automated testing

        raceManager.RaceLaps = laps;                                // laps
        raceManager.trackCol.material = gm.tracks[gm.team.track - 1].trackPhysMat;
        gm.HUD.Setup(gm.team.track);  
        StartCoroutine("BeginRollingStart");                      // start
    }


    private IEnumerator BeginRollingStart()
    {
        /* ~~~~~~~~~~~~~~~~~~~~~~~~~ SPAWN BOTS ~~~~~~~~~~~~~~~~~~~~~~~~~ */
        int botCount = 7;
        if (Device.IsSlow)
            botCount = 0;

        // Loops over botCount + 1 grid slots because one of them belongs to the player, who is
        // skipped, so racers needs at least that many entries; on slow devices only slot 0 is
        // visited and no bot spawns.
        for (int i = 0; i < botCount + 1; i++)
        {
            if (racers[i] != gm.team)
            {
                // Bots are spawned one per 0.1 s rather than all in one frame.
                yield return new WaitForSeconds(0.1f);
                vehicleController bot = raceManager.SpawnSinglePlayerBot(racers[i].gridID, racers[i]);                 // spawn single player bot
                float drag = botDrag;                                               // drag changes depending on ladder level
                // Each later grid slot adds botStartSpreadDrag, so the rolling start spreads out,
                // e.g. base 0.5, spread 0.02: slot 3 gets 0.56.
                drag += i * botStartSpreadDrag;                                                     // drag changes depending on grid starting pos
                StartCoroutine(bot.botBeginSequence(startPower, racePower, botMass, drag, botSteerFactor));        // starting and race power, mass and drag are per track sp settings rather than cars
            }
        }


        // stop car collisions, disable player car controller, put it under ai to let it launch flawlessly 
        vehicleController controller = playerCar.GetComponent<vehicleController>();
        // Collisions stay off and the AI drives the player car through the launch; collisions
        // return only after the 7 to 9 s random wait below, and damage 2 s after that.
        controller.DisableCollisions();
        if (!Device.IsSlow)
        {
            yield return new WaitForSeconds(1f);
        }
        controller.SwitchControlToAI();

        yield return new WaitForSeconds(2f);

        // play family comment sound
        AudioController.Play("YOUJUSTSEEWHENHELEAVES");

        // unlock widgets and disable off screen widgets
        yield return new WaitForSeconds(1f);         // wait some more
        // Setting widgetsAreStatic after the wait is what the existing comment calls unlocking
        // widgets, timed with the fade out of the load screen.
        gm.HUD.GetComponent<UIPanel>().widgetsAreStatic = true;             // enable widget update on screen


        // Collecting here, while the load screen is still covering the track, keeps a collection
        // pause away from the green flag.
        System.GC.Collect();                                                 // collect garbage in preparation for start
        gm.raceLoading.fadeOut();                                           // load screen fades out
        yield return new WaitForSeconds(2f);                                // begin race sequence, show lights and sound
        AudioController.Stop("YOUJUSTSEEWHENHELEAVES");
        AudioController.Play("GREENGREENGREEN");
        gm.HUD.SetFlag(flagType.green);

        // start car and ai
        controller.SwitchControlToPlayer();
        raceManager.StartGame();                                            // car manager: enable cars movement
        yield return new WaitForSeconds(UnityEngine.Random.Range(7f, 9f));           

        // the player car doesn't crash at start any more
        if (controller != null)
        {
            controller.EnableCollisions();
        }
        yield return new WaitForSeconds(2f);                                // give some time to enable damage before begging endgame check loop

        // enable car damage, END!
        if (controller != null)
        {
            controller.damage.Activate();
        }
    }



    // event: on play driver finish the race
    void OnDriverFinished(Racer_Detail driver)
    {
        // calculate driver standing
        int standingPos = (driver.lapStandings.Count - 1);     // driver finished at lap
        int standing = driver.lapStandings[standingPos];

        // is not player, award points
        if (!driver.IsPlayer)
        {
            // Bots only score points (and join the results screen if it is open); credits, stats,
            // levels and saving apply to the player alone.
            gm.spResults.AddIfActive(driver);
            driver.team.points += Prizes.GetPoints(driver.lapStandings);
            return;    
        }

        // is player, only award if not DQ
        if (!driver.DQ)
        {
            // A disqualified player gets nothing and keeps control.
            driver.controller.SwitchControlToAI();                  // disable controls, gives a more realistic slowing feeel
            driver.controller.DisableCollisions();
            gm.HUD.FadeOut();                                       // hide the hud

            // update stats
            gm.team.races++;
            // Prize uses the level the race was run at, since the level up below happens
            // afterwards.
            gameManager.credits += getPrizeMoney(standing, 0);
            gm.team.points += Prizes.GetPoints(driver.lapStandings);

            gm.spResults.Open(standing);                              // open player results controller

            // level up
            if (standing == 1)
            {
                if (track.spSelectedMode == Mode.ladder)
                {
                    track.ladderLevel += 1;
                }

                else if (track.spSelectedMode == Mode.endurance)
                {
                    track.enduranceLevel += 1;
                    // The championship bonus is only given for endurance wins; ladder wins give no
                    // bonus.
                    gm.team.points += settings.endurance.champPointsBonus;
                }
                Prizes.CheckForWinPrizes();
            }

            gm.prefs.SaveGame();
        }
    }



    // leave race
    public void LeaveRace()
    {
        StartCoroutine("leaveRace");
    }

    private IEnumerator leaveRace()
    {
        gm.loading.fadeIn();                // show loading screen
        // Waits until the loading screen fully covers the view before tearing down the race.
        while (gm.loading.state != loadingstate.open)
        {
            yield return null;
        }

        GameServices.Instance.Submit();     // report points to leaderboard

        gm.prefs.SaveGame();                // update saves
        close();
        gm.spResults.Close();
        gm.HUD.Close();
        gm.openMenuScene();                 // open menu scene
        // Stops a rolling start still running if the player leaves early, so it does not touch the
        // HUD or cars after close.
        StopCoroutine("BeginRollingStart");
    }



    /// <summary>
    /// levelOffset lets a caller price a level other than the current one; the finish handler
    /// passes 0.
    /// </summary>
    public int getPrizeMoney(int standing, int levelOffset)
    {
        int prizeMoney = 0;
        switch (track.spSelectedMode)
        {
        // ----------------- ladder 
        case Mode.ladder:
            prizeMoney = settings.ladder.getPrize(standing, track.ladderLevel + levelOffset);
            break;

        // ----------------- endurance
        case Mode.endurance:
            prizeMoney = settings.endurance.getPrize(standing, track.enduranceLevel + levelOffset);
            break;

        // ----------------- single race
        case Mode.regulation:

            difficultyType difficulty = settings.regulation.Difficulty;                                          // card difficulty

            // The difficulty enum value is used as the list index, so perDifficultySettings must
            // hold one entry per difficulty in enum order.
            prizeMoney = settings.regulation.perDifficultySettings[(int)difficulty].getPrizeForStanding(standing);
            break;
        }

        return prizeMoney;
    }




    // settings per mode
    int laps
    {
        get
        {
            int racelaps = 0;
            switch (track.spSelectedMode)
            {
                // single race
                case Mode.regulation:

                    difficultyType difficulty = settings.regulation.Difficulty;                                         // card difficulty


                    racelaps = settings.regulation.perDifficultySettings[(int)difficulty].laps;
                    break;

                case Mode.endurance:
                    racelaps = settings.endurance.laps;
                    break;

                case Mode.ladder:
                    racelaps = settings.ladder.laps;
                    break;
            }
            return racelaps;
        }
    }

    private float startPower
    {
        get
        {
            float power = 0f;
            switch (track.spSelectedMode)
            {
                // single race
                case Mode.regulation:
                    power = settings.regulation.botStartPower;
                    break;

                // Endurance
                case Mode.endurance:
                    power = settings.endurance.botStartPower;
                    break;

                // Ladder
                case Mode.ladder:
                    power = settings.ladder.botStartPower;
                    break;
            }
            return power;
        }
    }

    private float racePower
    {
        get
        {
            float power = 0f;
            switch (track.spSelectedMode)
            {

                // single race                
                case Mode.regulation:
                    power = settings.regulation.botRacePower;
                    break;


                case Mode.endurance:
                    power = settings.endurance.botRacePower;
                    break;

                case Mode.ladder:
                    power = settings.ladder.botRacePower;
                    break;
            }
            return power;
        }
    }


    // ~~~~~~~~~~ SINGLE PLAYER BOT
    private float botMass
    {
        get
        {
            trackClass currentTrack = gm.tracks[trackId];
            trackSettingsClass currentTrackSettings = trackSettings[trackId];
            float mass = 0f;
            switch (currentTrack.spSelectedMode)
            {

                // single race                
                case Mode.regulation:
                    mass = currentTrackSettings.regulation.botMass;
                    break;


                case Mode.endurance:
                    mass = currentTrackSettings.endurance.botMass;
                    break;

                case Mode.ladder:
                    mass = currentTrackSettings.ladder.botMass;
                    break;
            }
            return mass;
        }
    }

    private float botSteerFactor
    {
        get
        {
            float factor = 0f;
            switch (track.spSelectedMode)
            {

                // single race                
                case Mode.regulation:
                    factor = settings.regulation.botSteerFactor;
                    break;


                case Mode.endurance:
                    factor = settings.endurance.botSteerFactor;
                    break;

                case Mode.ladder:
                    factor = settings.ladder.botSteerFactor;
                    break;
            }
            return factor;
        }
    }

    // bot drag per level or per difficulty
    private float botDrag
    {
        get
        {

            float drag = 0f;

            switch (track.spSelectedMode)
            {
                case Mode.ladder:
                    drag = settings.ladder.botDrag(track.ladderLevel);
                    break;

                case Mode.endurance:
                    drag = settings.endurance.botDrag(track.enduranceLevel);
                    break;

                // bot drag from the regulation difficulty settings
                case Mode.regulation:
                    difficultyType d = settings.regulation.Difficulty;   
                    drag = settings.regulation.perDifficultySettings[(int)d].botDrag;
                    break;
            }
            return drag;
        }
    }

    private float botStartSpreadDrag
    {
        get
        {
            float drag = 0f;
            switch (track.spSelectedMode)
            {

                // single race                
                case Mode.regulation:
                    drag = settings.regulation.botStartSpreadDrag;
                    break;


                case Mode.endurance:
                    drag = settings.endurance.botStartSpreadDrag;
                    break;

                case Mode.ladder:
                    drag = settings.ladder.botStartSpreadDrag;
                    break;
            }
            return drag;
        }
    }
}
