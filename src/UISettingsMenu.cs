/*
 * Runs the settings screen. It keeps the player's options in public fields and keeps their ON/OFF
 * labels in step on each toggle. Sound and game-services changes are broadcast through static
 * events so listeners can react without a reference to the menu. Opening refreshes every label,
 * resets the scroll position and hides the second grid row. Closing saves through gm.prefs.
 */
using UnityEngine;
using System.Collections.Generic;

public class UISettingsMenu : UIbaseclass {
	public delegate void eventHandler(bool state);
	public static event eventHandler onSoundStateChange;
	public static event eventHandler onGamecenterStateChange;
	[HideInInspector]
	public controlscheme controlScheme;
	public UISlider steeringSlider;
	public float steeringMax = 2f, steeringMin = 0.5f;
	public UILabel gasPedalLabel, musicLabel, soundLabel, controls;
	public UILabel reverseLookbackLabel, gamecenterLabel, cloudSavingLabel, lastSaveLabel;
	
	[HideInInspector]
	public bool gasPedalActive, sound = true, music = true, reverseLookback = true, gameServices = true;

	public UIScrollView slidingMenu;
	public UIGrid grid;
	public List<GameObject> items;
	public UILabel gameServicesHeadingLabel;
	public UISprite gameServicesIconSprite;

	/// <summary>
	/// Maps the slider's 0..1 range onto steeringMin..steeringMax; with the defaults, 0.5 gives
	/// 1.25.
	/// </summary>
	public float getSteeringSetting() {
		return Mathf.Lerp(steeringMin, steeringMax, steeringSlider.value);
	}
	
	public override void Open () {
		NGUITools.SetActive(gameObject, true);
		refresh();

		slidingMenu.ResetPosition();
		slidingMenu.transform.localPosition = new Vector3(0,0,0);

		gameServicesHeadingLabel.text = "Play Game Services";
		gameServicesIconSprite.spriteName = "options icon - playGameServices";


		// Hides the second entry and repositions the grid so the rows below it close the gap.
		items[1].SetActive(false);
		grid.Reposition();
	}
	
	public override void Close () {
		NGUITools.SetActive(gameObject, false);
		gm.prefs.SaveGame();
	}
	
	public void refresh () {
		if (gasPedalActive) gasPedalLabel.text = "ON";
		else gasPedalLabel.text = "AUTO";
		
		if (sound) soundLabel.text = "ON";
		else soundLabel.text = "OFF";
		
		if (music) musicLabel.text =  "OFF";
		else musicLabel.text = "ON";
		
		if (reverseLookback) reverseLookbackLabel.text = "OFF";
		else reverseLookbackLabel.text = "ON";

		refreshControlScheme();
		
		if (gameServices) gamecenterLabel.text = "ON";
		else gamecenterLabel.text = "OFF";
	}
	
	void refreshControlScheme() {
		switch (controlScheme) {
		case controlscheme.tiltSteering:
			controls.text = "TILT ON";
			break;
		case controlscheme.touchSteering:
			controls.text = "TILT OFF";
			break;
		}
	}
	
	/// <summary>
	/// Subscribers receive the new sound state. The null check covers the case of no subscribers.
	/// </summary>
	public void updateSoundEvent () {
		if (onSoundStateChange != null) onSoundStateChange(sound);
	}
	
	public void updateGamecenterEvent () {
		if (onGamecenterStateChange != null) onGamecenterStateChange(gameServices);
	} 
	
	void onSteeringSlider(float Value) {	
	}
	
	public void OnGasPedalButton () {
		if (gasPedalActive) {
			gasPedalActive = false;
			gasPedalLabel.text = "AUTO";	
		} else {
			gasPedalActive = true;
			gasPedalLabel.text = "ON";
		}
	}

	/* sound -------------------------------------------------*/

	public void onSoundButton () {
		if (sound) {
			sound = false;
			soundLabel.text = "OFF";
		} else {
			sound = true;
			soundLabel.text = "ON";
		}
		updateSoundEvent();
	}
	
	
	public void onMusicButton () {
		if (music) {
			music = false;
			musicLabel.text = "ON";
			gm.PlayMusic();
		} else {
			music = true;
			musicLabel.text = "OFF";
			gm.StopMusic(0f);
		}
	}
	
	/* controls ------------------------------------------------*/
	
	public void onReverseLookbackButton () {
		if (reverseLookback) {
			reverseLookback = false;
			reverseLookbackLabel.text = "ON";
		} else {
			reverseLookback = true;
			reverseLookbackLabel.text = "OFF";
		}
	}
	
	/// <summary>
	/// Steps to the next enum value and wraps past touchSteering back to tiltSteering. This depends
	/// on touchSteering being the last value in controlscheme.
	/// </summary>
	public void onControlsButton () {
		controlScheme = controlScheme + 1;
		if (controlScheme > controlscheme.touchSteering) controlScheme = controlscheme.tiltSteering;
		refreshControlScheme();
	}
	
	/* gamecenter -------------------------------*/

	public void onGamecenterButton () {
		if (gameServices) {
			gameServices = false;
			gamecenterLabel.text = "OFF";
		} else {
			gameServices = true;
			gamecenterLabel.text = "ON";
			// Login is requested only when the option is switched on.
			GameServices.Instance.Login();
		}
		updateGamecenterEvent();
	}
	
	public void OnCloudSavingButton () {
	}
	
	public void OnRestorePurchasesBtn() {
		PurchaseManager.Instance.RequestRestorePurchases();
	}

	/* home -------------------------*/

	public void onHomeButton () {
		Close();
	}
}
