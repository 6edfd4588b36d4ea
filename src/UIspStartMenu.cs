/*
 * Builds the single-player starting grid and launches the race. open shuffles the eight bots, puts
 * the player at their chosen grid position, numbers every racer and gives each one the track, then
 * fills the slot list and saves. onRaceButton waits for the loading screen before it loads the
 * track scene.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
public class UIspStartMenu : MonoBehaviour {

	public gameManager gm;
	public UILabel headingLabel;
	public UIplayerSlot[] playerItems;

	public UILabel countdownLabel;
	public float countdown = 10f;

    public void close(){
        NGUITools.SetActive(gameObject, false);
	}
	public void open(){

        gm.header.OpenAs(UIheader.Mode.menus);
        NGUITools.SetActive(gameObject, true);
        gm.menuCar.SetViewToMainMenu();

		gm.blackout.fadeOut();

		gm.SwitchManager(RaceType.singleplayer);

		headingLabel.text = gm.modeName;

        //populate the grid with bot cars
        //set the team data to those bots
        for (int i = 0; i < 8; i++)
        {
            gm.singlePlayer.racers[i] = gm.bots[i];
        }

        //randomize the sp list
        for (int i = 0; i < 8; i++)
        {
            teamClass temp = gm.singlePlayer.racers[i];
            // Random.Range with int bounds excludes 8, so each step swaps position i with one from
            // i to 7, a Fisher–Yates shuffle.
            int randomIndex = UnityEngine.Random.Range(i, 8);
            gm.singlePlayer.racers[i] = gm.singlePlayer.racers[randomIndex];
            gm.singlePlayer.racers[randomIndex] = temp;
        }

        //insert player into the grid
        gm.singlePlayer.racers[gm.singlePlayer.playerGridPos - 1] = gm.team;


        //update the grid positions stored in the racing grid
        for (int i = 0; i < 8; i++)
        {
            // gridID runs from 1 to 8 in array order, and every racer, the player included, takes
            // the player's track.
            gm.singlePlayer.racers[i].gridID = i + 1;

            gm.singlePlayer.racers[i].track = gm.team.track;
        }
        
        //update the slot information
		if(Device.IsSlow){
			// On a slow device only the first and last grid racers are shown, in the top two
			// items, and the other six items are cleared.
			playerItems[0].FillSlot(gm.singlePlayer.racers[0],0);
			playerItems[1].FillSlot(gm.singlePlayer.racers[7],1);
			for (int i = 2; i < 8; i++){
				playerItems[i].Clear();
            }
		}else{
			for (int i = 0; i < 8; i++)
			{
				teamClass racer = gm.singlePlayer.racers[i];
				
				playerItems[i].FillSlot(racer, i);
			}
		}

		gm.prefs.SaveGame();
        
        
    }

    public void OnRaceButton()
    {
        StartCoroutine("onRaceButton");
    }


    /// <summary>
    /// Waits each frame until the loading screen reports open, then closes the menu and loads the
    /// scene named from the two-digit track number, so track 3 loads track03.
    /// </summary>
    IEnumerator onRaceButton()
    {
        gm.raceMode = RaceType.singleplayer;

        gm.raceLoading.OpenAs(gm.tracks[gm.team.track - 1].spSelectedMode);

        while (gm.raceLoading.state != loadingstate.open)
        {
            yield return null;
        }

        close();

        gm.StopMusic(3f);
        AudioController.Play("start and idle");

        string sceneName = "track" + gm.team.track.ToString("00");

        PhotonNetwork.LoadLevel(sceneName);
    }
	
	public void OnHomeButton(){
        gm.tuning.Open();
        close();
        gm.singlePlayer.close();
	}
}
