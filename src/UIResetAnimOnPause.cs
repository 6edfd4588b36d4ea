/*
 * Restarts the sibling UISpriteAnimation from its first frame when the object is enabled, and
 * again through a short coroutine when the app resumes from pause.
 */
using UnityEngine;
using System.Collections;

public class UIResetAnimOnPause : MonoBehaviour {

	void OnEnable() {
		UISpriteAnimation anim = GetComponent<UISpriteAnimation>();
		anim.ResetToBeginning();			
	}

	void OnApplicationPause(bool paused) {
		
		if(!paused && this.gameObject.activeInHierarchy) {			
			StartCoroutine( ResetSpriteAnimation() );
		}
	}
	
	IEnumerator ResetSpriteAnimation() {
		
		UISpriteAnimation anim = GetComponent<UISpriteAnimation>();
		anim.Pause();
		
		// The animation stays paused for 0.1 seconds before it is reset.
		yield return new WaitForSeconds( 0.1f );
		
		anim.ResetToBeginning();
	}
	
}
