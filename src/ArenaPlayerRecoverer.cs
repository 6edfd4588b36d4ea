/*
 * Checks every 0.3 s whether the car has fallen below y = -23, and puts it back on its spawn point
 * with all motion cleared. isResetting blocks a second reset during the 0.1 s delay and the 1 s
 * settle time after it.
 */
using UnityEngine;
using System.Collections;

public class ArenaPlayerRecoverer : MonoBehaviour {
	[HideInInspector] public Transform sp;
	private bool isResetting;
	
	void Start () {
		StartCoroutine ("CheckForStuck");
	}
	
	IEnumerator CheckForStuck () {
		while (enabled) {
			yield return new WaitForSeconds(0.3f);

			if (isFalling() && !isResetting) {
				StartCoroutine("ResetCar");
			}
		}
	}
	
	bool isFalling () {
		bool isFalling = false;
		
		if (transform.position.y < -23) {
			isFalling = true;
		}
		
		return isFalling;
	}

	IEnumerator ResetCar () {
		isResetting = true;
		yield return new WaitForSeconds(0.1f);
		transform.rotation = sp.rotation;
		transform.position = sp.position;
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		yield return new WaitForSeconds(1f);
		isResetting = false;
	}
}
