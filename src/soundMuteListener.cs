using UnityEngine;

/// <summary>
/// Sets the global AudioListener volume to full or zero to match the settings menu's sound flag. It
/// reads the flag once at Start and then follows UISettingsMenu.onSoundStateChange.
/// </summary>
public class soundMuteListener : MonoBehaviour {

	void Start() {
		// Needs an object named Game Manager that has a gameManager component.
		bool state = GameObject.Find ("Game Manager").GetComponent<gameManager> ().settingsMenu.sound;	
		onSoundStateChange (state);
	}
	
	void OnEnable() {
		UISettingsMenu.onSoundStateChange += onSoundStateChange;
	}

	void OnDisable() {
		UISettingsMenu.onSoundStateChange -= onSoundStateChange;
	}

	void onSoundStateChange(bool state) {
		if(state)
			AudioListener.volume = 1f;
		else 
			AudioListener.volume = 0f;
	}
}
