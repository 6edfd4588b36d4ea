/*
 * Serializable settings and saved progress for one track: price and purchase state, driver limits,
 * available modes, physics tuning, prize and points tables, ladder and endurance levels, and the
 * hot-lap best time.
 */
using UnityEngine;

[System.Serializable]
public class trackClass {

	[HideInInspector]
	public string name;
	[HideInInspector]
	public bool purchased;
	public int price = 5000;
	
	[HideInInspector]
	public int ID; //database key

	public int maxDrivers=8;
	public int minDrivers=4;
	
	public int laps;
	public ModesAvailableClass modesAvailable;
	public float miles;
	public float qualifyTime;
	public float matchmakerTimer=50;
	
	public float avgSpeedMultiplier=1; //slow down over-trying.. 1 is normal, 0 is a big slowdown
	public float scrubbingPower=0.1f; //ie. smooth
	public float engineFriction=0.3f; //high friction slows accel
	public float damageMultiplier = 1f;
	public float maxDamage = 300f;

	public PhysicMaterial trackPhysMat;

	public RaceType selectedMode = RaceType.singleplayer;
	
	public int pitsGridID;
	public int[] prizeMoney;
	public int[] lapBonusMoney;
	public int[] points;

	[System.Serializable]
	public class ModesAvailableClass {
		public bool multiplayer;
		public bool practice;
		public bool hotLap;
		public bool regulation;
		public bool ladder;
		public bool endurance;
	}

	public float rubberbandingTorqueBonus;

	public bool hasDamage;
	public int maxBots;

	/// <summary>
	/// Both start at 1; teamClass.totalWins counts each level above 1 as a win.
	/// </summary>
	public int ladderLevel = 1;
	public int enduranceLevel = 1;

	public SinglePlayerManager.Mode spSelectedMode;

	/// <summary>
	/// 0 means no hot lap is recorded, which is how UIwidgetHotLap reads it.
	/// </summary>
	public float hotLapBestTime;

	public bool isAffordable(){
		bool temp = false;
		// Credits are truncated to int before comparing, with price defaulting to 5000.
		if ((int)gameManager.credits >= price) {
			temp = true;
		}
		return temp;
	}
}
