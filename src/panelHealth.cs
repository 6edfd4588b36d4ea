/*
 * Serializable health and damage limits for one body panel, with per-panel repair cost, speed loss
 * and drag caps; Reset restores health to maxHealth.
 */
using UnityEngine;

[System.Serializable]
public class panelHealth {
	[HideInInspector]
	public string name;
	public float health;
	public float maxHealth=200;
	public float maxDamage=300;
	public float maxCost=500; //per panel when completely repalced
	public float maxMphLost= -7f;
	public float maxDrag = 0.01f;
	
	public void Reset(){
		// With the defaults, this sets health to 200.
		health = maxHealth;
	}
	
	
}
