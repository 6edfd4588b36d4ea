/*
 * Hides the other splash object and shows this one, then after 0.2 s fades the panel alpha to 0
 * over 0.3 s and deactivates itself.
 */
using UnityEngine;


public class UIsplash : MonoBehaviour {

    public GameObject welmeniaSplash;

	public void Open(){
        welmeniaSplash.SetActive(false);
		gameObject.SetActive(true);
		
		UIPanel panel = GetComponent<UIPanel>();
		
		Go.to( panel, 0.30f, new GoTweenConfig()
		      .setDelay(0.2f)
		      .floatProp("alpha", 0f)
		      .setEaseType(GoEaseType.QuadOut)
		      .onComplete( (thisTween) => {
			gameObject.SetActive(false);
			return;
			})
		      );
	}


}
