/*
 * Drives a settings row with two sliders. Each slider's change event rewrites its label as the
 * name plus a whole-number percentage. open and disable switch the slider, thumb and info
 * colliders on or off and set the fade overlay's alpha, and reset centres both sliders. Listeners
 * are added in OnEnable and removed in OnDisable, so they follow the object's active state.
 */
using UnityEngine;

public class UIadvancedItem : MonoBehaviour {

	public UILabel headingLabel;
	public UISlider upperSlider;
	public UISlider lowerSlider;
	public UILabel upperLabel;
	public UILabel lowerLabel;
	
	public UISprite fadeoutSprite;
	public UISprite iconSprite;
	
	public string headingName="ADV. SETTING";
	public string upperName="FRONT";
	public string lowerName="REAR";
	
	public string iconSpriteID;
	
	public Collider infoCol;
	
	void Awake() {
		headingLabel.text = headingName;
		iconSprite.spriteName = iconSpriteID;
	}

	void OnEnable(){
		EventDelegate.Add(upperSlider.onChange, OnUpperChange);
		EventDelegate.Add(lowerSlider.onChange, OnLowerChange);
	}
	
	void OnDisable() {
		EventDelegate.Remove(upperSlider.onChange, OnUpperChange);
		EventDelegate.Remove(lowerSlider.onChange, OnLowerChange);
	}
	
	void OnUpperChange() {
		// UIProgressBar.current is the slider raising the event; 0.37 becomes "FRONT 37%", the
		// "00" format pads 0.05 to "05", and 1.0 gives "100".
		float val = UIProgressBar.current.value;
		upperLabel.text =  upperName+" "+(val*100).ToString("00") +"%";
	}
	
	void OnLowerChange() {
		float val = UIProgressBar.current.value;
		lowerLabel.text =  lowerName+" "+(val*100).ToString("00") +"%";
	}
	
	public void open() {
		fadeoutSprite.alpha=0;
		upperSlider.GetComponent<Collider>().enabled=true;
		lowerSlider.GetComponent<Collider>().enabled=true;
		upperSlider.thumb.GetComponent<Collider>().enabled=true;
		lowerSlider.thumb.GetComponent<Collider>().enabled=true;
		infoCol.enabled=true;
		
		// Labels are rebuilt straight from the sliders' current values, in the same format the
		// change handlers use.
		upperLabel.text =  upperName+" "+(upperSlider.value*100).ToString("00") +"%";
		lowerLabel.text =  lowerName+" "+(lowerSlider.value*100).ToString("00") +"%";
	}
	
	public void disable() {
		// A 0.7 overlay dims the row while its colliders are off, so neither slider nor thumb
		// takes input.
		fadeoutSprite.alpha=0.7f;
		upperSlider.GetComponent<Collider>().enabled=false;
		lowerSlider.GetComponent<Collider>().enabled=false;
		upperSlider.thumb.GetComponent<Collider>().enabled=false;
		lowerSlider.thumb.GetComponent<Collider>().enabled=false;
		infoCol.enabled=false;
	}
	
	public void reset() {
		upperSlider.value=0.5f;
		lowerSlider.value=0.5f;
	}
}
