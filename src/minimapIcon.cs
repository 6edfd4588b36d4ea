/*
 * Moves one car's marker along a minimap path. setup stores the racer, team, path and race length,
 * colours the marker from the team number, and turns on updates. The target point along the path
 * comes from the racer's remaining lap distance as a fraction of race length, and each frame the
 * marker eases toward it. The marker's local z follows the racer's standing.
 */
using UnityEngine;
using RacingGameKit;
	
public class minimapIcon : MonoBehaviour {
	
	public UILabel numberLabel;
	public UISprite boxSprite;
	
	private minimapPath pathController;
	
	private Racer_Register racer;
	
	public teamClass team;
	
	private float raceLength;
	
	private bool isSetup;
	
	private Transform t;
	
	private float standing; //for z axis

	private float timeout;

	private Vector3 targetPos;

	void OnEnable () {
		if (isSetup) {
			if (racer == null) {
				Debug.LogWarning("minimap-icon variable racer was null during onEnable");
				return;
			}
			
			// Race length minus lap distance as a fraction of race length, e.g. length 1000 and
			// lap distance 250 give 0.75; a negative result is clamped to 0.
			float pct = raceLength - racer.RacerDetail.lapDistance;
			if (pct < 0) {
				pct = 0;
			}
			else {
				pct = pct / raceLength;		
			}
			
			// Snaps directly to the point, unlike Update, which eases toward it.
			t.position = iTween.PointOnPath(pathController.controlPath, pct);
	
		}
	}
	
	public void setup (Racer_Register Racer, teamClass Team, minimapPath PathController, float RaceLength){
		t = transform;
		t.localPosition = Vector3.zero;
		
		pathController = PathController;
		racer = Racer;
		team = Team;
		raceLength = RaceLength;
		
		string number = team.num.getText();
		numberLabel.text = number;
		numberLabel.color = team.num.fill;
		numberLabel.effectColor = team.num.inner;
		boxSprite.color = team.colour;

		isSetup = true;
	}
	
	void Update() {
		if (isSetup) {
			float theTime = Time.time;
			
			float pct = raceLength - racer.RacerDetail.lapDistance;
			if (pct < 0) {
				pct = 0;
			}
			else {
				pct = pct / raceLength;		
			}
			
			if (theTime > timeout) {
				targetPos = iTween.PointOnPath(pathController.controlPath, pct);
				standing = racer.RacerDetail.RacerStanding;
				// Each icon draws its own random 0.5 to 1 second delay before the next target and
				// standing refresh.
				timeout = theTime + Random.Range(0.5f, 1f);
			}
			
			//update position
			t.position = Vector3.Lerp(t.position, targetPos, Time.deltaTime);
			
			//update the z axis, using the standing
			Vector3 localPos = t.localPosition;
			// Depth comes from standing, e.g. standing 3 puts the icon at local z 30.
			localPos.z = standing*10f;
			t.localPosition = localPos;
		}
	}
}
