/*
 * Applies an explosion force to the rigidbody on this object's parent transform.
 */
using UnityEngine;

public class WreckController : MonoBehaviour {


	public void ApplyExplosiveForce(Vector3 explosionPos, float radius, float power, float lift){
		
		transform.parent.rigidbody.AddExplosionForce(power,explosionPos, radius,lift);
		
	}
}
