/*
 * Shows a car's side view and its time gap. updateData only stores the values, so nothing appears
 * until refreshAll or one of the single refresh methods is called. Enabling the object clears
 * both.
 */
using UnityEngine;

public class UIstandings : MonoBehaviour {

	public UILabel gapLabel;

	public Color plusColor;
	public Color minusColor;

	public UIsideviewGraphic sideviewGraphic;

	teamClass team;
	float gap;

	void OnEnable(){
		clearAll();
	}

	public void updateData(teamClass newTeam, float newGap){
		team = newTeam;
		gap = newGap;
	}
	
	public void clearAll(){
		clearCar();
		clearGap();
	}
	public void clearCar(){
		NGUITools.SetActive(sideviewGraphic.gameObject, false);
	}
	public void clearGap(){
		gapLabel.text = string.Empty;
	}
    
	public void refreshAll(){
		refreshCar();
		refreshGap();
	}
	public void refreshCar(){
		if(team != null ){
			NGUITools.SetActive(sideviewGraphic.gameObject, true);
			sideviewGraphic.setData(team);
		}

	}
	/// <summary>
	/// Shows three decimals, with a plus sign and plusColor only above zero: 0.5 gives +0.500. Zero
	/// and negative gaps use minusColor, so -0.25 gives -0.250.
	/// </summary>
	public void refreshGap(){
        string prefix = gap.ToString("0.000");
        if (gap > 0) {
            prefix = "+" + prefix;
            gapLabel.color = plusColor;
        } else {
            gapLabel.color = minusColor;
        }
        gapLabel.text = prefix;
        gapLabel.transform.localScale = new Vector3(1.3f,1,1);
	}

}
