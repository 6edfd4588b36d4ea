/*
 * Drives an arena bot toward a target. Once the arena reports setup complete, it caches the input
 * controller and aims at the player's car, and it retargets to the wreck when the player is lost.
 * Each frame it turns the signed angle to the target into a steering value for the input
 * controller. A coroutine polls every 0.3 seconds to respawn the bot at sp after it falls, or to
 * reverse when it stays stuck.
 */
using UnityEngine;
using System.Collections;

public class ArenaBotAI : MonoBehaviour {
	
	private Vector3 targetHeading;
	
	private int targetwaypoint;
	
	public Transform target;
	
	private Transform t;
	
	private Drivetrain drivetrain;
	private arenaBotInputController inputController;
	
	[HideInInspector]
	public Transform sp;
	
	public float steerLockAtAngle = 180f;
	
	public float damping = 0.1f;
	
	private bool isReversing;
	
	private bool isResetting;
	
	private bool isFlipped;
	
	private float timer;
	
	private ArenaManager arena;
	#region MonoBehavior Functions
	
	void Start () {
		drivetrain = this.gameObject.GetComponent<Drivetrain>();
		StartCoroutine("CheckForStuck");
	}
	
	void OnEnable() {
		ArenaManager.OnArenaSetupComplete += OnArenaSetupComplete;
		ArenaCarController.OnPlayerLost += OnPlayerWrecked;
	}
	
	void OnDisable() {
		ArenaManager.OnArenaSetupComplete -= OnArenaSetupComplete;
		ArenaCarController.OnPlayerLost -= OnPlayerWrecked;
	}
	
	void OnArenaSetupComplete() {
		inputController = this.GetComponent<arenaBotInputController>();
		arena = GameObject.Find("Arena Manager").GetComponent<ArenaManager>();
		t = this.transform;
		target = arena.playerCar.transform;
	}
	
	void Update () {
		// target stays null until setup completes, which also keeps t and inputController from
		// being used before they are assigned.
		if(target != null) {
			Vector3 direction = target.position - t.position;
			Vector3 heading = t.forward;
			
			float angle = Vector3.Angle(direction, heading);
			Vector3 cross = Vector3.Cross(direction, heading);
			// Vector3.Angle is unsigned (0 to 180), so the sign of the cross product's y decides
			// which side the target is on.
			if(cross.y < 0) { angle = -angle; }
			
			float steer = 0.0f;
			
			steer = Mathf.InverseLerp(-steerLockAtAngle, steerLockAtAngle, angle);
			// Maps the angle to a steer value from 1 to -1: with a lock of 180, an angle of 90
			// gives InverseLerp 0.75 and steer -0.5, while an angle of 0 gives steer 0.
			steer = 1f - (steer * 2.0f);
			
			inputController.ApplyInput( steer, isReversing, isFlipped );
		}
	}
	
	#endregion
	
	#region Custom	Functions	
	void OnPlayerWrecked(GameObject wreck) {
		target = wreck.transform;
	}
	
	IEnumerator CheckForStuck() {
		while(enabled) {
			yield return new WaitForSeconds(0.3f);
			isFlipped = isUpsideDown();
			if(isFalling()) {
				if(!isResetting) {
					StartCoroutine("ResetCar");
				}
			} else {
				if(isStuck()) {
					// The timer only grows while the bot is stuck and resets otherwise, so it has
					// to stay stuck across several polls before reversing.
					timer += Time.deltaTime * 3.8f;
					if(timer > 1f && !isReversing) {
						StartCoroutine("ReverseManoeuvre");
					}
				} else {
					timer = 0f;
				}
			}
		}
	}
	
	IEnumerator ReverseManoeuvre() {
		isReversing = true;
		inputController.EngageReverse();
		yield return new WaitForSeconds(1.4f);
		inputController.StopCar();
		// Waits for the car to slow down before clearing isReversing, so the stuck check cannot
		// restart the manoeuvre at once.
		while(drivetrain.velo > 0.5f) {
			yield return null;
		}
		isReversing = false;
		timer = 0f;
	}
	
	IEnumerator ResetCar() {
		isResetting = true;
		yield return new WaitForSeconds(0.1f);
		transform.rotation = sp.rotation;
		transform.position = sp.position;
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		// isResetting stays true for this second so later falling polls do not start another
		// reset.
		yield return new WaitForSeconds(1f);
		timer = 0f;
		isResetting = false;
	}
	
	bool isStuck() {
		bool stuck = false;
		if(drivetrain.velo < 1.0f && drivetrain.rpm > 3000) {
			stuck = true;
		}
		return stuck;
	}
	
	bool isFalling() {
		bool falling = false;
		if(this.transform.position.y < -23f) {
			falling = true;
		}
		return falling;
	}
	
	bool isUpsideDown() {
		bool upsideDown = false;
		float z = this.transform.rotation.eulerAngles.z;
		// A roll of more than 60 degrees either way counts as flipped.
		if(z > 60 && z < 300) {
			upsideDown = true;
		}
		return upsideDown;
	}
	#endregion
}
