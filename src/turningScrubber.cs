/*
 * Sets the public brakeInput to 0.05 whenever drivetrain.velo exceeds the converted minSpeed, and
 * to 0 otherwise.
 */
using UnityEngine;

public class turningScrubber : MonoBehaviour {
	
	private Drivetrain drivetrain;
	public float brakeInput;
	public float minSpeed;

	private float speedFactor = 3.35f;
	private float factoredMinSpeed;
	
	void Start () {
		drivetrain = gameObject.GetComponent(typeof(Drivetrain)) as Drivetrain;
		// Converts minSpeed to the drivetrain's units. A minSpeed of 80 gives about 23.9.
		factoredMinSpeed= minSpeed / speedFactor;
	}

	void Update () {

		if (drivetrain.velo > factoredMinSpeed) {
			brakeInput = 0.05f;
		}
		else {
			brakeInput = 0.0f;
		}

	}
}
