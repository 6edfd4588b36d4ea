/*
 * Shows the arena lobby. A countdown of 35 to 39 seconds runs while a parallel coroutine picks
 * distinct random bot teams and fills the slots. Once the slots are full, the countdown is cut to
 * about 5 seconds, after which the screen fades and the arena scene loads. The home button fades
 * and closes the arena instead.
 */
using UnityEngine;
using System.Collections;

public class UIArenaMenu : UIbaseclass {

	public ArenaManager arena;
	
	public UILabel headingLabel, countdownLabel;
	
	public UIplayerSlot[] playerItems;
	
	private int currentTime;
	
	public override void Open () {
		gm.header.OpenAs( UIheader.Mode.menus );
		NGUITools.SetActive(gameObject, true);
		
		headingLabel.text = "DEMOLITION ARENA";
		
		countdownLabel.text = "10"; 
		
		gm.menuCar.SetViewToMainMenu();
		
		gm.blackout.fadeOut();
		
		gm.SwitchManager( RaceType.arena );
		StartCoroutine("LoadSequence");
	}
	
	IEnumerator LoadSequence () {
		
		StartCoroutine("LoadBotsSequence");
		
		// Random.Range with ints excludes the top value, so this is 35 to 39.
		currentTime = UnityEngine.Random.Range(35,40);

		while (currentTime > 1) {
			currentTime--;
			countdownLabel.text = currentTime.ToString();
			yield return new WaitForSeconds(1);
		}			
		
		gm.blackout.fadeIn();
		while (gm.blackout.state != loadingstate.open) {
			yield return null;
		}
		
		Close();	

		arena.LoadScene();
	}
	
	IEnumerator LoadBotsSequence () {
		
		playerItems[0].FillSlot(gm.team, 0);
		
		for (int i = 1; i < playerItems.Length; i++) {
			playerItems[i].SetSlotToSearching();
		}
		
		arena.botTeams.Clear();
		
		// Chooses botCount + 1 teams with gridIDs from 1 upward, re-rolling duplicates one frame
		// apart. Slots and spawns read from index 1.
		for (int i = 0; i < arena.botCount + 1; i++) {
			
			
			teamClass team = gm.getRandomBotTeam(true);
			while (arena.botTeams.Contains(team)) {
				team = gm.getRandomBotTeam(true);
				yield return null;
			}
			
			team.gridID = i + 1;
			
			team.track = gm.team.track;
		
			arena.botTeams.Add( team );
		}
		
		// Slots past the bot count, up to the eighth, are cleared.
		for (int i = arena.botCount + 1; i < 8; i++) {
			playerItems[i].Clear();
		}
		
		for (int i = 1; i < arena.botCount + 1; i++) {
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.2f, 3));
			playerItems[i].FillSlot(arena.botTeams[i], i);
		}

		gm.StopMusic(6);
		
		// Setting the shared counter here shortens the countdown still running in LoadSequence.
		currentTime = 6;
	}
	
	public void OnHomeButton () {
		StartCoroutine("onHomeButton");
	}
	
	IEnumerator onHomeButton() {
		gm.blackout.fadeIn();
		while (gm.blackout.state != loadingstate.open) {
			yield return null;
		}
		gm.mainmenu.Open();
		Close();
		
		arena.close();
		
		gm.blackout.fadeOut();
	}
}
