/*
 * Creates and tracks the race standings icons, one per registered car, under this widget. Each new
 * icon receives the shared position transforms and grid slot, and takes two fresh draw depths so
 * later icons render above earlier ones. Icons are removed individually by grid id or all
 * together.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIStandingsWidget : MonoBehaviour {
	public GameObject iconPrefab;
	public List<Transform> positions = new List<Transform>();
	[HideInInspector]
	public List<standingIcon> icons = new List<standingIcon>();
	int lastDepth;

	public void registerCar(Racer_Register racer, teamClass team, int gridID) {
		GameObject o = (GameObject)GameObject.Instantiate(iconPrefab);
		o.transform.parent = transform;
		o.transform.localScale = Vector3.one*0.9f;
		o.name = "icon car "+ team.num.getText();
		
		standingIcon s = o.GetComponent<standingIcon>();
		icons.Add(s);
		s.setup(this, racer, team, positions, gridID);
		// The box takes lastDepth+1 and the number label the depth after it: the first car gets 1
		// and 2, the second gets 3 and 4.
		s.boxSprite.depth = lastDepth + 1; lastDepth++;
		s.numberLabel.depth = lastDepth + 1; lastDepth++;
	}

	/// <summary>
	/// Removes only the first icon whose team grid id matches. The break is required because the
	/// list was just modified, and continuing the foreach would throw.
	/// </summary>
	public void RemoveCar(int removeID) {
		foreach(standingIcon si in icons) {
			if(si.team.gridID == removeID) {
				icons.Remove(si);
				Destroy(si.gameObject);
				break;
			}
		}
	}

	public void ClearIcons() {
		foreach(standingIcon si in icons) Destroy(si.gameObject);
		icons.Clear();
		// Resetting the counter makes the next registered car start again at depth 1.
		lastDepth = 0;
	}
}
