/*
 * Holds a colour swatch and a border sprite; setColor tints only the swatch.
 */
using UnityEngine;

public class UIcolorButton : MonoBehaviour {

	public UISprite colorSprite;
	public UISprite borderSprite;
	
	public void setColor(Color color) {
		colorSprite.color=color;
	}
}
