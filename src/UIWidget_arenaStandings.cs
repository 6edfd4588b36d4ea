/*
 * Creates one standing icon per arena car under this widget, and removes the icons by grid ID or
 * all at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIWidget_arenaStandings : MonoBehaviour {

	public GameObject iconPrefab;
	
	public List<Transform> positions = new List<Transform>();
	List<arenaStandingIcon> icons = new List<arenaStandingIcon>();
	int lastDepth = 0;
	
	public void registerCar(ArenaCarController car, teamClass team){
		
		GameObject go = (GameObject)Instantiate(iconPrefab);
		go.transform.parent = transform;
		go.transform.localScale = Vector3.one*.9f;
		go.name = "icon car " + team.num.getText();

		arenaStandingIcon script = go.GetComponent<arenaStandingIcon>();
		icons.Add(script);
		script.setup(team,car,positions);
		// Each icon takes two depths with the box below the number: the first car gets 1 and 2,
		// the second 3 and 4.
		script.boxSprite.depth = lastDepth+1;
		lastDepth++;

		script.numberLabel.depth = lastDepth+1;
		lastDepth++;

	}
	
	public void RemoveCar(int removeID){
		
		foreach(arenaStandingIcon icon in icons){
			if(icon.team.gridID == removeID){
				icons.Remove(icon);
				Destroy(icon.gameObject);
				// Breaking right after Remove keeps the foreach from continuing over the changed
				// list, which would throw.
				break;
			}

		}
	}

	public void ClearIcons(){
		foreach(arenaStandingIcon icon in icons){
			Destroy(icon.gameObject);
		}
		icons.Clear();
		// Resetting the counter lets the next set of icons start again at depth 1.
		lastDepth = 0;
	}
}
