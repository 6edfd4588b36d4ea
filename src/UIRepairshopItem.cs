/*
 * Holds one repair-shop row for a car panel. It shows the panel's display names from name1 and
 * name2, shows selection by making selectedSprite white or clear, and forwards taps to the repair
 * shop, which selects this row and deselects the others.
 */
using UnityEngine;

public class UIRepairshopItem : MonoBehaviour {
	public UIRepairShop repairshop;
	public UISlider damageSlider;
	public UISprite tickSprite;
	public UILabel  speedLabel;
	public UISprite selectedSprite;
	public UILabel  name1Label, name2Label;
	public string name1, name2;
	
	public void Awake() {
		name1Label.text = name1;
		name2Label.text = name2;
	}
	
	public void Select() {
		selectedSprite.color = Color.white;
	}
	
	public void Deselect() {
		selectedSprite.color = Color.clear;
	}
	
	public void OnTap() {
		repairshop.OnSelect(this);
	}
}
