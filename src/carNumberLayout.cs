/*
 * Holds the camera and three labels for one car-number layout, which carNumberRenderer fills in.
 */
using UnityEngine;

public class carNumberLayout : MonoBehaviour {
	
	public Camera cam;
	public UILabel fill, innerBorder, outerBorder;
	
	
}
