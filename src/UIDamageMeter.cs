/*
 * Shows one health slider per car panel, turns a bar red below a quarter of max health, and dims
 * or restores the whole meter.
 */
using UnityEngine;

public class UIDamageMeter : MonoBehaviour {
	public UISlider[] sliders;
	public UIPanel panel;
	public Color greenColor;
	public Color redColor;
	
	
	public void Open() {
		NGUITools.SetActive(this.gameObject, true);
	}
	
	public void Close() {
		NGUITools.SetActive(this.gameObject, false);
	}
	
	public void SetMeter(int i, float health, float maxHealth) {
		// InverseLerp clamps the result to 0..1 and gives 0 when maxHealth is 0. For example,
		// health 20 of 100 gives 0.2, which is below 0.25 and turns the bar red.
		float percent = Mathf.InverseLerp(0, maxHealth, health);
		
		sliders[i].value = percent;
		
		if (percent < 0.25f)
			sliders[i].foregroundWidget.GetComponent<UISprite>().color = redColor;
		else
			sliders[i].foregroundWidget.GetComponent<UISprite>().color = greenColor;
	}
	
	public void FadeOut() {
		panel.alpha = 0.2f;
	}
	
	public void FadeIn() {
		panel.alpha = 1f;
	}
}
