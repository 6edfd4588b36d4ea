/*
 * Fade screen with a tracked state: fadeIn activates the object and plays the tween forward,
 * fadeOut plays it back. When the forward tween ends, the state becomes open and onLoadingScreen
 * fires; when the reverse ends, it becomes closed and the object hides.
 */
using UnityEngine;

public class UIloading : UIbaseclass {

	
	public loadingstate state;
	public TweenAlpha tween;
	
	public delegate void eventHandler();
	
	public eventHandler onLoadingScreen;
	
	void OnEnable() {
		EventDelegate.Add(tween.onFinished, onTweenFinished);
	}
	
	void OnDisable() {
		EventDelegate.Remove(tween.onFinished, onTweenFinished);
	}
	
	void onTweenFinished() {
		
		if(UITweener.current.direction==AnimationOrTween.Direction.Reverse) {
			state=loadingstate.closed;
			Close();
		}
		else {
			state=loadingstate.open;
			if(onLoadingScreen!=null) {
				onLoadingScreen();
			}
		}
		
	}
	
	public void fadeIn() {
		state=loadingstate.fadingIn;
		NGUITools.SetActive(gameObject, true);
		tween.Play(true);	
	}
	
	public void fadeOut() {
		state=loadingstate.fadingOut;
		tween.Play(false);
	}
}
