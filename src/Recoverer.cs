/*
 * Polls the car every 0.3 seconds and moves it back to the nearest point from Racer_Register when
 * it is out of height bounds, too fast, stuck or rolled over. Out-of-bounds and overspeed cases
 * reset at once, while stuck and upside-down cases feed a timer that starts a reset only after it
 * passes 1. The isResetting flag is shared by the polling loop and ResetCar, so a second reset
 * cannot start while one runs. ResetCar switches damage off around the move.
 */
using UnityEngine;
using System.Collections;

public class Recoverer : MonoBehaviour
{
	private Drivetrain drivetrain;
	private Racer_Register RaceRegister;
	private float timer;
	public carDamage damageController;
	private bool isResetting = false;

	private void Start () {
		RaceRegister = gameObject.GetComponent(typeof(Racer_Register)) as Racer_Register;
		drivetrain = gameObject.GetComponent(typeof(Drivetrain)) as Drivetrain;
		StartCoroutine("CheckForStuck");
	}

	private IEnumerator CheckForStuck () {
		while (enabled) {
			yield return new WaitForSeconds(0.3f);
			// Time.deltaTime is the last frame's length, not the 0.3 s wait. At 60 fps a stuck car
			// adds about 0.058 per poll, so it needs 18 polls (about 5.4 s) to pass 1.
			float dt = Time.deltaTime;

			bool stuck = isStuck();
			bool upsideDown = isUpsideDown();

			// These cases skip the timer and reset on the first poll that sees them.
			if (isFalling() || isFlying() || isTooFast()) {
				if (!isResetting) {
					StartCoroutine("ResetCar");
				}
			}
			else if (stuck || upsideDown) {
				// The two conditions add separately, so a car that is both stuck and upside down
				// gains 5.5 × deltaTime per poll.
				if (stuck) {
					timer += dt * 3.5f;
				}

				if (upsideDown) {
					timer += dt * 2f;
				}

				if (timer > 1f && !isResetting) {
					StartCoroutine("ResetCar");
				}
			}
			else {
				// Any normal poll clears the timer, so stuck or upside-down time must be
				// continuous to trigger a reset.
				timer = 0.0f;
			}
		}
	}

	private bool isStuck ()
	{
		bool stuck = false;

		// High revs with almost no speed, such as wheels spinning against a wall.
		if (drivetrain.velo < 2.5f && drivetrain.rpm > 5000f) {
			stuck = true;
		}

		return stuck;
	}

	private bool isUpsideDown ()
	{
		bool upsideDown = false;

		float rotZAngle = transform.rotation.eulerAngles.z;

		// Angles within 60 degrees of level (0–60 or 300–360) count as upright, and anything
		// between counts as rolled over.
		if (rotZAngle > 60f && rotZAngle < 300f) {
			upsideDown = true;
		}

		return upsideDown;
	}

	private bool isFlying ()
	{
		bool flying = false;

		if (transform.position.y > 5f) {
			flying = true;
		}

		return flying;
	}
	private bool isFalling ()
	{
		bool falling = false;

		if (transform.position.y < -15f) {
			falling = true;
		}

		return falling;
	}

	private bool isTooFast ()
	{
		bool tooFast = false;

		if (drivetrain.velo > 120f) {
			tooFast = true;
		}

		return tooFast;
	}

	private IEnumerator ResetCar () {
		isResetting = true;
		if (damageController != null) {
			damageController.Deactivate();
		}

		// Damage is already off before the car is moved, so the jump cannot register as a
		// collision hit.
		yield return new WaitForSeconds(0.1f);

		Transform nearestPoint = RaceRegister.GetClosestPoint();
		transform.rotation = nearestPoint.rotation;
		transform.position = nearestPoint.position;
		// The small up and right offset keeps the car from being placed exactly on the point.
		transform.position += Vector3.up * 0.1f;
		transform.position += Vector3.right * 0.1f;
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;

		// Damage stays off for one more second. The timer is cleared and the flag released last,
		// so a new reset can only follow a finished one.
		yield return new WaitForSeconds(1f);
		if (damageController != null) {
			damageController.Activate();
		}
		timer = 0f;
		isResetting = false;
	}
}
