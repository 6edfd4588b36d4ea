// Stand-in for the Racing Game Kit's Racer_Register and Racer_Detail (the kit is not available here),
// with the game's own additions (team, controller, lapStandings, DQ, DNF and the finish events).
// Racer_Detail holds one racer's progress; Race_Manager fills it every frame from the car's
// distance along the lap. Racer_Register is the component on each car: it raises the racer events
// and, while the car's AI input (IRGKCarController) is enabled, is the kit's AI driver.
using System;
using System.Collections.Generic;
using UnityEngine;
using RacingGameKit.Interfaces;

public class Racer_Detail
{
    public string RacerName;
    public bool IsPlayer;
    public teamClass team;
    public vehicleController controller;
    public int RacerStanding;
    public float RacerDistance;      // metres along the race, from the start line
    public float lapDistance;        // metres into the current lap
    public float RacerTotalTime;     // race time at the last line crossing
    public List<float> RacerLapTimes = new List<float>();
    public List<int> lapStandings = new List<int>();   // standing at the end of each lap
    public bool RacerFinished, DQ, DNF;

    internal Racer_Register register;
    internal int laps, finishOrder;
    internal float lapStartTime;
}

public class Racer_Register : MonoBehaviour
{
    public delegate void RacerHandler(Racer_Detail racer);
    public delegate void WayHandler();
    public static event RacerHandler OnLapCompleted;
    public static event RacerHandler OnDriverFinished;
    public static event RacerHandler OnPlayerFinished;
    public static event WayHandler OnPlayerFacingWrongWay;
    public static event WayHandler OnPlayerFacingRightWay;

    public Racer_Detail RacerDetail;
    internal Race_Manager manager;
    internal float lane;                 // sideways offset from the track's centre line the AI keeps
    internal bool wrongWay;
    private GameObject closestPoint;

    public bool IsRacerFinished { get { return RacerDetail.RacerFinished; } }

    void Awake()
    {
        RacerDetail = new Racer_Detail { register = this, RacerName = name };
    }

    void OnDestroy()
    {
        if (closestPoint != null) Destroy(closestPoint);
    }

    // the point of the track's centre line beside the car, facing along the track (where a stuck car is put back)
    public Transform GetClosestPoint()
    {
        if (closestPoint == null) closestPoint = new GameObject(name + " closest point");
        Transform line = manager.transform;
        closestPoint.transform.position = line.position + manager.TrackForward * manager.Progress(transform.position);
        closestPoint.transform.rotation = Quaternion.LookRotation(manager.TrackForward, Vector3.up);
        return closestPoint.transform;
    }

    // the kit's AI driver: full throttle along its lane, steering round a car close ahead; brakes once finished
    void Update()
    {
        if (manager == null) return;
        foreach (Component c in GetComponents(typeof(IRGKCarController)))
        {
            if (!((Behaviour)c).enabled) continue;
            IRGKCarController input = (IRGKCarController)c;
            input.IsBraking = RacerDetail.RacerFinished;
            if (RacerDetail.RacerFinished)
            {
                input.ApplyDrive(0f, 1f, false);
                input.ApplySteer(0f);
                continue;
            }
            float progress = manager.Progress(transform.position), side = manager.Lateral(transform.position);
            foreach (Racer_Detail other in manager.RegisteredRacers)
            {
                Vector3 o = other.register.transform.position;
                float ahead = manager.Progress(o) - progress, otherSide = manager.Lateral(o);
                if (other.register != this && ahead > 0f && ahead < 25f && Math.Abs(otherSide - lane) < 2.5f)
                    lane = otherSide > 0f ? -Race_Manager.LaneOffset : Race_Manager.LaneOffset;
            }
            float wanted = MathF.Atan2(lane - side, 25f) * Mathf.Rad2Deg;
            float steer = Mathf.Clamp((wanted - manager.Heading(transform.forward)) / 10f, -1f, 1f);
            input.ApplyDrive(1f, 0f, false);
            input.ApplySteer(steer);
        }
    }

    internal void LapCompleted()
    {
        if (OnLapCompleted != null) OnLapCompleted(RacerDetail);
    }

    internal void Finished()
    {
        if (OnDriverFinished != null) OnDriverFinished(RacerDetail);
        if (RacerDetail.IsPlayer && OnPlayerFinished != null) OnPlayerFinished(RacerDetail);
    }

    internal void SetWrongWay(bool value)
    {
        wrongWay = value;
        if (value && OnPlayerFacingWrongWay != null) OnPlayerFacingWrongWay();
        if (!value && OnPlayerFacingRightWay != null) OnPlayerFacingRightWay();
    }
}
