/*
 * Fills one upgrade row's labels and slider from an upgradeClass. Advanced upgrades show either a
 * reset option or a locked price. Staged upgrades show their stage, the next price or MAX, and a
 * stat value interpolated from the stage.
 */
using UnityEngine;

public class UIupgradeItem : MonoBehaviour {
	public UILabel stageLabel;
	public UILabel subheadingLabel;
	public UILabel priceLabel;
	public UIButton button;
	public minMaxClass range;
	public UILabel statLabel;
	public UISlider slider;
	
	[System.Serializable]
	public class minMaxClass {
		public float min;
		public float max;
		public bool useDecimal;
	}
	
	public void refresh(upgradeClass upgrade){
		
		if (upgrade.advanced) {
			
			if (upgrade.unlocked) {
				subheadingLabel.text = "DEFAULT ALL TUNING SETTINGS";
				priceLabel.text = "RESET";
			}
			else {
				subheadingLabel.text = "LOCKED";
				// getPrice reads prices[0] for advanced upgrades; "N0" groups thousands, e.g.
				// 12500 shows as $12,500.
				priceLabel.text = "$" + upgrade.getPrice().ToString("N0");
			}

		}
		else {
			
			if (upgrade.isMaxStage()) {
				stageLabel.text = "STAGE " + upgrade.stage;
				subheadingLabel.text = string.Empty;
				priceLabel.text = "MAX";
			}
			else {
				stageLabel.text = "STAGE " + upgrade.stage;
				subheadingLabel.text = "NEXT UPGRADE";
				priceLabel.text = "$" + upgrade.getPrice().ToString("N0");
			}
			// The slider maps stage 0..13 onto 0..1, e.g. stage 6 gives about 0.46. InverseLerp
			// clamps, so stages above 13 still give 1.
			float sliderValue = Mathf.InverseLerp(0f, 13f, (float)upgrade.stage);
			slider.value = sliderValue;
			
			// The stat sits at the same fraction between range.min and range.max, e.g. min 100,
			// max 200 and stage 6 give about 146.
			float statValue = Mathf.Lerp(range.min, range.max, sliderValue);
			if (range.useDecimal) {
				statLabel.text = statValue.ToString("0.0");
			}
			else{
				statLabel.text = statValue.ToString("0");
			}
		}
	}
}
