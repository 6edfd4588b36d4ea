/*
 * Shows the cash bonus for the latest completed lap: the last position in lapStandings picks the
 * multiplayer lap bonus, written into that lap's row; Reset hides every row.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIlapPrizeWidget : UIbaseclass {

	public UIlapPrizeItem[] items;
	
	public void Refresh(List<int> lapStandings) {
		
		int numLapsComplete = lapStandings.Count;
		
		if(numLapsComplete>0) {
			
			int position = lapStandings[numLapsComplete-1];
			int value = gameManager.Instance.multiplayer.GetLapBonusCash(position);
			
			items[numLapsComplete-1].SetPrize(value);
		}
		
	}
	
	public void Reset() {
		foreach(UIlapPrizeItem item in items) {
			item.Clear();
		}
	}
}
