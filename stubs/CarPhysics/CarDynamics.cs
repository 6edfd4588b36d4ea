// Stand-in for the car physics package's CarDynamics (not available here): a plain model of a car on
// flat ground. Each physics step the enabled CarController's input, the Drivetrain's force, the
// Rigidbody's mass and drag, air and rolling resistance and the brakes set the car's speed along its
// heading; steering turns the heading and the velocity with it (within the tyres' grip). A car's
// outline is a capsule round its axis. Cars that touch are a plain rigid body each in the plane: the
// impulse acts at the contact point, so a hit off a car's centre line spins it, and the sideways
// velocity and spin a hit gives die away with the tyres' grip. Contacts are reported as Unity does:
// OnTriggerEnter on the panel trigger nearest the contact, then OnCollisionEnter with the relative
// velocity, to both cars; they are pushed apart.
using System;
using System.Collections.Generic;
using System.Linq;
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
    const float HalfAxis = 1f, Radius = 1f, Restitution = 0.3f;   // the capsule: 4 m long, 2 m wide
    const float Inertia = 2f;                             // yaw moment of inertia over mass, m^2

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
        float v = Vector3.Dot(body.velocity, t.forward), side = Vector3.Dot(body.velocity, t.right);
        drivetrain.velo = v;
        float engine = drivetrain.DriveForce(throttle, m, grip);
        float resist = m * body.drag * v + AirDrag * v * Math.Abs(v) + (Math.Abs(v) > 0.05f ? Math.Sign(v) * Rolling * m * Gravity : 0f);
        float nv = v + (engine - resist) / m * dt;
        if (engine == 0f && nv * v < 0f) nv = 0f;
        float stop = (brake + handbrake * 0.5f) * brakeForce / m * dt;
        nv = nv > 0f ? Math.Max(nv - stop, 0f) : Math.Min(nv + stop, 0f);

        float yawRate = nv * MathF.Tan(steer * steerLock * Mathf.Deg2Rad) / Wheelbase;
        float maxYaw = grip * Gravity / Math.Max(Math.Abs(nv), 1f);
        float steerYaw = Mathf.Clamp(yawRate, -maxYaw, maxYaw);
        // a hit's sideways slide and spin: the tyres' grip brings them to rest
        side = Settle(side, grip * Gravity * dt);
        float spin = Settle(body.angularVelocity.y, grip * Gravity * Wheelbase / 2f / Inertia * dt);
        body.velocity = Quaternion.Euler(0f, steerYaw * dt * Mathf.Rad2Deg, 0f) * (t.forward * nv + t.right * side);
        body.angularVelocity = new Vector3(0f, spin, 0f);
        t.Rotate(0f, (steerYaw + spin) * dt * Mathf.Rad2Deg, 0f);
        t.position += body.velocity * dt;
        drivetrain.velo = nv;

        cars.RemoveAll(c => c == null);
        foreach (CarDynamics other in cars.ToArray())
            if (other != this && GetInstanceID() < other.GetInstanceID()) Contact(other);
    }

    static float Settle(float x, float step) { return Math.Sign(x) * Math.Max(Math.Abs(x) - step, 0f); }

    Collider Hull { get { return GetComponent<Collider>(); } }
    bool Solid { get { Collider c = Hull; return c != null && c.enabled && !c.isTrigger && gameObject.activeInHierarchy; } }

    // a point on the ground: at s along the car's axis, or the axis' point nearest p
    Vector3 Axis(float s)
    {
        Vector3 p = transform.position + transform.forward * s;
        p.y = 0f;
        return p;
    }
    Vector3 Nearest(Vector3 p) { return Axis(Mathf.Clamp(Vector3.Dot(p - Axis(0f), transform.forward), -HalfAxis, HalfAxis)); }

    Vector3 PointVelocity(Vector3 r) { return body.velocity + Vector3.Cross(body.angularVelocity, r); }

    void Contact(CarDynamics other)
    {
        // cars whose centres are further apart than two car lengths cannot touch
        if (Vector3.Distance(Axis(0f), other.Axis(0f)) > 2f * (HalfAxis + Radius) + 0.1f)
        {
            touching.Remove(other);
            return;
        }
        // the nearest points of the two axes: an end of one axis and the other axis' point nearest it
        var pairs = new List<(Vector3 a, Vector3 b)>();
        foreach (float s in new[] { -HalfAxis, HalfAxis })
        {
            pairs.Add((Axis(s), other.Nearest(Axis(s))));
            pairs.Add((Nearest(other.Axis(s)), other.Axis(s)));
        }
        var (pa, pb) = pairs.OrderBy(p => Vector3.Distance(p.a, p.b)).First();
        Vector3 d = pb - pa;
        float dist = d.magnitude;
        if (!Solid || !other.Solid || dist > 2f * Radius + 0.1f)
        {
            touching.Remove(other);
            return;
        }
        if (dist >= 2f * Radius) return;
        Vector3 n = dist > 0.001f ? d / dist : (other.Axis(0f) - Axis(0f)).normalized;
        if (n == Vector3.zero) n = transform.forward;
        float push = (2f * Radius - dist) / 2f;
        transform.position -= n * push;
        other.transform.position += n * push;

        Vector3 point = (pa + pb) / 2f, ra = point - Axis(0f), rb = point - other.Axis(0f);
        Vector3 relative = body.velocity - other.body.velocity;
        float closing = Vector3.Dot(PointVelocity(ra) - other.PointVelocity(rb), n);
        if (closing > 0f)
        {
            float ka = Vector3.Cross(ra, n).y, kb = Vector3.Cross(rb, n).y;
            float j = (1f + Restitution) * closing
                / (1f / body.mass + 1f / other.body.mass + ka * ka / (body.mass * Inertia) + kb * kb / (other.body.mass * Inertia));
            body.velocity -= n * (j / body.mass);
            other.body.velocity += n * (j / other.body.mass);
            body.angularVelocity -= Vector3.up * (ka * j / (body.mass * Inertia));
            other.body.angularVelocity += Vector3.up * (kb * j / (other.body.mass * Inertia));
        }
        if (!touching.Add(other)) return;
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
