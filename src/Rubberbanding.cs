/*
 * Gives a car behind the leader extra engine power and torque in proportion to the distance to the
 * leader. refreshLoop first waits until SetBaseEnginePower and SetBaseTorquePower have both
 * supplied nonzero values. It then runs every 0.1 s, either applying the bonus through
 * rubberbandFrom or, for the car in first place, restoring the base values. The bonus scales
 * linearly from minDistance to maxDistance and is capped by powerLimit and TorqueLimit.
 */
using UnityEngine;
using System.Collections;

public class Rubberbanding : MonoBehaviour
{
	private Drivetrain drivetrain;
	private Racer_Register RaceRegister;
	private Race_Manager raceManager;
	private float baseEnginePower;
	private float baseTorquePower;
	public float minDistance = 20;
	public float maxDistance = 200;
	public float maxPowerBonus = 10f;
	public float powerLimit = 700f;
	public float maxTorqueBonus = 10f;
	public float TorqueLimit = 700f;

	private void Start ()
	{
		GameObject RaceManagerObject = GameObject.FindWithTag("raceManager");
		raceManager = RaceManagerObject.GetComponent(typeof(Race_Manager)) as Race_Manager;
		RaceRegister = gameObject.GetComponent(typeof(Racer_Register)) as Racer_Register;
		drivetrain = gameObject.GetComponent(typeof(Drivetrain)) as Drivetrain;
		StartCoroutine("refreshLoop");

		// The coroutine yields before it reads minDistance, so this clamp still takes effect.
		if (minDistance < 0f) {
			minDistance = 0f;
		}
	}

	private IEnumerator refreshLoop () {
		// Zero means a base value has not been set yet, so the loop polls every frame until both
		// are nonzero.
		while (baseEnginePower == 0f || baseTorquePower == 0f) {
			Debug.Log("rubberbanding waiting to receive base settings from car...");
			yield return null;
		}

		while (enabled) {
			yield return new WaitForSeconds(0.1f);

			// A standing above 1 means the car is not leading, so it gets a bonus. The leader gets
			// its base values back.
			if (RaceRegister.RacerDetail.RacerStanding > 1f) {
				rubberbandFrom(getDistFromLeader());
			}
			else {
				drivetrain.maxPower = baseEnginePower;
				drivetrain.maxTorque = baseTorquePower;
			}
		}
	}

	private void rubberbandFrom(float distFromLeader) {

		// With the defaults 20 and 200, a gap of 110 gives t = 0.5 and +5 power and torque. Gaps
		// under 20 become 0, which InverseLerp maps to t = 0, and gaps over 200 give t = 1.
		float clampedDistance = distFromLeader;
		if (distFromLeader > maxDistance) {
			clampedDistance = maxDistance;
		}
		if (distFromLeader < minDistance) {
			clampedDistance = 0f;
		}

		float t = Mathf.InverseLerp(minDistance, maxDistance, clampedDistance);

		// t = 0 - 1

		// power
		float extraPower = maxPowerBonus * t;
		float enginePower = baseEnginePower + extraPower;
		// The cap applies to the total, so a base value already above powerLimit is lowered to it.
		if (enginePower > powerLimit) {
			enginePower = powerLimit;
		}

		drivetrain.maxPower = enginePower;

		// torque
		float extraTorque = maxTorqueBonus * t;
		float torque = baseTorquePower + extraTorque;
		if (torque > TorqueLimit) {
			torque = TorqueLimit;
		}
		drivetrain.maxTorque = torque;
	}

	/// <summary>
	/// Difference of race distances: how far this car is behind RegisteredRacers[0], so a trailing
	/// car gets 0 or more.
	/// </summary>
	float getDistFromLeader()
	{
		float leaderDist = raceManager.RegisteredRacers[0].RacerDistance;
		float playerDist = RaceRegister.RacerDetail.RacerDistance;
		return leaderDist - playerDist;
	}

	/// <summary>
	/// Must receive a nonzero value before refreshLoop leaves its waiting loop.
	/// </summary>
	public void SetBaseEnginePower (float enginePower) {
		baseEnginePower = enginePower;
	}

	public void SetBaseTorquePower (float torquePower) {
		baseTorquePower = torquePower;
	}
}
