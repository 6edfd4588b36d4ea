/*
 * Serializable data for one player car: decal, reflection map, price, purchase and unlock flags,
 * number digits, colour ids and advanced tuning modules.
 */
using UnityEngine;

[System.Serializable]
public class myCarClass {
	[HideInInspector]
	public string name;
	
	public Texture2D decal;
	public Cubemap reflection;
	
	public int price;
	
	public bool purchased;
	public bool unlocked;
	
	public float aero;
	public int aNum;
	public int bNum;
	public int cNum;
	public int teamColorID; //Team Main
	public int fillColorID; //Number Fill
	public int innerColorID; //Numer Inner
	public int outerColorID; //Number Outer
	public int hoodStickerId;
	public advUpgradeClass[] advancedModules;
	
	public bool isAffordable(){
		bool temp = false;
		// Credits are truncated to int first, e.g. 999.9 credits do not cover a price of 1000.
		if ((int)gameManager.credits >= price) {
			temp = true;
		}
		return temp;
	}
}
