/*
 * Keeps the object named "rear-view camera" active only while this widget is. Init finds it and
 * matches the widget's current state, and later enables or disables of the widget switch the
 * camera on or off.
 */
using UnityEngine;

public class UIwidgetMirror : MonoBehaviour {

	private GameObject mirrorCam;
	
	public void Init(){
		if (GameObject.Find("rear-view camera") != null) {
			mirrorCam = GameObject.Find("rear-view camera");
			
			if (gameObject.activeInHierarchy) {
				mirrorCam.SetActive(true);
			}
			else {
				mirrorCam.SetActive(false);
			}
		}
	}
	
	void OnEnable (){
		// Before Init has found the camera, enabling or disabling does nothing.
		if (mirrorCam != null) {
			mirrorCam.SetActive(true);
		}
	}
	
	void OnDisable (){
		if (mirrorCam != null) {
			mirrorCam.SetActive(false);
		}
	}
}
