using UnityEngine;
using System.Collections.Generic;
using RacingGameKit;

public class UIbaseclass : MonoBehaviour {

	public gameManager gm;
	public Matchmaker matchmaker;

	public virtual void Open() {
		NGUITools.SetActive(gameObject, true);
	}

	public virtual void Close() {
		NGUITools.SetActive(gameObject, false);
	}
	
	//time difference between 2 racers
	public float getTimeAheadSecondPlace(Racer_Detail firstPlace, Racer_Detail secondPlace) {
		return secondPlace.RacerTotalTime-firstPlace.RacerTotalTime;
	}
		
	//time difference between first car and this car
	public float getTimeBehindLeader(Racer_Detail firstPlace, Racer_Detail racer) {
		return firstPlace.RacerTotalTime-racer.RacerTotalTime;
	}
	
	//laptime of player
	public float getPlayerLaptime(List<Racer_Detail> racerList) {
		int playerStanding = getPlayerStanding(racerList);
		// The standing is 1-based. If no racer is the player it is 0, and the index becomes -1 and
		// throws.
		int numLaps = racerList[playerStanding-1].RacerLapTimes.Count;
		// This is the most recent lap time, so the player must already have at least one lap
		// recorded.
		return racerList[playerStanding-1].RacerLapTimes[numLaps-1];
	}
	
	//gap time to the leader, or to second place when the player leads
	public float getPlayerGap(List<Racer_Detail> racerList) {
		int playerStanding = getPlayerStanding(racerList);
		
		float gap ;
		if(playerStanding==1) {
			// When the player leads, the list needs a second racer; with only one racer, racers[1]
			// throws.
			gap = getTimeAheadSecondPlace(racerList[playerStanding-1], racerList[1]);
		}
		else {
			gap = getTimeBehindLeader(racerList[0], racerList[playerStanding-1]);
		}
		
		return gap;
	}

	//player standing
	public int getPlayerStanding(List<Racer_Detail> racerList) {
		int standing = 0;
		// The standing is the 1-based list index of the last racer flagged as player, or 0 when
		// none is flagged.
		for(int i=0; i<racerList.Count; i++) {
			if(racerList[i].IsPlayer) {
				standing=i+1;
			}
		}
		
		return standing;
	}
}
