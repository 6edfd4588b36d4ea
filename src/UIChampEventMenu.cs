/*
 * Championship event menu: Open switches the manager to championship mode, shows the menu car and
 * fades in, then marks the current round among five event rows.
 */
using UnityEngine;

public class UIChampEventMenu : MonoBehaviour {

	public gameManager gm;
	public UILabel headingLabel;
	public UIChampEventItem[] items;
	


	public void Close(){
		NGUITools.SetActive(gameObject, false);

	}
	
	public void Open(){
		gm.SwitchManager(RaceType.champ);
		gm.header.OpenAs(UIheader.Mode.menus);
		NGUITools.SetActive(gameObject, true);
		gm.menuCar.SetViewToMainMenu();
		gm.blackout.fadeOut();
		Refresh();
		
	}
	void Refresh(){
		headingLabel.text = "CHAMPIONSHIP SEASON " + gm.team.season;

		items[0].Darken();
		items[1].Darken();
		items[2].Darken();
		items[3].Darken();
		items[4].Darken();
		
		// Round is 1-based and must be 1 to 5, so round 3 highlights items[2].
		items[(gm.championship.round -1)].Highlight();

	}
	public void OnContinueBtn(){
		gm.repairshop.Open();
		Close();
	}
	public void OnHomeButton(){
		gm.mainmenu.Open();
		Close();
	}
}
