/*
 * Describes one car upgrade with per-stage prices, settings and tyre choices, each looked up by
 * the current stage. Advanced upgrades have one price in prices[0]; staged upgrades charge
 * prices[stage] for the next step.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class upgradeClass {
	[HideInInspector]
	public string name;
	public bool advanced;
	public int stage;
	public int maxStage;
	public List<int> prices;
	public List<float> stageSettings;
	public List<tireChoiceClass> tires;
	public List<string> displayAmounts;
	public List<string> displayChanges;
	[HideInInspector]
	public bool unlocked;
	
	[System.Serializable]
	public class tireChoiceClass {
		public CarDynamics.Tires front;
		public CarDynamics.Tires rear;
	}
	
	public bool isMaxStage(){
		bool temp = false;
		if (stage == maxStage) {
			temp = true;
		}
		return temp;
	}
	
	public int getPrice(){
		int temp = 0;
		if (advanced) {
			temp = prices[0];
		}
		else {
			// stage indexes prices directly, so prices needs at least stage+1 entries.
			temp = prices[stage];
		}
		
		return temp;
	}
	
	public bool isAffordable(){
		bool temp = false;
		// Credits are truncated to int, as in trackClass.
		if ((int)gameManager.credits >= getPrice()) {
			temp = true;
		}
		return temp;
	}
	
	public float getSetting(){
		// stageSettings and tires also need an entry at the current stage index.
		return stageSettings[stage];
	}
	
	public CarDynamics.Tires getFrontTire(){
		return tires[stage].front;
	}
	
	public CarDynamics.Tires getRearTire(){
		return tires[stage].rear;
	}
	
}
