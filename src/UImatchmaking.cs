/*
 * Runs the matchmaking lobby screen. Open shows the menus header, starts the matchmaker and music,
 * and puts the local team in the first slot with every other slot searching. UpdateList reads the
 * Photon player list each time it is called. It switches the heading between the room countdown
 * and a waiting message by the minimum driver count, and places each player in the slot that
 * matches its grid ID. Once the room is closed, bot teams fill the slots after the humans. The
 * home and qualify buttons disconnect and hand over to the tuning screen, and the try-again button
 * reconnects.
 */
using UnityEngine;

public class UImatchmaking : UIbaseclass
{
    public UILabel countdownLabel;
    public UILabel countdownHeadingLabel;
    public UILabel headingLabel;
    /// <summary>
    /// Slot i shows grid position i + 1; slot 0 holds the local player until real grid IDs arrive.
    /// </summary>
    public UIplayerSlot[] playerItems;

	#region DEBUG
	public bool DEBUG;
	/// <summary>
	/// Filled with the same slot indexes as playerItems while DEBUG is set; Close nulls every entry
	/// whether or not DEBUG is on.
	/// </summary>
	public teamClass[] debugTeamsList;
	#endregion
	
	public override void Open()
    {
        gm.header.OpenAs(UIheader.Mode.menus);
        NGUITools.SetActive(this.gameObject, true);

        matchmaker.Open();

        gm.PlayMusic();

        SetAsMatchmaking();

        // Runs after SetAsMatchmaking, so it blanks the waiting heading that call just wrote; the
        // heading stays empty until UpdateList sets it.
        countdownLabel.text = string.Empty;
        countdownHeadingLabel.text = string.Empty;
        headingLabel.text = gm.modeName;

        gm.menuCar.SetViewToMainMenu();
        gm.blackout.fadeOut();
	}


    public override void Close()
    {
        NGUITools.SetActive(this.gameObject, false);
        NGUITools.SetActive(gm.networkErrorPopup, false);

		#region DEBUG
		for(int i=0; i < debugTeamsList.Length ; i++){
			debugTeamsList[i] = null;
		}
		#endregion
    }




    public void SetAsMatchmaking()
    {
        NGUITools.SetActive(gm.networkErrorPopup, false);

        // The local player.
        playerItems[0].FillSlot(gm.team, 0);

		#region DEBUG
		if(DEBUG){
			debugTeamsList[0] = gm.team;
		}
		#endregion

        // Searching slots for the remaining.
        for (int i = 1; i < playerItems.Length; i++)
        {
            playerItems[i].SetSlotToSearching();
        }

        countdownLabel.gameObject.SetActive(true);
        SetWaitingForDrivers();
    }

    

    public void SetAsNoConnection()
    {
        // A lost connection reported while this screen is not showing leaves the popup and slots
        // untouched.
        if (gameObject.activeInHierarchy)
        {
            NGUITools.SetActive(gm.networkErrorPopup, true);
            ClearPlayerList();
            countdownLabel.gameObject.SetActive(false);
        }
    }




	
	public void UpdateList()
    {
        var currentPlayers = PhotonNetwork.playerList;
        int playerCount = currentPlayers.Length;

        // Enough drivers shows the countdown, which itself falls back to the waiting message once
        // the countdown reaches zero.
        if (playerCount >= gm.getMinDrivers())
        {
            RefreshCountdownDisplay();
        }
        else
        {
			SetWaitingForDrivers();
        }

        bool roomIsClosed = false;
        // A null room counts as open.
        if (PhotonNetwork.room != null && !PhotonNetwork.room.open)
        {
            roomIsClosed = true;
        }

        // With one player in an open room, only the local team is shown (else branch); otherwise
        // the whole grid is rebuilt from grid IDs.
        if (playerCount > 1 || roomIsClosed)
        {
			
            int bots = 0;

			// Slow devices add one bot only when a single player is present, and none otherwise;
			// other devices use the current track's maxBots, where track numbers start at 1.
			if(Device.IsSlow){
				if(playerCount < 2){
					bots = 1;
				}else{
					bots = 0;
				}
			}else{
				bots = gm.tracks[gm.team.track - 1].maxBots;
			}
			

            // Bots take the slots right after the human count. Example: 3 players and maxBots 7
            // give slots 3 to 9, clamped to end at 8, so slots 3 to 7 get bots.
            int botSlotsStart = playerCount;

            int botSlotsEnd = botSlotsStart + bots;
            if(botSlotsEnd > 8){
				botSlotsEnd = 8;
			}

            for (int i = 0; i < playerItems.Length; i++)
            {
                bool playerFound = false;
				foreach (PhotonPlayer currentPlayer in currentPlayers)
                {
					// Grid IDs start at 1, so slot i takes the player whose grid ID is i + 1; all
					// players are checked, so a later match for the same ID overwrites an earlier
					// one.
					if (i + 1 == currentPlayer.getGridID())
					{
                        playerItems[i].FillSlot(currentPlayer.getTeam(), i);
						#region DEBUG
						if(DEBUG){
							debugTeamsList[i] = currentPlayer.getTeam ();
						}
						#endregion
						playerFound = true;
					}
				}

                // Fill bot slot.
                if (roomIsClosed)
                {
                    // This runs after the player search, so a bot in range is written over any
                    // player found for the same slot.
                    if (i >= botSlotsStart && i < botSlotsEnd)
                    {
                        // Bot teams are picked by slot index, so gm.multiplayerBotTeams needs an
                        // entry for every bot slot up to 7.
                        playerItems[i].FillSlot(gm.multiplayerBotTeams[i], i);
						#region DEBUG
						if(DEBUG){
							debugTeamsList[i] = gm.multiplayerBotTeams[i];
						}
						#endregion
					}
                    else if (!playerFound)
                    {
						playerItems[i].SetSlotToSearching();
                    }
                }
                else
                {
                    if (!playerFound)
                    {
                        playerItems[i].SetSlotToSearching();
                    }
                }
            }
        }
        else
        {
            playerItems[0].FillSlot(gm.team, 0);
			#region DEBUG
			if(DEBUG){
				debugTeamsList[0] = gm.team;
			}
			#endregion
            for (int i = 1; i < playerItems.Length; i++)
            {
                playerItems[i].SetSlotToSearching();
            }
        }
    }




	
	private void ClearPlayerList()
    {
        for (int i = 0; i < playerItems.Length; i++)
        {
            playerItems[i].SetEmpty();
        }
    }



    private void RefreshCountdownDisplay()
    {
        // A countdown of 4.6 shows as 5; zero or below falls back to the waiting message.
        var countdown = matchmaker.roomCountdown;

        if (countdown > 0)
        {
            countdownHeadingLabel.text = "RACE STARTS IN";
            countdownLabel.text = Mathf.RoundToInt(countdown).ToString();
        }
        else
        {
            SetWaitingForDrivers();
        }
    }

    private void SetWaitingForDrivers()
    {
        countdownHeadingLabel.text = "WAITING FOR MORE DRIVERS...";
        countdownLabel.text = string.Empty;
    }

    /// <summary>
    /// Unlike SetWaitingForDrivers, this leaves the heading blank too.
    /// </summary>
    public void ClearCountdown()
    {
        countdownHeadingLabel.text = string.Empty;
        countdownLabel.text = string.Empty;
    }



   

    // ~~~~~~~~~~~~~~~~~~~~~~~
    // = BUTTON OUT OF MODE =
    // ~~~~~~~~~~~~~~~~~~~~~~~
    public void OnHomeButton()
    {
        // Disconnect is only called while connected.
        if (PhotonNetwork.connected)
        {
            PhotonNetwork.Disconnect();
        }

        gm.matchmaker.Close();
        gm.tuning.Open();
        Close();

        // Unloads assets no longer referenced once this screen and the matchmaker are closed.
        Resources.UnloadUnusedAssets();
    }

    public void OnQualifyButton()
    {
        if (PhotonNetwork.connected)
        {
            PhotonNetwork.Disconnect();
        }

        gm.matchmaker.Close();
        // Set before gm.tuning.Open so the qualify mode is already in place when that screen
        // opens.
        gm.menuMode = RaceType.qualify;
        gm.tuning.Open();
        Close();
    }


    // ~~~~~~~~~~~~~~~~~
    // = TOP MID PANEL =
    // ~~~~~~~~~~~~~~~~~
    public void OnTryAgainButton()
    {
        gm.networking.connectToNetwork();
        // SetAsMatchmaking also hides the network error popup and puts the slots back to
        // searching.
        SetAsMatchmaking();
    }
}
