// Stand-in for the car physics package's Axles (not available here): the front and rear axle
// settings. CarDynamics.SetWheelsParams reads the steering lock, tyre pressures and brake torques;
// the suspension values are kept as set (the plain model has no suspension).
using System;

public class Axles : UnityEngine.MonoBehaviour
{
    public Axle frontAxle = new Axle();
    public Axle rearAxle = new Axle();
}

[Serializable]
public class Axle
{
    public float maxSteeringAngle = 30f;       // degrees of wheel lock at full steer
    public float tyrePressure = 200f;          // kPa; grip falls off away from 200
    public float brakeFrictionTorque = 1500f;  // Nm per wheel
    public float suspensionTravel = 0.2f, suspensionRate = 30000f, bumpRate = 2500f, reboundRate = 2500f;
    public float fastBumpRate = 1500f, fastReboundRate = 1500f, antiRollBarRate = 10000f;
}
