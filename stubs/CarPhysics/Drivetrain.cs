// Stand-in for the car physics package's Drivetrain (not available here): the engine's power and
// torque, the gearbox (gear 0 reverse, 1 neutral, 2.. forward; automatic picks the forward gear by
// speed) and the readings the game shows (velo in m/s, rpm). CarDynamics turns it into motion.
using System;
using UnityEngine;

public class Drivetrain : MonoBehaviour
{
    public float maxPower = 300f;          // kW
    public float maxTorque = 400f;         // Nm at the crank
    public int gear = 1;
    public int neutral = 1;
    public bool automatic = true;
    public float velo;                     // forward speed, m/s (negative backwards)
    public float rpm;

    const int ForwardGears = 6;
    const float GearTopSpeed = 14f;        // m/s each gear adds to the one below
    const float IdleRpm = 900f, MaxRpm = 7500f;
    const float TorqueToForce = 30f;       // overall gearing over wheel radius, 1/m

    // top speed of the current forward gear (m/s); reverse is held to one gear's worth
    float GearSpeed { get { return gear < neutral ? GearTopSpeed * 0.6f : GearTopSpeed * (gear - neutral); } }

    // drive force (N, along the car) for this throttle at the current speed, and the rpm it gives
    public float DriveForce(float throttle, float mass, float grip)
    {
        if (automatic && gear > neutral || automatic && gear == neutral && throttle > 0f)
            gear = neutral + Math.Clamp((int)MathF.Ceiling(Math.Max(velo, 0.1f) / GearTopSpeed), 1, ForwardGears);
        if (gear == neutral)
        {
            rpm = IdleRpm + (MaxRpm - IdleRpm) * 0.5f * throttle;
            return 0f;
        }
        float speed = Math.Abs(velo);
        rpm = Math.Max(IdleRpm, MaxRpm * speed / GearSpeed);
        if (speed < 1f && throttle > 0f) rpm = Math.Max(rpm, IdleRpm + (MaxRpm - IdleRpm) * 0.8f * throttle);   // wheelspin at a standstill
        if (rpm >= MaxRpm)
        {
            rpm = MaxRpm;
            return 0f;
        }
        float force = throttle * Math.Min(Math.Min(maxPower * 1000f / Math.Max(speed, 1f), maxTorque * TorqueToForce), grip * mass * 9.81f);
        return gear < neutral ? -force : force;
    }
}
