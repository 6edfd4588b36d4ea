/*
 * Draws a blue line through the controlPath transforms in the Scene view using iTween.DrawPath.
 */
using UnityEngine;

public class minimapPath : MonoBehaviour {

	public Transform[] controlPath;
	
	void OnDrawGizmos() {
		//draw path
		iTween.DrawPath(controlPath, Color.blue);
	}
	
}
