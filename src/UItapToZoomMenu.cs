/*
 * Toggles the paint booth between menu and zoomed views. Each tap flips the mode, relabels the
 * button, slides this panel to a new height and tells the garage to zoom in or out.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;


public class UItapToZoomMenu : MonoBehaviour{

	public UIGarage garage;
	public TweenPosition leftTween;
	public TweenPosition centreTween;
	public TweenPosition rightTween;
	public TweenPosition backgroundTween;
	public TweenPosition purchaseTween;
	public TBOrbit orbitCam;

	public UILabel buttonLabel;

	/// <summary>
	/// Starts as menu, the enum's default, so the first tap zooms.
	/// </summary>
	mode Mode;
	enum mode{
		menu,
		zoomed
	}

	public void onTapToZoomButton(){
		if(Mode == mode.zoomed){
			openMenu();
		}else{
			zoom();
		}
	}

	public void zoom(){
		Mode = mode.zoomed;
		buttonLabel.text = "BACK";

		TweenTo(-1600);

		garage.ZoomInPaintBooth();
	}
	
	public void openMenu(){
		Mode = mode.menu;
		buttonLabel.text = "TAP TO ZOOM";

		TweenTo(-768);

		garage.ZoomOutPaintBooth();
	}

	void TweenTo(int yPos){
		Transform panelTransform = GetComponent<UIPanel>().transform;
		// Tweens still running on the panel are killed first, so a tap mid-slide starts a fresh
		// move from the current position.
		Go.killAllTweensWithTarget(panelTransform);
		Go.to( panelTransform, 0.30f, new GoTweenConfig().localPosition(new Vector3(0f,yPos,0f),false).setEaseType(GoEaseType.QuadOut) );
	}
}
