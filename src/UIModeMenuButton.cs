/*
 * Shows a mode button as usable or not. Disabled makes the sprite and label fully transparent and
 * blocks clicks.
 */
using UnityEngine;

public class UIModeMenuButton : MonoBehaviour {

	public UIButton btn;
	public UISprite headingSprite;
	public UILabel headingLabel;
	public Color transparentWhite;

	public void SetEnabled(){
		btn.isEnabled = true;
		headingSprite.color = Color.white;
		headingLabel.color = Color.black;
	}

	public void SetDisabled(){
		btn.isEnabled = false;
		headingSprite.color = Color.clear;
		headingLabel.color = Color.clear;
	}
}
