/*
 * Applies an explosion force to the rigidbody two levels up, on this object's grandparent.
 */
using UnityEngine;

public class explosionListener : MonoBehaviour {


	public void ApplyExplosiveForce(Vector3 explosionPos, float radius, float power, float lift){
		
		transform.parent.parent.rigidbody.AddExplosionForce(power,explosionPos, radius,lift);

	}
}
