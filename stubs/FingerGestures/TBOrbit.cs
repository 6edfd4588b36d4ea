// Stand-in for FingerGestures' TBOrbit (orbit-camera toolbox script, not available here): holds
// the ideal yaw, pitch and distance with their lower limits, and each frame moves the current
// Yaw/Pitch/Distance towards them. Nothing is rendered, so no camera is placed.
using UnityEngine;

public class TBOrbit : MonoBehaviour
{
	public float minPitch = -20f;
	public float minDistance = 1f;
	private const float Smoothing = 10f;

	private float idealYaw, idealPitch, idealDistance = 10f;

	public float Yaw { get; set; }
	public float Pitch { get; set; }
	public float Distance { get; set; } = 10f;

	public float IdealYaw
	{
		get { return idealYaw; }
		set { idealYaw = value; }
	}

	public float IdealPitch
	{
		get { return idealPitch; }
		set { idealPitch = Mathf.Max(minPitch, value); }
	}

	public float IdealDistance
	{
		get { return idealDistance; }
		set { idealDistance = Mathf.Max(minDistance, value); }
	}

	void LateUpdate()
	{
		float t = Mathf.Clamp01(Smoothing * Time.deltaTime);
		Yaw = Mathf.Lerp(Yaw, idealYaw, t);
		Pitch = Mathf.Lerp(Pitch, idealPitch, t);
		Distance = Mathf.Lerp(Distance, idealDistance, t);
	}
}
