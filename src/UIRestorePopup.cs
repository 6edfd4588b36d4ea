/*
 * Offers a choice between starting fresh, by opening the cloud-saving popup, and restoring the
 * cloud save; either button then closes this popup.
 */
using UnityEngine;

public class UIRestorePopup : MonoBehaviour {
	public gameManager gm;
	public UILabel lastSaveLabel;
	
	public void Open () {
	
	}
	
	public void Close () {
		NGUITools.SetActive(gameObject, false);
	}
	
	public void OnNewGameButton() {
		gm.cloudSavingPopup.Open();
		Close();
	}
	
	public void OnRestoreButton() {
		gm.prefs.cloud.RestoreGame();
		Close();
	}
}
