/*
 * Spins a TBOrbit camera slowly by adding orbitRate to IdealYaw every frame while active. The spin
 * pauses for a cooldown when another script changes the yaw or when gesture listening toggles off.
 * Update spots outside changes by comparing IdealYaw with the value it wrote last. The
 * PauseCooldown coroutine sets isPaused and isCooldownRunning, and each method that stops it
 * resets isCooldownRunning itself.
 */
using UnityEngine;
using System.Collections;

public class camAutoOrbit : MonoBehaviour {

	public TBOrbit cam;
	public float orbitRate = 0.1f;
	private float cooldown = 5f;
	
	public bool isActive;
	private bool isCooldownRunning;
	private bool isPaused;

	private float lastIdealYaw;

	void Start() {
		lastIdealYaw = cam.IdealYaw;
	}
	
	void OnEnable() {
		UIGestureListeningControl.OnChangeState += OnChangeState;
	}

	void OnDisable() {
		UIGestureListeningControl.OnChangeState -= OnChangeState;
		StopCoroutine("PauseCooldown");
		isCooldownRunning = false;
		isPaused = false;
	}

	/// <summary>
	/// A true state cancels a running cooldown without clearing isPaused, so the spin stays paused
	/// until a false state starts a fresh cooldown.
	/// </summary>
	void OnChangeState(bool state) {
		if(state) {
			//pause
			if(isCooldownRunning) {
				StopCoroutine("PauseCooldown");
				isCooldownRunning = false;
			}
		}
		else {
			//resume
			if(!isCooldownRunning)
			   StartCoroutine("PauseCooldown");
		}
	}

	/// <summary>
	/// Stores the cooldown length for later pauses and cancels any current pause, so orbiting
	/// resumes on the next frame.
	/// </summary>
	public void activeWithCooldown(float cd) {
		cooldown = cd;
		
		isActive = true;
		isPaused = false;
		
		StopCoroutine("PauseCooldown");
		isCooldownRunning = false;		
	}

	public void deactivate() {
		isActive = false;
		isPaused = false;
		StopCoroutine("PauseCooldown");
		isCooldownRunning = false;
	}
	
	void Update() {
		if(isActive && !isPaused) {
			// A difference means another script moved the yaw since last frame. The rate is still
			// added on this frame, because the coroutine has only set isPaused by the time the
			// next line runs.
			if(lastIdealYaw != cam.IdealYaw) {				
				if(!isCooldownRunning) {
					StartCoroutine("PauseCooldown");
				}
			}
			
			cam.IdealYaw += orbitRate;
			
			lastIdealYaw = cam.IdealYaw;
		}
	}
	
	
	IEnumerator PauseCooldown() {
		isCooldownRunning = true;
		isPaused = true;
		yield return new WaitForSeconds(cooldown);
		isPaused = false;
		isCooldownRunning = false;
	}
	
}
