/*
 * Marks a path point in the Scene view with a small blue wire sphere.
 */
using UnityEngine;

public class PathPoint : MonoBehaviour {
 
	void OnDrawGizmos() {
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere( this.transform.position, 0.025f );
	}	

		
}
