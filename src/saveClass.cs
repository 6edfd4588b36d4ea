/*
 * Holds a team's saved profile and the stats derived from it: multiplayer wins per track, points
 * per season, race number and car. Per-track figures use the field chosen by the current track.
 * totalWins also adds season progress and every track's ladder and endurance levels from
 * gameManager.Instance. RaceNumber builds the display text of a car number from three digits.
 */
using UnityEngine;

[System.Serializable]
public class teamClass {
	public string name;
	public Color colour;
	public int hoodStickerId;
	public int gridID;
	public int points2013;
	public int points2014;
	public int points2015; //current season

	public int mpWinsTrack1;
	public int mpWinsTrack2;
	public int mpWinsTrack3;
	public int mpWinsTrack4;
	public int mpWinsTrack5;
	public int mpWinsTrack6;

	public int arenaLevel;

	public int races;

	public RaceNumber num = new RaceNumber();
	public int track = 1;
	public int season = 1;
	public float ET; //lowest CAREER ET
	public float bestET_track5; //special for death valley SP

	public string gameCenterId;
	public string googlePlayId;
	[HideInInspector]
	public Texture2D photo;

	public int carID;
	public Texture2D decal;
	[HideInInspector]
	public Cubemap reflection;

	public int getWinsPercent(){

		// With no races recorded it returns 0, which also avoids dividing by zero.
		if (races == 0) {
			return 0;
		}

		//wins for our tracks
		int wins = mpWinsTrack1;
		// Any track outside 2..6, including 1, uses the track 1 wins.
		if (track == 2) {
			wins = mpWinsTrack2;
		} else if (track == 3) {
			wins = mpWinsTrack3;
		} else if (track == 4) {
			wins = mpWinsTrack4;
		} else if (track == 5) {
			wins = mpWinsTrack5;
		}else if (track == 6) {
			wins = mpWinsTrack6;
		}

		// Current-track wins over all races as a rounded percentage, e.g. 2 wins in 3 races give
		// 66.67, shown as 67.
		float percent = (float)wins/races*100;
		percent = Mathf.RoundToInt(percent);

		return (int)percent;

	}
	
	public string getWinsPercentText(){
		return getWinsPercent().ToString("0") + " %";
	}

	/// <summary>
	/// Sums all six tracks regardless of the current track.
	/// </summary>
	public int multiplayerWins {
		get { return mpWinsTrack1 + mpWinsTrack2 + mpWinsTrack3 + mpWinsTrack4 + mpWinsTrack5 + mpWinsTrack6; }
	}

	public string getTotalWinsText(){
		return totalWins.ToString("0") + " WINS";
	}

	public int totalWins {
		get { 
			int sum = 0;

			//add MP wins
			sum += multiplayerWins;

			//season wins
			sum += season-1;

			//ladder wins
			foreach(trackClass track in gameManager.Instance.tracks){
				// Like season, these levels start at 1, so each level above 1 counts as one win,
				// e.g. ladder level 4 adds 3.
				sum += track.ladderLevel-1;
				sum += track.enduranceLevel-1;
			}

			//return wins
			return sum; 
		}
	}

	public string getTrackWinsText(){
		int wins = 0;
		if (track == 1) {
			wins = mpWinsTrack1;
		} else if (track == 2) {
			wins = mpWinsTrack2;
		} else if (track == 3) {
			wins = mpWinsTrack3;
		} else if (track == 4) {
			wins = mpWinsTrack4;
		} else if (track == 5) {
			wins = mpWinsTrack5;
		} else if (track == 6) {
			wins = mpWinsTrack6;
		}

		// A track outside 1..6 also leaves wins at 0 and shows NO WINS.
		if (wins == 0) {
			return "NO WINS";
		}

		return wins.ToString("0") + " WINS";
	}

	/// <summary>
	/// Both getter and setter act on points2015.
	/// </summary>
	public int points {
		get { return points2015; }
		set { points2015 = value; }
	}

	public int allTimeCareerPoints {
		get { return points2013 + points2014 + points2015; }
	}

	//for matchmaking, based on wins
	public int GetTier(){

		// Every track other than 1 stays at tier 1.
		int tier = 1;

		if (track == 1) {

			//tier2: 1+ multiplayer wins
			//tier3: 10+ multiplayer wins

			int wins = mpWinsTrack1;
			if (wins > 0) {
				tier = 2;
			}
			if (wins > 9) {
				tier = 3;
			}
		}
		return tier;
	}

}

/// <summary>
/// Three number digits and the fill, inner and outer colours used to draw them.
/// </summary>
[System.Serializable]
public class RaceNumber {
	
	public int aNum;
	public int bNum;
	public int cNum;
	public Color fill;
	public Color inner;
	public Color outer;
	
	/// <summary>
	/// A digit of 10 is dropped from the text, e.g. 10, 4, 2 gives "42" and 1, 10, 10 gives "1".
	/// </summary>
	public string getText (){
		string aStr = aNum.ToString("0");
		string bStr = bNum.ToString("0");
		string cStr = cNum.ToString("0");
		
		if (aNum == 10) {
			aStr = string.Empty;
		}
		if (bNum == 10) {
			bStr = string.Empty;
		}
		if (cNum == 10) {
			cStr = string.Empty;
		}

		return aStr + bStr + cStr;
	}
	
}
