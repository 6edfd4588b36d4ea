/*
 * Shows a random entry from tips in lower case, after preface, each time the object is enabled.
 * tips must not be empty, because the index is taken from 0 up to tips.Length - 1.
 */
using UnityEngine;

public class UIRandomTip : MonoBehaviour {
	public UILabel tipLabel;
	public string[] tips;
	public string preface = "TIP: "; 
	
	void OnEnable () {
		string tip = tips[Random.Range(0, tips.Length)];
		tipLabel.text = preface + tip.ToLower();
	}
}
