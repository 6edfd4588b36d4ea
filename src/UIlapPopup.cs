/*
 * Lap-time popup: show fills the car graphic, the time and a signed gap, fades in, waits four
 * seconds and fades back out. When the reverse fade finishes the popup deactivates itself. show is
 * a coroutine and runs only through StartCoroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIlapPopup : UIbaseclass {
	public TweenAlpha tweener;
	
	public UILabel timeLabel;
	public UILabel gapLabel;
	
	public UISprite carSprite;
	
	public Color plusColor;
	public Color minusColor;
	
	public UIsideviewGraphic sideviewGraphic;
	
	void OnEnable() {
		EventDelegate.Add(tweener.onFinished, onTweenFinished);
	}
	
	void OnDisable() {
		EventDelegate.Remove(tweener.onFinished, onTweenFinished);
	}
	
	public IEnumerator show(teamClass team, float time, float gap) {
		sideviewGraphic.setData(team);
		
		timeLabel.text = time.ToString("0.000");
		
		string gapText = gap.ToString("0.000");
		// Positive gaps get a "+" and plusColor; zero and negative gaps use minusColor, and
		// negatives already carry their "-".
		if(gap>0) {
			gapText="+"+gapText;
			gapLabel.color=plusColor;
		}
		else {
			gapLabel.color=minusColor;
		}
		gapLabel.text=gapText;
		
		Open();
		tweener.Play(true);
		tweener.ResetToBeginning();
		
		yield return new WaitForSeconds(4f);
		tweener.Play(false);
		tweener.ResetToBeginning();
	}
	
	void onTweenFinished() {
		if(UITweener.current.direction==AnimationOrTween.Direction.Reverse) {
			Close();
		}
	}
	
}
