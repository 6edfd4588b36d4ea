/*
 * Spins every wheel about its local X axis by the car's forward movement since the previous frame,
 * times multiplier.
 */
using UnityEngine;

public class WheelsAnimation : MonoBehaviour {
	
public Transform[] wheels;
public float speed;
private Transform t;
public float multiplier = 1f;
private Vector3 lastPosition = Vector3.zero;

void Start () {
	t = transform;
}


void Update (){
	Vector3 position = t.position;
	// The speed is the local forward displacement per frame, so it depends on frame rate. The
	// first frame measures from the world origin.
	speed = t.InverseTransformDirection(position - lastPosition).z;
	lastPosition = position;
	
	foreach( Transform wheel in wheels ){
	wheel.Rotate(Vector3.right  * speed *multiplier);
}

}
}
