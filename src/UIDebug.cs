/*
 * Shows network room state, ping, championship round and the player's Game Center ID in debug
 * labels, refreshing them ten times a second. Its buttons step the championship round within 1 to
 * 5.
 */
using UnityEngine;
using System.Collections;

public class UIDebug : UIbaseclass {
	public UILabel label, roundLabel, gamecenterIDLabel, CloudKeysLabel;
	
	void Start() {
		StartCoroutine( "debugger" );
	}
	
	IEnumerator debugger() {
		// Each pass rebuilds every label from current state, then waits 0.1 seconds.
		while (true) {
			
			string roomStatus = string.Empty;
			if (PhotonNetwork.room != null) {
				
				if (PhotonNetwork.room.open) {
					roomStatus = "OPEN";
				} else {
					roomStatus = "CLOSED";
				}
			}
			
			if ( PhotonNetwork.isMasterClient ) {
				label.text = roomStatus + " TIER-" + PhotonNetwork.room.getTier() + " TRACK-" + PhotonNetwork.room.getTrack() + " ROOM AS MASTER-CLIENT " + matchmaker.roomCountdown.ToString("0") + "SEC LEFT...\nPING: " + PhotonNetwork.GetPing();
				
			} else if ( PhotonNetwork.isNonMasterClientInRoom ) {
				label.text = roomStatus + " TIER-" + PhotonNetwork.room.getTier() + " TRACK-" + PhotonNetwork.room.getTrack() + " ROOM AS A CLIENT " + matchmaker.roomCountdown.ToString("0") + "SEC LEFT...\nPING: " + PhotonNetwork.GetPing();
				
			} else {
				label.text = PhotonNetwork.connectionStateDetailed.ToString().ToUpper();
				
			}
			
			
			roundLabel.text = "ROUND " + gm.championship.round.ToString();
			
			
			// Game Center debug
			string gamecenterID = gm.team.gameCenterId;
			
			var gamecenterOutput = "My Game Center ID: ---";
			// An empty ID keeps the placeholder dashes.
			if (gamecenterID != string.Empty) {
				gamecenterOutput = "My Game Center ID: " + gamecenterID;
			}
			
			gamecenterIDLabel.text = gamecenterOutput;
			
			yield return new WaitForSeconds( 0.1f );
		}
	}
	
	
	public void plusRound() {
		gm.championship.round++;
		// Wraps upward: round 5 becomes 6, then 1.
		if (gm.championship.round > 5) {
			gm.championship.round = 1;
		}
	}
	
	
	public void minusRound() {
		gm.championship.round--;
		// Wraps downward: round 1 becomes 0, then 5.
		if (gm.championship.round < 1) {
			gm.championship.round = 5;
		}
	}
}
