using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Marks a single car in the arena standings: it takes the team's colours, moves to the screen
/// position for the car's standing every four to five seconds, and hides itself when that team's
/// bot is wrecked.
/// </summary>
public class arenaStandingIcon : MonoBehaviour {

	public UILabel numberLabel;
	public UISprite boxSprite;
	
	public teamClass team;
	
	ArenaCarController car;

	Transform t;
	List<Transform> positions = new List<Transform>();

	int currentStanding;
	float timeout;

	
	void Awake(){
		t = transform;
	}
	
	void OnEnable(){
		ArenaCarController.OnBotWrecked += OnBotWrecked;
	}
	void OnDisable(){
		ArenaCarController.OnBotWrecked -= OnBotWrecked;
	}
	void OnBotWrecked(teamClass sender){
		if(sender == team){
			// Deactivating the object triggers OnDisable, which unsubscribes from the wreck event.
			gameObject.SetActive(false);
		}
	}
	
	
	public void setup(teamClass Team, ArenaCarController Car, List<Transform> Positions){
		team = Team;	
		car = Car;
		positions = Positions;
		string text = team.num.getText();
		numberLabel.text = text;
		
		numberLabel.color = team.num.fill;
		numberLabel.effectColor = team.num.inner;
		boxSprite.color = team.colour;
		
		// StartCoroutine runs Refresh up to its first yield before the grid placement below.
		StartCoroutine("Refresh");
		
		moveTo(Team.gridID,false);
		
	}


	IEnumerator Refresh(){
		while(enabled){
			int next = car.standing;
			if(currentStanding != next){
				moveTo(next,true);
				currentStanding = next;
			}

			yield return new WaitForSeconds(Random.Range(4.0f,5.0f));
		}
	}

	public void moveTo(int standing, bool animated){

		// Standings 1 to 8 map to positions 0 to 7, placed 0.1 units lower; any other value leaves
		// the icon where it is.
		if(standing > 0 && standing < 9){
			Vector3 pos = positions[standing-1].position;
			pos.y -= 0.1f;
			if(animated){
				iTween.MoveTo(gameObject,pos,1);
			}else{
				t.position = pos;
			}
		}
	}
}
