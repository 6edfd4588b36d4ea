/*
 * Controls the track audio with iTween: Awake starts a tween chosen by race mode, another tween
 * starts when the player finishes, and pausing sets the volume directly.
 */
using UnityEngine;
using RacingGameKit;

public class trackSoundController : MonoBehaviour {
	
	private gameManager gm;
	
	void Awake() {
		// Needs the Game Manager object to exist already when Awake runs.
		gm = GameObject.Find ("Game Manager").GetComponent<gameManager>();
		
		if(gm.raceMode == RaceType.qualify || gm.raceMode == RaceType.practice) {
			iTweenExtensions.AudioTo(gameObject, 0f, 1f, 0f, 0f);
		}
		else {
			iTweenExtensions.AudioFrom(gameObject, 0f, 1f, 1f, 0f);
		}
	}
	
	void OnEnable() {
		Racer_Register.OnPlayerFinished += OnPlayerFinished;
		gameManager.OnRacePause += OnRacePause;
	}
	
	void OnDisable() {
		Racer_Register.OnPlayerFinished -= OnPlayerFinished;
		gameManager.OnRacePause -= OnRacePause;
	}
	
	void OnPlayerFinished(Racer_Detail driver) {
		iTweenExtensions.AudioTo(gameObject, 0f, 1f, 2f, 0f);
	}
	
	void OnRacePause(bool state) {
		//if we are not in qualify mode
		if(gm.raceMode != RaceType.qualify) {
			if(state) {
				//pause
				audio.volume = 0f;
			}
			else {
				//resume
				audio.volume = 1f;
			}
		}
	}
}
