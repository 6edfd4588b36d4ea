/*
 * Sets a UITable's horizontal padding from padding times the measurement's x scale times 0.0001,
 * then asks the table to reposition; runs on enable or when repositionNow is ticked.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UITableDynamicPadding : MonoBehaviour {

	public UITable table;
	public Transform measurement;
	public bool repositionNow = false;
	public float padding = 0.1f;

	void Reposition() {
		table.padding.x = padding * measurement.localScale.x * .0001f;
		table.repositionNow=true;
	}
	
	void OnEnable() {
		Reposition();
	}
	
	void LateUpdate() {
		if (repositionNow){
			repositionNow=false;
			Reposition();
		}
	}
}
