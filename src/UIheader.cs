/*
 * Runs the top bar shown in menus, races and the arena. OpenAs refreshes credits, wins, points and
 * team identity, then turns on the child group for the requested mode; menu mode also recolours
 * the bar red with white text. During a race it listens for completed laps and, using the racer
 * list fetched when race setup completes, feeds leader and gap times to the standings rows and
 * decides which rows to refresh or clear. Handlers are added in OnEnable and removed in OnDisable,
 * and the profile photo is swapped when the matching player's data loads.
 */
using UnityEngine;
using System.Collections.Generic;
using RacingGameKit;

public class UIheader : UIbaseclass {

	public enum Mode{ mainmenu=0, menus=1, racing=2, arena=3 }
	
	public Mode mode;
	
	public Vector3[] positions;
	
	public UIPanel headerPanel;
	public UIPanel common;
	public UIPanel menus;

	public GameObject racing;
	public GameObject arena;
	
	public Texture2D defaultFace;
	
	public UITexture photoSprite;
	public UILabel carNumber;
	public UISprite carNumberBox;
	public UISprite[] teamColors;
	public UILabel teamName;
	public UILabel credits;
	
	public UILabel winsLabel;
	public UILabel pointsLabel;
	
	public UIButton settingsButton;
	public UISprite settingsSprite;

	public UILabel laps;
	public UILabel laptime_current;
	public UILabel laptime_previous_title;
	public UILabel laptime_previous;
	public UILabel laptime_best_title;
	public UILabel laptime_best;
	public UILabel standing_title;
	public UILabel standing;
	
	/// <summary>
	/// Rows are used at indexes 1 to 8; index 0 is never written here, so the array needs at least
	/// nine entries.
	/// </summary>
	public UIstandings[] standings;
	
	public UILabel arena_name_label;
	public UILabel arena_carsRemaining_label;
	public UILabel arean_pos_label;
	public UILabel arean_level_label;
	
	/// <summary>
	/// Stays null until onRaceSetupComplete runs, and onLapCompleted reads its RegisteredRacers, so
	/// race setup has to complete before any lap is reported.
	/// </summary>
	Race_Manager raceManager;
	
	void OnEnable() {
		Race_Manager.onRaceSetupComplete += onRaceSetupComplete;
		Racer_Register.OnLapCompleted += onLapCompleted;
		GameServices.OnPlayerDataLoaded += OnPlayerDataLoaded;
	}

	void OnDisable() {
		Race_Manager.onRaceSetupComplete -= onRaceSetupComplete;
		Racer_Register.OnLapCompleted -= onLapCompleted;
		GameServices.OnPlayerDataLoaded -= OnPlayerDataLoaded;
	}
	
	void OnPlayerDataLoaded(GameServices.PlayerData player) {
		
		// Only the player whose id matches the team's Game Center id changes the photo; a null
		// photo falls back to defaultFace.
		if (player.playerId == gm.team.gameCenterId){
			
			Texture2D photo = player.profilePhoto;
			
			if (photo != null){
				photoSprite.mainTexture = photo;
			} else {
				photoSprite.mainTexture = defaultFace;
			}
			
			// Lets Unity release assets that nothing references any more after the texture swap.
			Resources.UnloadUnusedAssets();
		}
	}

	public void OpenAs(Mode newMode) {
		
		RefreshMenuText();
		SetTeam(gm.team);
		
		NGUITools.SetActive(gameObject, true);
		mode=newMode;
		
		// Mode.mainmenu has no case, so it only activates the header and leaves the racing, menus
		// and arena groups as they were.
		switch(mode) {
			case Mode.menus :
				NGUITools.SetActive(racing, false);
				NGUITools.SetActive(menus.gameObject, true);
				NGUITools.SetActive(arena, false);
				
				// Menus use a fixed red bar with white text; racing and arena modes keep whatever
				// colours were set last.
				SetColor(gm.team, Color.red, Color.white);
				break;
			case Mode.racing :
				NGUITools.SetActive(gameObject, true);
				NGUITools.SetActive(racing, true);
				NGUITools.SetActive(menus.gameObject, false);
				NGUITools.SetActive(arena, false);
				break;
			case Mode.arena :
				NGUITools.SetActive(gameObject, true);
				NGUITools.SetActive(racing, false);
				NGUITools.SetActive(menus.gameObject, false);
				NGUITools.SetActive(arena, true);
				break;
		}
	}
	
	public void RefreshMenuText() {
		// "N0" adds group separators and drops decimals, so 1234567 shows as "$1,234,567" with the
		// current culture's separator.
		credits.text = "$" + gameManager.credits.ToString("N0");
		winsLabel.text = gm.team.getTotalWinsText();
		// The "0" format rounds, so 12.6 points show as "13 PTS".
		pointsLabel.text = gm.team.allTimeCareerPoints.ToString("0") + " PTS";
	}
	
	public void SetTeam(teamClass team) {
		
		string numberText = team.num.getText();
		
		carNumber.text = numberText;
		carNumber.color = team.num.fill;
		teamName.text = team.name;
		
		if (!string.IsNullOrEmpty(team.gameCenterId)){
			
			Texture2D photo = null;
			
			if (photo != null){
				photoSprite.mainTexture = photo;
			} else {
				photoSprite.mainTexture = defaultFace;
			}
				
			Resources.UnloadUnusedAssets();
		} else {
			photoSprite.mainTexture = defaultFace;
		}
	}
	
	/// <summary>
	/// Colours the bar sprites and every header label with the given colours; the number glow takes
	/// the team number's outer colour and the number box the team colour.
	/// </summary>
	public void SetColor(teamClass team, Color barColor, Color textColor) {
		
		carNumber.effectColor = team.num.outer;
		carNumberBox.color = team.colour;
		
		foreach(UISprite sprite in teamColors) {
			sprite.color=barColor;
		}
		
		laps.color=textColor; 				
		laptime_current.color=textColor;  	
		laptime_previous_title.color=textColor;  	
		laptime_previous.color=textColor;
		laptime_best_title.color=textColor;
		laptime_best.color=textColor; 		
		standing_title.color=textColor;  	
		standing.color=textColor;    	
		teamName.color=textColor;  		
		credits.color=textColor;
		winsLabel.color=textColor;
		pointsLabel.color=textColor;
		settingsButton.defaultColor=textColor; 
		settingsSprite.color=textColor;
		
		arena_name_label.color=textColor;
		arena_carsRemaining_label.color=textColor;
		arean_pos_label.color=textColor;
		arean_level_label.color=textColor;
		
	}
	
	/// <summary>
	/// Team-coloured variant: the bar sprites take the team colour, the number glow uses the inner
	/// colour and the box the outer one.
	/// </summary>
	public void SetColor(teamClass team) {
		
		carNumber.effectColor = team.num.inner;
		carNumberBox.color = team.num.outer;
		
		foreach (UISprite sprite in teamColors) {
			sprite.color = team.colour;
		}
		
		Color color = new Color();
		
		// Light team colours get black text, others white; yellow (1,1,0) has grayscale about 0.89
		// and gets black, pure red about 0.30 and gets white.
		if(team.colour.grayscale>0.7f) {
			color=Color.black;
		}
		else {
			color=Color.white;
		}
		
		laps.color = color;
		laptime_current.color = color;
		laptime_previous_title.color = color;
		laptime_previous.color = color;
		laptime_best_title.color = color;
		laptime_best.color = color;
		standing_title.color = color;
		standing.color = color;
		teamName.color = color;
		credits.color = color;
		winsLabel.color = color;
		pointsLabel.color = color;
		
		settingsButton.defaultColor = color;
		settingsSprite.color = color;
		
		arena_name_label.color = color;
		arena_carsRemaining_label.color = color;
		arean_pos_label.color = color;
		arean_level_label.color = color;
	}
	
	void onLapCompleted(Racer_Detail racer) {
		
		// Racers who have already finished change nothing; only multiplayer, championship and
		// single-player modes update the standings.
		if(racer.RacerFinished) { return; }
		
		if(gm.raceMode==RaceType.multiplayer || gm.raceMode==RaceType.champ || gm.raceMode==RaceType.singleplayer) {
			
			List<Racer_Detail> racers = raceManager.RegisteredRacers;
			// Standings are 1-based and racers is read in standing order, racers[0] being the
			// leader and racers[n-1] position n. getPlayerStanding returns 0 when no racer is the
			// player.
			float racerPosition = racer.RacerStanding;
			
			float playerPosition = getPlayerStanding(racers);
			
			// The leader crossing the line puts its team in row 1 with a zero gap.
			if(racerPosition==1) {
				standings[1].updateData(racers[0].team, 0);
			}
			
			// A second-place crossing writes row 1 with second's total minus the leader's, and row
			// 2 with the leader's minus second's: leader 60.0 s, second 61.5 s gives 1.5 and -1.5.
			if(racerPosition==2) {
				standings[1].updateData(racers[0].team, getTimeAheadSecondPlace(racers[0], racers[1]));
			}
			
			if(racerPosition==2) {
				standings[2].updateData(racers[1].team, getTimeBehindLeader(racers[0], racers[1]));
			}
			
			// Positions 3 to 8 each write row n with racers[n-1]'s team and the crossing racer's
			// total time minus... rather, the leader's total minus the crossing racer's, from
			// getTimeBehindLeader.
			if(racerPosition==3) {
				standings[3].updateData(racers[2].team, getTimeBehindLeader(racers[0], racer));
			}
			
			if(racerPosition==4) {
				standings[4].updateData(racers[3].team, getTimeBehindLeader(racers[0], racer));
			}
			
			if(racerPosition==5) {
				standings[5].updateData(racers[4].team, getTimeBehindLeader(racers[0], racer));
			}
			
			if(racerPosition==6) {
				standings[6].updateData(racers[5].team, getTimeBehindLeader(racers[0], racer));
			}
			
			if(racerPosition==7) {
				standings[7].updateData(racers[6].team, getTimeBehindLeader(racers[0], racer));
			}
			
			if(racerPosition==8) {
				standings[8].updateData(racers[7].team, getTimeBehindLeader(racers[0], racer));
			}
			
			// When the player crosses, rows down to the player's position are refreshed and the
			// rest cleared; in third, rows 1 to 3 refresh and 4 to 8 clear. As leader, row 1 keeps
			// its car but loses its gap.
			if(racer.IsPlayer) {
				if(racerPosition==1){
					standings[1].refreshCar();
					standings[1].clearGap();
					standings[2].clearAll();
					standings[3].clearAll();
					standings[4].clearAll();
					standings[5].clearAll();
					standings[6].clearAll();
					standings[7].clearAll();
					standings[8].clearAll();
				}
				if(racerPosition==2){
					standings[1].refreshAll();
					standings[2].refreshAll();
					standings[3].clearAll();
					standings[4].clearAll();
					standings[5].clearAll();
					standings[6].clearAll();
					standings[7].clearAll();
					standings[8].clearAll();
				}
				if(racerPosition==3){
					standings[1].refreshAll();
					standings[2].refreshAll();
					standings[3].refreshAll();
					standings[4].clearAll();
					standings[5].clearAll();
					standings[6].clearAll();
					standings[7].clearAll();
					standings[8].clearAll();
				}
				if(racerPosition==4){
					standings[1].refreshAll();
					standings[2].refreshAll();
					standings[3].refreshAll();
					standings[4].refreshAll();
					standings[5].clearAll();
					standings[6].clearAll();
					standings[7].clearAll();
					standings[8].clearAll();
				}
				if(racerPosition==5){
					standings[1].refreshAll();
					standings[2].refreshAll();
					standings[3].refreshAll();
					standings[4].refreshAll();
					standings[5].refreshAll();
					standings[6].clearAll();
					standings[7].clearAll();
					standings[8].clearAll();
				}
				if(racerPosition==6){
					standings[1].refreshAll();
					standings[2].refreshAll();
					standings[3].refreshAll();
					standings[4].refreshAll();
					standings[5].refreshAll();
					standings[6].refreshAll();
					standings[7].clearAll();
					standings[8].clearAll();
				}
				if(racerPosition==7){
					standings[1].refreshAll();
					standings[2].refreshAll();
					standings[3].refreshAll();
					standings[4].refreshAll();
					standings[5].refreshAll();
					standings[6].refreshAll();
					standings[7].refreshAll();
					standings[8].clearAll();
				}
				if(racerPosition==8){
					standings[1].refreshAll();
					standings[2].refreshAll();
					standings[3].refreshAll();
					standings[4].refreshAll();
					standings[5].refreshAll();
					standings[6].refreshAll();
					standings[7].refreshAll();
					standings[8].refreshAll();
				}
			}
			
			// Another racer's crossing refreshes its row only when the player's standing is that
			// position or better, and row 2 only while the player leads. A player standing of 0
			// passes every one of these tests.
			if(racerPosition==2 && playerPosition==1) {
				standings[1].refreshAll();
				standings[2].refreshAll();
			}
			
			if(racerPosition==3 && playerPosition<4) {
				standings[3].refreshAll();
			}
			
			if(racerPosition==4 && playerPosition<5) {
				standings[4].refreshAll();
			}
			
			if(racerPosition==5 && playerPosition<6) {
				standings[5].refreshAll();
			}
			
			if(racerPosition==6 && playerPosition<7) {
				standings[6].refreshAll();
			}
			
			if(racerPosition==7 && playerPosition<8) {
				standings[7].refreshAll();
			}
			
			if(racerPosition==8 && playerPosition<9) {
				standings[8].refreshAll();
			}
		}
	}
	
	void onRaceSetupComplete() {
		// Looks up the scene object named "_RaceManager" on each race setup; the as-cast gives
		// null if that object has no Race_Manager.
		raceManager = (GameObject.Find("_RaceManager").GetComponent(typeof(Race_Manager)) as Race_Manager);
	}
}
