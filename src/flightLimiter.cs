/*
 * Caps upward rigidbody velocity at max on each physics step and leaves horizontal and downward
 * motion unchanged.
 */
using UnityEngine;

public class flightLimiter : MonoBehaviour {
	public float max = 5f;
	private Rigidbody r;

	void Start () {
		r = rigidbody;
	}

	void FixedUpdate () {

		Vector3 vel = r.velocity;
		if (vel.y > max) {
			r.velocity = new Vector3(vel.x, max, vel.z);
		}
	}
}
