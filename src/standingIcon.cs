/*
 * Places one car's marker on a standings strip at the Transform for its position. setup stores the
 * racer, team and slot list, colours the marker and snaps it to the grid position, and enabling
 * snaps it to the current standing. Update checks the standing every 1 to 2 seconds and tweens the
 * marker whenever the standing has changed.
 */
using UnityEngine;
using System.Collections.Generic;
using RacingGameKit;
	
public class standingIcon : MonoBehaviour {
	
	public UILabel numberLabel;
	public UISprite boxSprite;
	
	private Racer_Register racer;
	public teamClass team;
	
	private bool isSetup;
	
	private Transform t;
	private int currentStanding;
	private float timeout;
	
	private List<Transform> standings = new List<Transform>();
	
	public void setup (UIStandingsWidget Controller, Racer_Register Racer, teamClass Team, List<Transform> Standings, int gridPosition){
		t = transform;
		
		racer = Racer;
		team = Team;
		standings = Standings;
		
		string number = team.num.getText();
		numberLabel.text = number;
		numberLabel.color = team.num.fill;
		numberLabel.effectColor = team.num.inner;
		boxSprite.color = team.colour;
		
		moveTo (gridPosition, false);

		isSetup = true;
	}

	void OnEnable () {
		if (isSetup) {
			// RacerStanding is cast to int to pick the slot.
			moveTo ((int)racer.RacerDetail.RacerStanding, false);
		}
	}
	
	void Update() {
		if (isSetup) {
			float theTime = Time.time;
			
			//if the random time out has hit, do a move to commnad
			if (theTime > timeout) {
				timeout = theTime + Random.Range(1f,2f);
				
				//check if current standing has changed
				int newStanding = (int)racer.RacerDetail.RacerStanding;
				
				// setup does not set currentStanding, which starts at 0, so the first check tweens
				// to the current standing unless that is 0.
				if (currentStanding != newStanding) {
					moveTo(newStanding, true);
				}
				
				currentStanding = newStanding;
			}
		}
	}
	
	public void moveTo(int standing, bool animated){
		//move the icon to the standing's callout icon
			if (standing > 0 && standing < 9) {
			Vector3 standingPos = standings[standing-1].position;
			// Sits the icon 0.1 units below the slot's position.
			standingPos.y -= 0.1f;
			if (animated) {
				// Animated moves tween over one second.
				iTween.MoveTo(gameObject, standingPos, 1f);
			}
			else {
				t.position = standingPos;
			}
		}
	}
	
}
