// Stand-in for the Racing Game Kit's Race_Manager (the kit is not available here), with the game's
// own additions (the Spawn* methods per mode, onRaceSetupComplete, onLocalPlayerSpawned, DNFgridID).
// It sits on the track scene's "_RaceManager" object (tag raceManager); its transform is the start
// line, its forward the direction of the track. A lap is the track's length (trackClass.miles) of
// progress along that direction. Every frame each racer's distance gives its laps, lap times,
// standings and the lap, finish and wrong-way events. RaceLaps 0 means an open session (no finish).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Race_Manager : MonoBehaviour
{
    public delegate void SetupHandler();
    public delegate void RacerHandler(int racerIndex);
    public delegate void SpawnHandler(Transform car);
    public static event SetupHandler onRaceSetupComplete;
    public static event RacerHandler onRacerRegistered;
    public static event SpawnHandler onLocalPlayerSpawned;

    public const float LaneOffset = 3f;      // the grid's two columns, either side of the centre line
    const float GridSpacing = 8f;            // metres between grid slots

    public GameObject PlayerPrefab, BotPrefab, RemotePrefab;   // car objects the host built, cloned per racer
    public Skidmarks Skidmarks;
    public Collider trackCol;
    public Race_Camera cam;
    public int RaceLaps;

    public List<Racer_Detail> RegisteredRacers = new List<Racer_Detail>();
    public bool IsRaceStarted, IsRaceFinished;
    private float startOffset;
    private int finishers;

    void Start()
    {
        if (onRaceSetupComplete != null) onRaceSetupComplete();
    }

    // ---------- the track ----------
    public float LapLength
    {
        get
        {
            gameManager gm = gameManager.Instance;
            float miles = gm.tracks[gm.team.track - 1].miles;
            return miles > 0f ? miles * 1609.344f : 1000f;
        }
    }
    internal Vector3 TrackForward { get { Vector3 f = transform.forward; f.y = 0f; return f.normalized; } }
    internal float Progress(Vector3 p) { return Vector3.Dot(p - transform.position, TrackForward); }
    // the track's direction turned a right angle clockwise (seen from above): + is right of the centre line
    Vector3 TrackRight { get { Vector3 f = TrackForward; return new Vector3(f.z, 0f, -f.x); } }
    internal float Lateral(Vector3 p) { return Vector3.Dot(p - transform.position, TrackRight); }
    // signed angle (degrees, + to the right) between the track's direction and the given heading
    internal float Heading(Vector3 forward)
    {
        Vector3 f = TrackForward;
        float a = MathF.Atan2(forward.x, forward.z) - MathF.Atan2(f.x, f.z);
        return (float)Math.IEEERemainder(a * Mathf.Rad2Deg, 360.0);
    }

    // ---------- spawning ----------
    public Transform SpawnLocalVehicle(teamClass team) { return SpawnPlayer(team); }
    public Transform SpawnSingleplayerCar(teamClass team) { return SpawnPlayer(team); }
    public Transform SpawnChampionshipPlayer(teamClass team) { return SpawnPlayer(team); }
    public vehicleController SpawnSinglePlayerBot(int gridID, teamClass team) { return SpawnBot(gridID, team); }
    public vehicleController SpawnChampionshipBot(int gridID, teamClass team) { return SpawnBot(gridID, team); }
    public vehicleController SpawnMultiplayerBot(int gridID, teamClass team) { return SpawnBot(gridID, team); }
    public Transform SpawnRemoteVehicle(teamClass team) { return Spawn(RemotePrefab, team, false).transform; }

    Transform SpawnPlayer(teamClass team)
    {
        gameManager gm = gameManager.Instance;
        vehicleController car = Spawn(PlayerPrefab, team, true);
        car.loadSettings(gm.upgradeModules, gm.advancedModules, gm.settingsMenu.getSteeringSetting());
        if (onLocalPlayerSpawned != null) onLocalPlayerSpawned(car.transform);
        return car.transform;
    }

    vehicleController SpawnBot(int gridID, teamClass team)
    {
        team.gridID = gridID;
        return Spawn(BotPrefab, team, false);
    }

    // clones the car onto the team's grid slot (two staggered columns behind the start line) and registers it
    vehicleController Spawn(GameObject prefab, teamClass team, bool isPlayer)
    {
        int slot = Math.Max(team.gridID, 1);
        float side = slot % 2 == 1 ? -LaneOffset : LaneOffset;
        Vector3 f = TrackForward;
        Vector3 pos = transform.position - f * (GridSpacing * slot) + TrackRight * side;
        GameObject car = (GameObject)Instantiate(prefab, pos, Quaternion.LookRotation(f, Vector3.up));
        vehicleController controller = car.GetComponent<vehicleController>();
        controller.SetupSkidmarks(Skidmarks);
        controller.loadTeamData(team);

        Racer_Register register = car.GetComponent<Racer_Register>();
        register.manager = this;
        register.lane = side;
        Racer_Detail racer = register.RacerDetail;
        racer.RacerName = team.name;
        racer.team = team;
        racer.controller = controller;
        racer.IsPlayer = isPlayer;
        RegisteredRacers.Add(racer);
        Refresh();

        gameManager gm = gameManager.Instance;
        if (gm.raceMode == RaceType.singleplayer || gm.raceMode == RaceType.multiplayer || gm.raceMode == RaceType.champ)
        {
            gm.widgets.minimap.registerCar(register, team, LapLength);
            gm.widgets.standings.registerCar(register, team, slot);
        }
        if (onRacerRegistered != null) onRacerRegistered(RegisteredRacers.Count - 1);
        return controller;
    }

    // a racer (by grid slot) has left the race: does not finish, drops to the back
    public void DNFgridID(int gridID)
    {
        foreach (Racer_Detail racer in RegisteredRacers)
        {
            if (racer.team.gridID == gridID && !racer.RacerFinished)
            {
                racer.DNF = true;
                gameManager.Instance.widgets.minimap.RemoveCar(gridID);
                gameManager.Instance.widgets.standings.RemoveCar(gridID);
            }
        }
    }

    // ---------- the race ----------
    // the green flag: the lap clock starts and the start line moves up to the leading car's nose
    public void StartGame()
    {
        startOffset = 0f;
        foreach (Racer_Detail racer in RegisteredRacers)
            startOffset = Math.Max(startOffset, Progress(racer.register.transform.position));
        foreach (Racer_Detail racer in RegisteredRacers) racer.lapStartTime = Time.time;
        IsRaceStarted = true;
        Refresh();
    }

    void Update()
    {
        List<Racer_Detail> crossed = Refresh();
        foreach (Racer_Detail racer in crossed)
        {
            racer.register.LapCompleted();
            if (racer.RacerFinished) racer.register.Finished();
        }
        Racer_Detail player = Player;
        if (player != null)
        {
            bool wrongWay = Math.Abs(Heading(player.register.transform.forward)) > 90f;
            if (wrongWay != player.register.wrongWay) player.register.SetWrongWay(wrongWay);
        }
    }

    // updates every racer's distance, counts crossed lap lines (lap times, standings at the line,
    // finish), orders RegisteredRacers by standing; returns the racers that crossed a line this frame
    List<Racer_Detail> Refresh()
    {
        List<Racer_Detail> crossed = new List<Racer_Detail>();
        float lapLength = LapLength;
        foreach (Racer_Detail racer in RegisteredRacers)
        {
            racer.RacerDistance = Progress(racer.register.transform.position) - startOffset;
            racer.lapDistance = Math.Max(racer.RacerDistance - racer.laps * lapLength, 0f);
            if (!IsRaceStarted || racer.RacerFinished || racer.DNF || racer.RacerDistance < (racer.laps + 1) * lapLength) continue;
            racer.laps++;
            racer.lapDistance = racer.RacerDistance - racer.laps * lapLength;
            racer.RacerLapTimes.Add(Time.time - racer.lapStartTime);
            racer.lapStartTime = Time.time;
            racer.RacerTotalTime = 0f;
            foreach (float t in racer.RacerLapTimes) racer.RacerTotalTime += t;
            if (RaceLaps > 0 && racer.laps >= RaceLaps)
            {
                racer.RacerFinished = true;
                racer.finishOrder = ++finishers;
                if (racer.IsPlayer) IsRaceFinished = true;
            }
            crossed.Add(racer);
        }
        RegisteredRacers.Sort(CompareStanding);
        for (int i = 0; i < RegisteredRacers.Count; i++) RegisteredRacers[i].RacerStanding = i + 1;
        foreach (Racer_Detail racer in crossed) racer.lapStandings.Add(racer.RacerStanding);
        return crossed;
    }

    // finishers by finishing order, then the running cars by distance, then those out of the race
    static int CompareStanding(Racer_Detail a, Racer_Detail b)
    {
        int outA = a.DNF || a.DQ ? 1 : 0, outB = b.DNF || b.DQ ? 1 : 0;
        if (outA != outB) return outA.CompareTo(outB);
        if (a.RacerFinished != b.RacerFinished) return a.RacerFinished ? -1 : 1;
        if (a.RacerFinished) return a.finishOrder.CompareTo(b.finishOrder);
        return b.RacerDistance.CompareTo(a.RacerDistance);
    }

    // ---------- the local player's clock, as the HUD reads it ----------
    Racer_Detail Player { get { return RegisteredRacers.Find(r => r.IsPlayer); } }
    public int RaceActiveLap
    {
        get
        {
            Racer_Detail p = Player;
            int lap = p == null ? 1 : p.laps + 1;
            return RaceLaps > 0 ? Math.Min(lap, RaceLaps) : lap;
        }
    }
    public float TimeCurrent
    {
        get
        {
            Racer_Detail p = Player;
            return p == null || !IsRaceStarted || p.RacerFinished ? 0f : Time.time - p.lapStartTime;
        }
    }
    public float TimePlayerLast
    {
        get
        {
            Racer_Detail p = Player;
            return p == null || p.RacerLapTimes.Count == 0 ? 0f : p.RacerLapTimes[p.RacerLapTimes.Count - 1];
        }
    }
    public float TimePlayerBest
    {
        get
        {
            Racer_Detail p = Player;
            return p == null || p.RacerLapTimes.Count == 0 ? 0f : p.RacerLapTimes.Min();
        }
    }
}
