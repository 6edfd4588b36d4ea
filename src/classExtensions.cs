/*
 * Extension methods that store a player's team profile and room settings as Photon custom
 * properties and read them back. Setters build a Hashtable holding only the keys they change and
 * send it through SetCustomProperties on the local player or the current room. Getters look keys
 * up in customProperties, parse them, and fall back to defaults when a key is absent or cannot be
 * parsed. Colours travel as Color.ToString text and are rebuilt by the Color Parse extension
 * below, while integers go through ParseIntProperty.
 */
using UnityEngine;
using System;
using System.Collections;
using RacingGameKit;
using PhotonPlayerExtensionMethods;


#region PhotonPlayer

public static class PhotonPlayerExtensions  {
  
	
	//cosmetics 
	public static void SetGameCenterID(this PhotonPlayer player, string gamecenterId)
    {
		// The property is written on PhotonNetwork.player, the local player, rather than on the
		// player argument; the Hashtable carries just this one key.
		ExitGames.Client.Photon.Hashtable playerHash = new ExitGames.Client.Photon.Hashtable();
		playerHash["gameCenterId"] = gamecenterId;
		PhotonNetwork.player.SetCustomProperties(playerHash);
	} 
	public static void SetGooglePlayID(this PhotonPlayer player, string googlePlayId)
    {
		ExitGames.Client.Photon.Hashtable playerHash = new ExitGames.Client.Photon.Hashtable();
		playerHash["googlePlayId"] = googlePlayId;
		PhotonNetwork.player.SetCustomProperties(playerHash);
	}
 
	// set all team details at once   
	public static void SetTeam(this PhotonPlayer player, teamClass team)
    {
		// Sends the whole profile in one Hashtable. Colours go as text such as RGBA(1.000, 0.000,
		// 0.000, 1.000), which getTeam turns back into a Color with the Parse extension.
		ExitGames.Client.Photon.Hashtable playerHash = new ExitGames.Client.Photon.Hashtable();
		playerHash["color"] = team.colour.ToString(); 
		playerHash["aNum"] = team.num.aNum;
		playerHash["bNum"] = team.num.bNum;
		playerHash["cNum"] = team.num.cNum;
		playerHash["fill_color"] = team.num.fill.ToString(); 
		playerHash["inner_color"] = team.num.inner.ToString(); 
		playerHash["outer_color"] = team.num.outer.ToString(); 		
		playerHash["gridID"] = team.gridID;
		playerHash["points"] = team.points;	
		playerHash["races"] = team.races;	
		playerHash["wins_track01"] = team.mpWinsTrack1;
		playerHash["wins_track02"] = team.mpWinsTrack2;
		playerHash["wins_track03"] = team.mpWinsTrack3;
		playerHash["wins_track04"] = team.mpWinsTrack4;
		playerHash["wins_track05"] = team.mpWinsTrack5;
		playerHash["wins_track06"] = team.mpWinsTrack6;	
		playerHash["arenaLevel"] = team.arenaLevel;			
		playerHash["season"] = team.season;	
		playerHash["gameCenterId"] = team.gameCenterId;				
		playerHash["googlePlayId"] = team.googlePlayId;			
		playerHash["carID"] = team.carID;				
				
		// The team name travels as the Photon player name rather than as a custom property, and
		// getTeam reads it back from player.name.
		PhotonNetwork.playerName = team.name;
		PhotonNetwork.player.SetCustomProperties(playerHash);
	}
 

 		
	/// <summary>
	/// Rebuilds a teamClass from a new instance, so any key that is absent or cannot be read keeps
	/// that instance's default value.
	/// </summary>
	public static teamClass getTeam(this PhotonPlayer player) {
	 	
		ExitGames.Client.Photon.Hashtable playerHash =player.customProperties;
		teamClass team =new teamClass();
		team.name =player.name;
	
 		//cosmetics
		if(playerHash["color"]!=null) {
			team.colour = new Color().Parse( playerHash["color"].ToString() );
		}
		if(playerHash["aNum"]!=null) {
			// The current field value is passed as the fallback, so text like "abc" leaves aNum
			// unchanged instead of throwing.
			team.num.aNum = ParseIntProperty(playerHash["aNum"], team.num.aNum); 
		}
		if(playerHash["bNum"]!=null) {
			team.num.bNum = ParseIntProperty(playerHash["bNum"], team.num.bNum); 
		}
		if(playerHash["cNum"]!=null) {
			team.num.cNum = ParseIntProperty(playerHash["cNum"], team.num.cNum); 
		}
		if(playerHash["fill_color"]!=null) {
			team.num.fill = new Color().Parse( playerHash["fill_color"].ToString() );
		}		
		if(playerHash["inner_color"]!=null) {
			team.num.inner = new Color().Parse( playerHash["inner_color"].ToString() );
		}
		if(playerHash["outer_color"]!=null) {
			team.num.outer = new Color().Parse( playerHash["outer_color"].ToString() );
		}
 
		if (playerHash ["gridID"] != null) {
			team.gridID = ParseIntProperty(playerHash ["gridID" ], team.gridID);
		} 
		if (playerHash ["points"] != null) {
			team.points = ParseIntProperty(playerHash ["points" ], team.points);
		} 	
		if (playerHash ["races"] != null) {
			team.races = ParseIntProperty(playerHash ["races" ], team.races);
		} 	
		if (playerHash ["wins_track01"] != null) {
			team.mpWinsTrack1 = ParseIntProperty(playerHash ["wins_track01" ], team.mpWinsTrack1);
		} 
		if (playerHash ["wins_track02"] != null) {
			team.mpWinsTrack2 = ParseIntProperty(playerHash ["wins_track02" ], team.mpWinsTrack2);
		} 	
		if (playerHash ["wins_track03"] != null) {
			team.mpWinsTrack3 = ParseIntProperty(playerHash ["wins_track03" ], team.mpWinsTrack3);
		} 	
		if (playerHash ["wins_track04"] != null) {
			team.mpWinsTrack4 = ParseIntProperty(playerHash ["wins_track04" ], team.mpWinsTrack4);
		} 		
		if (playerHash ["wins_track05"] != null) {
			team.mpWinsTrack5 = ParseIntProperty(playerHash ["wins_track05" ], team.mpWinsTrack5);
		} 	
		if (playerHash ["wins_track06"] != null) {
			team.mpWinsTrack6 = ParseIntProperty(playerHash ["wins_track06" ], team.mpWinsTrack6);
		} 
		if (playerHash ["arenaLevel"] != null) {
			team.arenaLevel = ParseIntProperty(playerHash ["arenaLevel" ], team.arenaLevel);
		} 	
		// A zero, whether it was stored or left as the default, is raised to 1, so arenaLevel
		// never comes back as 0.
		if (team.arenaLevel == 0 ) {
			team.arenaLevel++;
		} 
		if (playerHash ["season"] != null) {
			team.season = ParseIntProperty(playerHash ["season" ], team.season);
		} 	
		// Season follows the same rule: zero becomes one.
		if (team.season == 0 ) {
			team.season++;
		} 		
		if (playerHash ["gameCenterId"] != null) {
			team.gameCenterId = playerHash ["gameCenterId" ].ToString();
		} 
		if (playerHash ["googlePlayId"] != null) {
			team.googlePlayId = playerHash ["googlePlayId" ].ToString();
		} 
		if (playerHash ["carID"] != null) {
			team.carID= ParseIntProperty(playerHash ["carID" ], team.carID);
		} 
		
		return team;
	}
	 
	
	/// <summary>
	/// Converts through ToString and TryParse rather than a cast, so a boxed int and numeric text
	/// both parse. For example, 7 gives 7, while "x" with a fallback of 3 gives 3.
	/// </summary>
	private static int ParseIntProperty(object value, int fallback) {
		int result;
		if (value != null && int.TryParse(value.ToString(), out result)) {
			return result;
		}
		return fallback;
	}
	
	/// <summary>
	/// Returns 0 when gridID is missing or is not a number.
	/// </summary>
	public static int getGridID (this PhotonPlayer player) {
		int gridID = 0;
		if (player.customProperties["gridID"]!=null) {
			gridID = ParseIntProperty(player.customProperties["gridID"], gridID);
		} 
		return gridID;
	}
	
 
 
	/// <summary>
	/// Stores the string "true" on the local player; isReady only checks that the key exists and
	/// never reads this value.
	/// </summary>
	public static void SetToReady(this PhotonPlayer player){
		ExitGames.Client.Photon.Hashtable playerHash = new ExitGames.Client.Photon.Hashtable();
		playerHash["isReady"] = "true"; 
		PhotonNetwork.player.SetCustomProperties(playerHash);
	}
	
	
	/// <summary>
	/// Any non-null value counts as ready, so even a stored "false" would read as true.
	/// </summary>
	public static bool isReady (this PhotonPlayer player) {
		bool ready = false;
		if (player.customProperties["isReady"]!=null) {
			ready =  true;
		}
		return ready ;
	}
	
}
#endregion


#region Photon Room
public static class RoomExtensions  {
	
	/// <summary>
	/// Returns 0 when tier is missing or is not an integer.
	/// </summary>
	public static int getTier (this Room room) {
		int tier = 0 ;
		if (room.customProperties["tier"]!=null) {
			int parsedTier;
			if (int.TryParse(room.customProperties["tier"].ToString (), out parsedTier)) {
				tier = parsedTier;
			}
		}
		return tier ;
	}
	
	
	/// <summary>
	/// Writes to PhotonNetwork.room, the current room, rather than the room argument. The tier is
	/// stored as an int, which getTier reads back through ToString and TryParse.
	/// </summary>
	public static void SetTier(this Room room, int tier){
		Debug.Log ("changing room to tier-"+ tier +  "...");
		ExitGames.Client.Photon.Hashtable roomHash = new ExitGames.Client.Photon.Hashtable();
		roomHash["tier"] = tier;
		PhotonNetwork.room.SetCustomProperties(roomHash); 
	}	
	
	/// <summary>
	/// Defaults to track 1, not 0, when the key is missing or cannot be parsed.
	/// </summary>
	public static int getTrack (this Room room) {
		int track = 1 ;
		if (room.customProperties["track"]!=null) {
			int parsedTrack;
			if (int.TryParse(room.customProperties["track"].ToString (), out parsedTrack)) {
				track = parsedTrack;
			}
		}
		return track ;
	}
	
}

#endregion


#region Photon Colour Class
public static class colorExtensions  {
 
   /// <summary>
   /// Returns col unchanged when the text is null or shorter than 31 characters, splits into fewer
   /// than four parts, or has any part that fails to parse. Otherwise it returns a copy of col with
   /// r, g, b and a replaced.
   /// </summary>
   public static Color Parse(this Color col, string sColor)
    {
        // format is 'RGBA(0.000, 0.000, 0.000, 0.000)'
        // -> strip the irrelevant parts
        if (sColor == null || sColor.Length < 31)
        {
            return col;
        }
        // Drops the five-character "RGBA(" prefix and keeps 26 characters, so "RGBA(0.500, 0.250,
        // 1.000, 1.000)" becomes "0.500, 0.250, 1.000, 1.000". The length check above guarantees
        // Substring has enough text.
        sColor = sColor.Substring(5, 26);
        string[] parts = sColor.Split(new char[] { ',' });
        if (parts.Length < 4)
        {
            return col;
        }

        Color parsed = col;
        for (int i = 0; i < 4; i++)
        {
          	float value;
          	// The default number style accepts the leading space left after each comma.
          	if (!float.TryParse(parts[i], out value))
          	{
          		return col;
          	}
          	// Color's indexer maps 0 to r, 1 to g, 2 to b and 3 to a.
          	parsed[i]=value;
        }
		return parsed;
    }
}
#endregion
