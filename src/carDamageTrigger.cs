/*
 * On trigger entry, passes this object's collider to carDamage or ArenaCarController, which marks
 * the panel for the next collision.
 */
using UnityEngine;

public class carDamageTrigger : MonoBehaviour {
	
	public carDamage CarDamage;
	
	public ArenaCarController arenaDamage;
	public bool Arena;
	
	private void OnTriggerEnter () {
		
		if (Arena) {
			arenaDamage.SetTrigger(collider);
		}
		else {
			CarDamage.SetTrigger(collider);
		}
		
	}
}
