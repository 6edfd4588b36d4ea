// Stand-in for the car physics package's CarController (not available here): the base of the car's
// input components. Each physics step an enabled controller reads its input (GetInput) and keeps it
// for CarDynamics, which moves the car; the requested gear goes to the Drivetrain.
using UnityEngine;

public abstract class CarController : MonoBehaviour
{
    protected Drivetrain drivetrain;
    public float throttle, brake, steer, handbrake;
    public bool smoothInput = true;

    const float ThrottleRate = 4f;     // how fast smoothed pedals move, per second

    protected abstract void GetInput(out float throttleInput, out float brakeInput, out float steerInput, out float handbrakeInput, out float clutchInput, out bool startEngineInput, out int targetGear);

    protected virtual void Awake()
    {
        drivetrain = GetComponent<Drivetrain>();
    }

    protected virtual void FixedUpdate()
    {
        float throttleInput, brakeInput, steerInput, handbrakeInput, clutchInput;
        bool startEngineInput;
        int targetGear;
        GetInput(out throttleInput, out brakeInput, out steerInput, out handbrakeInput, out clutchInput, out startEngineInput, out targetGear);
        throttleInput = Mathf.Clamp01(throttleInput);
        brakeInput = Mathf.Clamp01(brakeInput);
        float step = smoothInput ? ThrottleRate * Time.deltaTime : 1f;
        throttle += Mathf.Clamp(throttleInput - throttle, -step, step);
        brake += Mathf.Clamp(brakeInput - brake, -step, step);
        steer = Mathf.Clamp(steerInput, -1f, 1f);
        handbrake = Mathf.Clamp01(handbrakeInput);
        drivetrain.gear = targetGear;
    }
}
