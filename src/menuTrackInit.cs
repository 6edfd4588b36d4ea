/*
 * On Awake, finds the "Game Manager" object and sets this object as its menu car's track.
 */
using UnityEngine;

public class menuTrackInit : MonoBehaviour {
	
	private gameManager gm;
	
	void Awake () {
	
		gm = GameObject.Find("Game Manager").GetComponent<gameManager>();
		
		gm.menuCar.track = gameObject;
		
	}
	
}
