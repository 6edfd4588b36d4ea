/*
 * Plays the alpha tween forward on enable and rewinds it on disable, so each showing starts the
 * fade again.
 */
using UnityEngine;

public class emptyWidget : MonoBehaviour {

	public TweenAlpha tweener;

	void OnEnable (){
		tweener.Play(true);
	}

	void OnDisable (){
		tweener.ResetToBeginning();
	}
}
