// Stand-in for the car physics package's CarDynamics (not available here): a plain model of a car on
// flat ground. Each physics step the enabled CarController's input, the Drivetrain's force, the
// Rigidbody's mass and drag, air and rolling resistance and the brakes set the car's speed along its
// heading; steering turns the heading (within the tyres' grip). Cars that come within reach of each
// other touch as Unity reports it: OnTriggerEnter on the panel trigger nearest the contact, then
// OnCollisionEnter with the relative velocity, to both cars; they are pushed apart.
using System;
using System.Collections.Generic;
using UnityEngine;

public class CarDynamics : MonoBehaviour
{
    public enum Tires { touring, sport, supersport, competition }   // in order of grip

    public Tires frontTire = Tires.sport, rearTire = Tires.sport;
    public Skidmarks skidmarks;

    private float grip, steerLock, brakeForce;
    private Drivetrain drivetrain;
    private Axles axles;
    private Rigidbody body;
    private HashSet<CarDynamics> touching;
    private static readonly List<CarDynamics> cars = new List<CarDynamics>();

    const float Gravity = 9.81f, Wheelbase = 2.7f, WheelRadius = 0.33f;
    const float AirDrag = 0.5f, Rolling = 0.015f;        // N per (m/s)^2; share of weight
    const float ContactRadius = 2.5f, Restitution = 0.3f;

    void Awake()
    {
        drivetrain = GetComponent<Drivetrain>();
        axles = GetComponent<Axles>();
        body = GetComponent<Rigidbody>();
        SetWheelsParams();
    }

    void OnEnable()
    {
        touching = new HashSet<CarDynamics>();
        cars.Add(this);
    }

    void OnDisable()
    {
        cars.Remove(this);
    }

    // takes the axles' and tyres' settings into the wheels: steering lock, grip, brake force
    public void SetWheelsParams()
    {
        steerLock = axles.frontAxle.maxSteeringAngle;
        grip = (TyreGrip(frontTire, axles.frontAxle.tyrePressure) + TyreGrip(rearTire, axles.rearAxle.tyrePressure)) / 2f;
        brakeForce = 2f * (axles.frontAxle.brakeFrictionTorque + axles.rearAxle.brakeFrictionTorque) / WheelRadius;
    }

    static float TyreGrip(Tires tire, float pressure)
    {
        return (0.9f + 0.1f * (int)tire) * Mathf.Clamp(1f - Math.Abs(pressure - 200f) / 1000f, 0.8f, 1f);
    }

    void FixedUpdate()
    {
        CarController input = null;
        foreach (CarController c in GetComponents<CarController>())
            if (c.enabled && input == null) input = c;
        float throttle = input == null ? 0f : input.throttle, brake = input == null ? 0f : input.brake;
        float steer = input == null ? 0f : input.steer, handbrake = input == null ? 0f : input.handbrake;

        float dt = Time.deltaTime, m = body.mass;
        Transform t = transform;
        float v = Vector3.Dot(body.velocity, t.forward);
        drivetrain.velo = v;
        float engine = drivetrain.DriveForce(throttle, m, grip);
        float resist = m * body.drag * v + AirDrag * v * Math.Abs(v) + (Math.Abs(v) > 0.05f ? Math.Sign(v) * Rolling * m * Gravity : 0f);
        float nv = v + (engine - resist) / m * dt;
        if (engine == 0f && nv * v < 0f) nv = 0f;
        float stop = (brake + handbrake * 0.5f) * brakeForce / m * dt;
        nv = nv > 0f ? Math.Max(nv - stop, 0f) : Math.Min(nv + stop, 0f);

        float yawRate = nv * MathF.Tan(steer * steerLock * Mathf.Deg2Rad) / Wheelbase;
        float maxYaw = grip * Gravity / Math.Max(Math.Abs(nv), 1f);
        t.Rotate(0f, Mathf.Clamp(yawRate, -maxYaw, maxYaw) * dt * Mathf.Rad2Deg, 0f);
        t.position += t.forward * (nv * dt);
        body.velocity = t.forward * nv;
        drivetrain.velo = nv;

        cars.RemoveAll(c => c == null);
        foreach (CarDynamics other in cars.ToArray())
            if (other != this && GetInstanceID() < other.GetInstanceID()) Contact(other);
    }

    Collider Hull { get { return GetComponent<Collider>(); } }
    bool Solid { get { Collider c = Hull; return c != null && c.enabled && !c.isTrigger && gameObject.activeInHierarchy; } }

    void Contact(CarDynamics other)
    {
        Vector3 d = other.transform.position - transform.position;
        d.y = 0f;
        float dist = d.magnitude;
        if (!Solid || !other.Solid || dist > ContactRadius + 0.5f)
        {
            touching.Remove(other);
            return;
        }
        if (dist >= ContactRadius) return;
        Vector3 n = dist > 0.001f ? d / dist : transform.forward;
        float push = (ContactRadius - dist) / 2f;
        transform.position -= n * push;
        other.transform.position += n * push;

        Vector3 relative = body.velocity - other.body.velocity;
        float closing = Vector3.Dot(relative, n);
        if (closing > 0f)
        {
            float j = (1f + Restitution) * closing / (1f / body.mass + 1f / other.body.mass);
            body.velocity -= n * (j / body.mass);
            other.body.velocity += n * (j / other.body.mass);
        }
        if (!touching.Add(other)) return;
        Vector3 point = transform.position + n * (ContactRadius / 2f);
        HitPanel(point, other.Hull);
        other.HitPanel(point, Hull);
        gameObject.SendMessage("OnCollisionEnter", new Collision { relativeVelocity = relative, collider = other.Hull, contacts = new[] { new ContactPoint { point = point, normal = -n } } }, SendMessageOptions.DontRequireReceiver);
        other.gameObject.SendMessage("OnCollisionEnter", new Collision { relativeVelocity = -relative, collider = Hull, contacts = new[] { new ContactPoint { point = point, normal = n } } }, SendMessageOptions.DontRequireReceiver);
    }

    // the car's panel trigger nearest the contact point is entered by the other car
    void HitPanel(Vector3 point, Collider by)
    {
        Collider nearest = null;
        foreach (Collider c in GetComponentsInChildren<Collider>())
            if (c.isTrigger && (nearest == null || Vector3.Distance(c.transform.position, point) < Vector3.Distance(nearest.transform.position, point)))
                nearest = c;
        if (nearest != null) nearest.gameObject.SendMessage("OnTriggerEnter", by, SendMessageOptions.DontRequireReceiver);
    }
}
