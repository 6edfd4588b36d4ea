/*
 * Manages the minimap for the current track. Init sets the track's map sprite and size, and
 * registerCar spawns a scaled icon per car under this widget and sets it up on the track's path.
 * RemoveCar and ClearIcons destroy icons. The tracks array is indexed by the 1-based
 * gm.team.track.
 */
using UnityEngine;
using System.Collections.Generic;
using RacingGameKit;

public class minimapWidget : MonoBehaviour {

	public gameManager gm;
	
	public GameObject iconPrefab;
	
	public UISprite mapSprite;

	[System.Serializable]
	public class track {
		public minimapPath pathController;
		public string mapSpriteName;
		public Vector3 scale;
	}

	public track[] tracks;

	private List<minimapIcon> icons = new List<minimapIcon>();
	
	private int lastDepth;
	
	public void Init(){
		
		mapSprite.spriteName = tracks[gm.team.track-1].mapSpriteName;		
		// Scale x and y become the sprite's pixel width and height, rounded to whole numbers.
		mapSprite.height = Mathf.RoundToInt(tracks[gm.team.track-1].scale.y);
		mapSprite.width = Mathf.RoundToInt(tracks[gm.team.track-1].scale.x);
	}
	
	public void registerCar(Racer_Register racer, teamClass team, float raceLength){
		minimapPath pathController = tracks[gm.team.track-1].pathController;
		
		//add the minimap icon for the car
		GameObject iconInstance = (GameObject)Instantiate(iconPrefab);
		minimapIcon icon = iconInstance.GetComponent<minimapIcon>();
		icons.Add(icon);
		icon.transform.parent = transform;
		icon.transform.localScale = Vector3.one*0.75f;
		icon.name = "icon car " + team.num.getText();
		icon.setup(racer, team, pathController, raceLength);
		
		// Each new icon takes the next two lower depths, label then box, e.g. starting from 0 the
		// first icon uses -1 and -2 and the second -3 and -4.
		icon.numberLabel.depth = lastDepth-1;
		lastDepth = lastDepth-1;
		icon.boxSprite.depth = lastDepth-1;
		lastDepth = lastDepth-1;
	}

	public void RemoveCar(int removeID){
		foreach (minimapIcon icon in icons) {
			// Removes only the first icon whose team gridID matches; the break leaves the loop
			// right after the list changes.
			if (icon.team.gridID == removeID) {
				icons.Remove(icon);
				Destroy(icon.gameObject);
				break;
			}
		}
	}

	public void ClearIcons(){
		foreach (minimapIcon icon in icons) {
			Destroy(icon.gameObject);
		}
		icons.Clear();
		// Resets depth so the next registered icon starts again at -1.
		lastDepth = 0;
	}

}
