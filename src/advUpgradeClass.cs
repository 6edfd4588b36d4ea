/*
 * Holds the upper and lower slider settings of an advanced tuning module; each slider maps a 0..1
 * position onto its own min..max range.
 */
using UnityEngine;

[System.Serializable]
public class advUpgradeClass {
	[HideInInspector]
	public string name;
	public sliderValues upperSlider;
	public sliderValues lowerSlider;
}

[System.Serializable]
public class sliderValues {
	public float min;
	public float max;
	public float sliderValue;
	public float getSetting(){
		// e.g. min 2, max 4 and sliderValue 0.25 give 2.5; Lerp clamps the position to 0..1.
		return Mathf.Lerp(min, max, sliderValue);
	}
}
