/*
 * Popup whose disable button turns cloud saving off and saves the preferences before closing;
 * continue only closes.
 */
using UnityEngine;

public class UIcloudSavingPopup : MonoBehaviour {
	
	public gameManager gm;
	
	public void Open()
	{
		NGUITools.SetActive(gameObject, true);
	}
	
	public void Close()
	{
		NGUITools.SetActive(gameObject, false);
	}
	
	public void OnDisableCloudButton()
	{
		gm.prefs.cloud.isEnabled = false;
		gm.prefs.SaveGame();
		
		Close();
	}
	
	public void OnContinueButton()
	{
		Close();
	}
}
