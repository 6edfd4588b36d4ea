/*
 * Shows the in-race pause menu, hiding the HUD, damage meter and widget panels through their alpha
 * values while it is open and restoring them on close. The help overlay swaps this: the HUD panels
 * come back and the pause panel fades out until help closes. While enabled, it listens for the
 * loading screen's onLoadingScreen event so that a race transition closes it and resets time
 * scale.
 */
using UnityEngine;

public class UIPauseMenu : MonoBehaviour {
	public gameManager gm;
	public UIPanel panel;
	
	public void Open() {
		NGUITools.SetActive(gameObject, true);

		gm.HUD.panel.alpha = 0f;
		gm.HUD.damageMeter.panel.alpha = 0f;
		gm.HUD.widgets.panel.alpha = 0f;
	}

	public void Close() {
		NGUITools.SetActive(gameObject, false);

		gm.HUD.panel.alpha = 1f;
		gm.HUD.damageMeter.panel.alpha = 1f;
		gm.HUD.widgets.panel.alpha = 1f;
	}

	void OnEnable() {
		gm.loading.onLoadingScreen += onLoadingScreen;
	}

	void OnDisable() {
		gm.loading.onLoadingScreen -= onLoadingScreen;
	}

	/// <summary>
	/// Fired once a loading screen has fully faded in. Multiplayer races are left at their current
	/// Time.timeScale; every other mode is set back to 1.
	/// </summary>
	void onLoadingScreen () {
		if (gm.raceMode != RaceType.multiplayer) Time.timeScale = 1f;
		Close();
		gm.HUD.panel.alpha = 1f;
		gm.HUD.damageMeter.panel.alpha = 1f;
		gm.HUD.widgets.panel.alpha = 1f;
	}

	public void onResumeButton() {
		gm.ResumeRace();
	}

	public void onExitButton() {
		gm.LeaveRace();
	}
	
	/// <summary>
	/// Sets the HUD panels visible and this menu's panel invisible while the help overlay is shown;
	/// OnCloseHelp reverses both.
	/// </summary>
	public void OnOpenHelp() {
		NGUITools.SetActive(gm.helpOverlay, true);

		gm.HUD.panel.alpha = 1f;
		gm.HUD.damageMeter.panel.alpha = 1f;
		gm.HUD.widgets.panel.alpha = 1f;
		panel.alpha = 0f;
	}
	
	public void OnCloseHelp() {
		NGUITools.SetActive(gm.helpOverlay, false);

		gm.HUD.panel.alpha = 0f;
		gm.HUD.damageMeter.panel.alpha = 0f;
		gm.HUD.widgets.panel.alpha = 0f;
		panel.alpha = 1f;
	}
}
