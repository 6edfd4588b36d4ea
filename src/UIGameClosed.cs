/*
 * Popup for a closed game. It closes the pause menu when shown, closes itself when a loading
 * screen starts, and its exit button leaves the current race.
 */
using UnityEngine;

public class UIGameClosed : UIbaseclass {
	
	void OnEnable() {
		gm.loading.onLoadingScreen += onLoadingScreen;
		if (gm.pauseMenu.gameObject.activeInHierarchy)
			gm.pauseMenu.Close();
		
	}
	
	
	void OnDisable() {
		// Pairs with the subscription in OnEnable, so repeated show and hide cycles do not stack
		// handlers.
		gm.loading.onLoadingScreen -= onLoadingScreen;
		
	}
	
	void onLoadingScreen() {
		Close();
	}
	
	public void onExitButton() {
		
		if (gm.multiplayerResults.gameObject.activeInHierarchy)
			gm.multiplayerResults.Close();
		
		if (gm.raceMode == RaceType.qualify)
			gm.LeaveSoloRace();
		else
			gm.multiplayer.LeaveRace();
		
		
	}
	
}
