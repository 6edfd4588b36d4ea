/*
 * Runs the repair shop, listing car panels where items[i] matches gm.carDamage[i]. It shows each
 * panel's health, lost top speed and repair price, and sells repairs for one selected panel or,
 * with nothing selected, for all panels. It opens either in race flow (Open) or from the garage
 * (OpenInGarage), which differ in button layout and where the home button leads. Selecting an item
 * calls back through OnSelect, and every change ends in Refresh, which recomputes sliders, labels
 * and the price.
 */
using UnityEngine;

public class UIRepairShop : MonoBehaviour {
	public gameManager gm;
	public repairshopMode Mode;
	public UIGarage garage;
	public UIDamageMeter damageMeter;
	public UILabel priceLabel, headingLabel, buttonTitleLabel;
	public UIRepairshopItem[] items;
	UIRepairshopItem selectedItem;
	public Transform panelButtons;
	public Transform repairButton;
	public Collider continueButton;
	public Transform practiceBtn;
	public Color greenColor, redColor;
	
	/// <summary>
	/// Race-flow layout. Buttons are hidden by moving them to y -1000, off screen.
	/// </summary>
	public void Open() {
		gm.header.OpenAs(UIheader.Mode.menus);
		Mode = repairshopMode.race;
		gm.menuCar.SwitchToGarage();
		panelButtons.localPosition = new Vector3(0, 185, 0);
		repairButton.localPosition = new Vector3(695, -190, 0);
		continueButton.transform.localPosition = new Vector3(0, -645, 0);
		if(gm.menuMode == RaceType.multiplayer) ShowPracticeButton();
		else HidePracticeButton();
		headingLabel.text = gm.modeName;
		Init();
		gm.blackout.fadeOut();
	}
	
	public void OpenInGarage() {
		Mode = repairshopMode.garage;
		panelButtons.localPosition = Vector3.zero;
		repairButton.localPosition = new Vector3(695, -292, 0);
		continueButton.transform.localPosition = new Vector3(0, -1000, 0);
		garage.heading.text = "REPAIRS";
		headingLabel.text = string.Empty;
		HidePracticeButton();
		Init();
	}
	
	/// <summary>
	/// Every opening starts with no selection, which means "repair all".
	/// </summary>
	void Init () {
		NGUITools.SetActive(gameObject, true);
		garage.SetViewToRepairshop();
		foreach(UIRepairshopItem item in items) DeselectItem(item);
		selectedItem = null;
		Refresh();
	}
	
	public void Close () {
		NGUITools.SetActive(gameObject, false);
	}
	
	/// <summary>
	/// Per panel, t is health as a fraction of max, clamped to 0..1. Bars under 25% are red. The
	/// tick shows only at full health. The speed penalty is maxMphLost*(1-t): with maxMphLost 20
	/// and t 0.6 it reads "-8 MPH".
	/// </summary>
	void Refresh () {
		gm.menuCar.Refresh();
		for(int i = 0; i < items.Length; i++) {
			float max = gm.carDamage[i].maxHealth;
			float health = gm.carDamage[i].health;
			float t = Mathf.InverseLerp(0, max, health);
			if(t < 0.25f) {
				items[i].damageSlider.foregroundWidget.GetComponent<UISprite>().color = redColor;
			} else {
				items[i].damageSlider.foregroundWidget.GetComponent<UISprite>().color = greenColor;
			}
			items[i].damageSlider.value = t;
			RefreshDamageMeter();
			if(health == max) {
				items[i].tickSprite.color = Color.white;
			} else {
				items[i].tickSprite.color = Color.clear;
			}
			float maxMph = 0; string speedText = string.Empty;
			if(health < max) {
				maxMph = Mathf.RoundToInt(gm.carDamage[i].maxMphLost*(1-t));
			}
			if(maxMph > 0) {				
				speedText = "-"+ maxMph.ToString("0") +" MPH";
			}
			items[i].speedLabel.text = speedText;
		}
		
		// A zero price, meaning nothing to repair in scope, hides the repair button altogether.
		int cost = getCost(selectedItem);
		if(cost == 0) {
			repairButton.gameObject.SetActive(false);
		} else {
			repairButton.gameObject.SetActive(true);
			priceLabel.text = "$"+ cost.ToString("N0");
		}
		
		if(selectedItem == null) {
			buttonTitleLabel.text = "REPAIR ALL";
		} else {
			buttonTitleLabel.text = "REPAIR PANEL";
		}
	}


	void ShowPracticeButton() {
		practiceBtn.localPosition = new Vector3(-190f, -630f, 0f);
	}

	void HidePracticeButton() {
		practiceBtn.localPosition = new Vector3(-190f, -1000f, 0f);
	}
	
	UIRepairshopItem getFirstDamagedPanel() {
		int panelID = 0;
		for(int i = 0; i < gm.carDamage.Length; i++) {
			if(gm.carDamage[i].health < gm.carDamage[i].maxHealth) {
				panelID = i;
				break;
			}
		}
		return items[panelID];
	}

	/* ITEM METHODS */
	public void OnSelect(UIRepairshopItem selection) {
		for(int i = 0; i < items.Length; i++) {
			if(selection == items[i]) {
				SelectItem(items[i]);
				garage.SetViewToPanel(i);
			} else {
				DeselectItem(items[i]);
			}
		}
		Refresh();
	}
	
	void SelectItem(UIRepairshopItem item) {
		item.Select();
		selectedItem = item;
	}
	
	void DeselectItem(UIRepairshopItem item) {
		item.Deselect();
	}
	
	/* COSTS */
	panelHealth getPanel(UIRepairshopItem item) {
		int itemID = 0;
		for(int i = 0; i < items.Length; i++) {
			if(items[i] == item) itemID = i;
		}
		return gm.carDamage[itemID];
	}
	
	/// <summary>
	/// Cost grows linearly with damage: maxHealth 100, health 60 and maxCost 500 give 0.4 of 500,
	/// or 200. The int cast truncates, so 199.9 becomes 199.
	/// </summary>
	int getRepairCost(UIRepairshopItem item) {
		panelHealth panel = getPanel(item);
		float damageFraction = (panel.maxHealth - panel.health)/panel.maxHealth;
		float cost = Mathf.Lerp(0, panel.maxCost, damageFraction);
		return (int)cost;
	}
	
	/// <summary>
	/// Sums the truncated cost of each panel, so it can be a few units below the truncated total of
	/// the raw sums.
	/// </summary>
	int getRepairAllCost() {
		int cost = 0;
		foreach(UIRepairshopItem item in items) {
			cost += getRepairCost(item);
		}
		return cost;
	}
	
	/// <summary>
	/// A null item means "repair all".
	/// </summary>
	int getCost(UIRepairshopItem item) {
		int cost = 0;
		if(item == null) {
			cost = getRepairAllCost();
		} else {
			cost = getRepairCost(item);
		}
		return cost;
	}
	
	public bool isAffordable() {
		bool afford = false;
		if(gameManager.credits >= getCost(selectedItem)) {
			afford = true;
		}
		return afford;
	}

	void RefreshDamageMeter() {
		for(int i = 0; i < items.Length; i++) {
			damageMeter.SetMeter(i, gm.carDamage[i].health, gm.carDamage[i].maxHealth);
		}
	}
	
	/* OPTION METHODS */	
	public void OnHomeButton() {
		// From the race flow, the home button returns to the championship event menu or the mode
		// menu; from the garage, it returns to the main menu.
		if (Mode == repairshopMode.race) {
			if(gm.menuMode == RaceType.champ) gm.champEventMenu.Open();
			else gm.modeMenu.Open();
		} else {
			gm.mainmenu.Open();
		}
		gm.header.SetTeam(gm.team);
		gm.menuCar.SetTeam(gm.team); 
		gameObject.SetActive(false);
		gm.garage.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Switches the menu mode to qualify before continuing, so practice runs through the same
	/// tuning step as a normal race.
	/// </summary>
	public void OnPracticeButton() {
		gm.menuMode = RaceType.qualify;
		OnContinueButton();
	}
	
	public void OnRepairsButton() {
		// Clearing first leaves purchaseRepairs as the popup's only callback.
		gm.popup.callback = null;
		gm.popup.callback += purchaseRepairs;
		string msg = "REPAIR PANEL?";
		if(selectedItem == null) msg = "REPAIR ALL?";
		
		gm.popup.OpenPopup("CONFIRM", msg, getCost(selectedItem), isAffordable());
	}
	
	void purchaseRepairs(popupBtn button, int callbackID) {
		gm.popup.callback = null;
		if(button == popupBtn.yes) {
			// The price is taken before any panel is reset, because it is derived from the current
			// damage.
			int cost = getCost(selectedItem);
			gameManager.credits -= cost;
			if(selectedItem == null) {
				foreach(panelHealth ph in gm.carDamage) ph.Reset();
			} else {
				getPanel(selectedItem).Reset();
			}
			gm.prefs.SaveGame();
			gm.header.RefreshMenuText();
			Refresh();
		}
	}
		
	public void OnContinueButton() {
		gm.tuning.Open();
		Close();
	}
}
