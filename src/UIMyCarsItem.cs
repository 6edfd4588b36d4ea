/*
 * Sets one car slot in the car list to a look. Purchased shows RACE, available shows its price,
 * and locked shows a lock graphic and blocks the button; these three hide the selection sprites.
 * SetSelected shows those sprites and the SELECTED label but leaves the button and graphic as an
 * earlier call set them.
 */
using UnityEngine;
using System;

public class UIMyCarsItem : MonoBehaviour {

   public GameObject selection;

  public UILabel buttonLabel;
  public UIButton button;
  public UISprite graphicSprite;

  public String graphicSpriteName;

	/// <summary>
	/// Text that SetAvailable shows; the car menu fills it in.
	/// </summary>
	public string price;
	
	public void SetPurchased(){ 
		button.isEnabled = true;

    graphicSprite.spriteName = graphicSpriteName;

    UISprite[] sprites = selection.GetComponentsInChildren<UISprite>();
    foreach(UISprite mySprite in sprites){
      mySprite.alpha = 0;
    }

    buttonLabel.text = "RACE";
  }
	
	public void SetAvailable(){ 
		button.isEnabled = true;

    graphicSprite.spriteName = graphicSpriteName;

    UISprite[] sprites = selection.GetComponentsInChildren<UISprite>();
    foreach(UISprite mySprite in sprites){
      mySprite.alpha = 0;
    }

    buttonLabel.text = price;
  }
	
	public void SetLocked(){ 
		button.isEnabled = false;

    graphicSprite.spriteName = "locked car";

    UISprite[] sprites = selection.GetComponentsInChildren<UISprite>();
    foreach(UISprite mySprite in sprites){
      mySprite.alpha = 0;
    }

    buttonLabel.text = "LOCKED";
  }
	
	public void SetSelected(){
    UISprite[] sprites = selection.GetComponentsInChildren<UISprite>();
    foreach(UISprite mySprite in sprites){
      mySprite.alpha = 1;
    }

    buttonLabel.text = "SELECTED";
  }
}
