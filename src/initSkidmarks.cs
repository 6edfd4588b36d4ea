/*
 * On Awake, gives this car's CarDynamics the skidmarks object from the Race_Manager on the
 * "_RaceManager" object.
 */
using UnityEngine;

public class initSkidmarks : MonoBehaviour {
	
	void Awake () {
		GameObject go = GameObject.Find("_RaceManager");
		Race_Manager RaceManager = go.GetComponent(typeof(Race_Manager)) as Race_Manager;
		
		CarDynamics carDynamics = transform.GetComponent(typeof(CarDynamics)) as CarDynamics;
		carDynamics.skidmarks = RaceManager.Skidmarks;
	}
}
