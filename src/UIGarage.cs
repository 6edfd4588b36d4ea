/*
 * Runs the garage menu and its sub-shops around the shared menu car. Each Open variant shows the
 * header and this object, then switches the menu car to its garage pose; most variants also hide
 * the menu and open a sub-menu. The SetViewTo, Tween and Zoom methods pose the scene by moving the
 * background and gm.menuCar.carOffset, resizing the drag region and setting TBOrbit targets. Close
 * returns the car to its main-menu view.
 */
using UnityEngine;
using System.Collections;

public class UIGarage : UIbaseclass {
	public UIPaintshop paintBooth;
	public UIRepairShop repairshop;
	
	public vehicleController carController;
	public UIGestureListeningControl carGestureListener;
	public TBOrbit cam;
	public camAutoOrbit autoOrbit;
	public Transform DragRegion;
	public GameObject menu, carModel, background;
	public UILabel heading;

	/// <summary>
	/// Saved camera pose for one car panel. SetViewToPanel reads only its ideal yaw, pitch and
	/// distance.
	/// </summary>
	[System.Serializable]
	public class camBookmark {
		[HideInInspector]
		public string name;
		
		public Vector3 carOffset;
		public float carOffsetTweenTime;
		
		public Vector3 background;
		public float backgroundTweenTime;
		
		public float IdealYaw, minPitch, IdealPitch, IdealDistance, minDistance;
	}
	public camBookmark[] panelBookmarks;
	
	
	public override void Open() {
		gm.header.OpenAs(UIheader.Mode.menus);
		
		NGUITools.SetActive(this.gameObject, true);
		// ShowMenu also refreshes damage and applies the garage view; the OpenIn variants skip
		// this and hide the menu instead.
		ShowMenu();
		gm.menuCar.SwitchToGarage();
	}
	
	/// <summary>
	/// Opens straight into the my-cars sub-menu with the garage menu hidden. The paintshop and
	/// repairs variants below follow the same steps.
	/// </summary>
	public void OpenInMyCars() {
		gm.header.OpenAs(UIheader.Mode.menus);
		NGUITools.SetActive(this.gameObject, true);
		HideMenu();
		gm.menuCar.SwitchToGarage();
		gm.myCarsMenu.Open();
	}
	
	public void OpenInPaintshop() {
		gm.header.OpenAs(UIheader.Mode.menus);
		NGUITools.SetActive(this.gameObject, true);
		HideMenu();
		
		gm.menuCar.SwitchToGarage();
		gm.paintshop.Open();
	}
	
	public void OpenInRepairs() {
		gm.header.OpenAs(UIheader.Mode.menus);
		NGUITools.SetActive(this.gameObject, true);
		HideMenu();
		gm.menuCar.SwitchToGarage();
		gm.repairshop.OpenInGarage();
	}
	
	public override void Close() {
		NGUITools.SetActive(this.gameObject, false);
		gm.header.SetTeam(gm.team);
		// Puts the menu car back in its track pose with the main-menu camera.
		gm.menuCar.SetViewToMainMenu();
	}
	
	
	public void ShowMenu() {
		gm.header.OpenAs(UIheader.Mode.menus);
		
		NGUITools.SetActive(menu, true);
		
		gm.menuCar.Refresh();
		SetViewToGarage();
		heading.text = "GARAGE";
	}
	
	public void HideMenu() {
		NGUITools.SetActive(menu, false);
	}
	
	
	
	
	/// <summary>
	/// Garage pose. It sets only the camera's Ideal values, not the current Yaw or Pitch, and
	/// restarts auto-orbit after a 5 second cooldown.
	/// </summary>
	public void SetViewToGarage() {
		background.transform.localPosition = new Vector3(0, -200, 400);
		gm.menuCar.carOffset.transform.localPosition = new Vector3( -0.1f, -0.5f, -0.3f );
		
		DragRegion.localScale    = new Vector3( 2800f, 1400f, 1f );
		DragRegion.localPosition = new Vector3( 0, -128f, 0 );
		
		cam.IdealYaw     = 48f;
		cam.minPitch     = 2f;
		cam.IdealPitch   = 2f;
		cam.IdealDistance = 2.2f;
		cam.minDistance   = 2.0f;
		autoOrbit.activeWithCooldown( 5f );
	}
	
	
	public void SetViewToRepairshop() {
		background.transform.localPosition = new Vector3(0, -230, 390);
		gm.menuCar.carOffset.transform.localPosition = new Vector3( 0, -0.6f, -0.1f );
		
		DragRegion.localScale    = new Vector3( 2800f, 980f, 1f );
		DragRegion.localPosition = new Vector3( 0, 100f, 0 );
		
		// Sets the current Yaw and Pitch as well as the Ideal values, so this view starts from yaw
		// 60 rather than wherever the camera was.
		cam.Yaw          = 60f;
		cam.IdealYaw     = 27f;
		cam.minPitch     = 2f;
		cam.Pitch        = 2f;
		cam.IdealPitch   = 2f;
		cam.IdealDistance = 2.2f;
		cam.minDistance   = 2.0f;
		autoOrbit.deactivate();
	}
	
	
	/// <summary>
	/// Paint booth pose. ZoomOutPaintBooth restores the same background, car offset, drag region
	/// and Ideal camera values.
	/// </summary>
	public void SetViewToPaintBooth() {
		background.transform.localPosition = new Vector3(0, 0, 700);
		gm.menuCar.carOffset.transform.localPosition = new Vector3( 0, -0.2f, 0.15f );
		
		DragRegion.localScale    = new Vector3( 2800f, 720f, 1f );
		DragRegion.localPosition = new Vector3( 0, 167f, 0 );
		
		cam.Yaw          = 0f;
		cam.IdealYaw     = 0f;
		cam.minPitch     = 7f;
		cam.IdealPitch   = 20f;
		cam.Distance      = 2.6f;
		cam.IdealDistance = 2.6f;
		cam.minDistance   = 2.0f;
		autoOrbit.deactivate();
	}
	
	
	public void TweenToPaintshopHoodStickers() {
		// Returns early when the garage is hidden, so nothing moves under another menu.
		if (!this.gameObject.activeInHierarchy)
			return;
		
		Go.killAllTweensWithTarget( gm.menuCar.carOffset );
		// Tweens the car offset to the paint booth position over 0.3 seconds.
		Go.to(gm.menuCar.carOffset.transform, 0.3f, new GoTweenConfig()
			.localPosition(new Vector3( 0, -0.2f, 0.15f ))
			.setEaseType(GoEaseType.EaseInOutQuad));
		
		background.MoveTo( new Vector3(0, 0, 700 ), 2f, 0f, EaseType.easeOutExpo );
		
		cam.IdealYaw     = 71f;
		cam.IdealPitch   = 14f;
	}
	
	public void TweenToPaintshopSide() {
		if (!this.gameObject.activeInHierarchy)
			return;
		
		Go.killAllTweensWithTarget( gm.menuCar.carOffset );
		Go.to(gm.menuCar.carOffset.transform, 0.3f, new GoTweenConfig()
			.localPosition(new Vector3( 0, -0.2f, 0.15f ))
			.setEaseType(GoEaseType.EaseInOutQuad));
		
		background.MoveTo( new Vector3(0, 0, 700 ), 2f, 0f, EaseType.easeOutExpo );
		
		cam.IdealYaw   = 0f;
		cam.IdealPitch = 20f;
	}
	
	
	
	/// <summary>
	/// Zooming in uses the garage background position and drag region, while the car slides to its
	/// own closer offset.
	/// </summary>
	public void ZoomInPaintBooth() {
		Go.killAllTweensWithTarget( gm.menuCar.carOffset );
		Go.to(gm.menuCar.carOffset.transform, 0.3f, new GoTweenConfig()
			.localPosition(new Vector3( -0.2f, -0.6f, 0.15f ))
			.setEaseType(GoEaseType.EaseInOutQuad));
		
		background.MoveTo( new Vector3(0, -200, 400), 2f, 0f, EaseType.easeOutExpo );
		
		DragRegion.localScale    = new Vector3( 2800f, 1400f, 1f );
		DragRegion.localPosition = new Vector3( 0, -128f, 0 );
		
		cam.minPitch     = 2f;
		cam.IdealPitch   = 10f;
		
		cam.IdealDistance = 2.4f;
		cam.minDistance   = 2.0f;
		autoOrbit.deactivate();
	}
	
	public void ZoomOutPaintBooth() {
		Go.killAllTweensWithTarget( gm.menuCar.carOffset );
		Go.to(gm.menuCar.carOffset.transform, 0.3f, new GoTweenConfig()
			.localPosition(new Vector3( 0, -0.2f, 0.15f ))
			.setEaseType(GoEaseType.EaseInOutQuad));
		
		background.MoveTo( new Vector3(0, 0, 700), 2f, 0f, EaseType.easeOutExpo );
		
		DragRegion.localScale    = new Vector3( 2800f, 720f, 1f );
		DragRegion.localPosition = new Vector3( 0, 167f, 0 );
		
		cam.minPitch     = 7f;
		cam.IdealPitch   = 20f;
		
		cam.IdealDistance = 2.6f;
		cam.minDistance   = 2.0f;
		autoOrbit.deactivate();
	}
	
	
	public void SetViewToPanel(int i) {
		// The index must lie within panelBookmarks. Auto-orbit is turned off, as in the other
		// close-up views.
		camBookmark bookmark = panelBookmarks[i];
		
		cam.IdealYaw     = bookmark.IdealYaw;
		cam.IdealPitch   = bookmark.IdealPitch;
		cam.IdealDistance = bookmark.IdealDistance;
		autoOrbit.deactivate();
			
	}
	
	
	public void OnHomeButton() {
		StartCoroutine( "onHomeButton" );
	}
	
	
	
	IEnumerator onHomeButton() {
		// Waits until the blackout reports the open state, then swaps menus and fades the blackout
		// out.
		gm.blackout.fadeIn();
		while (gm.blackout.state != loadingstate.open)
			yield return null;
		
		
		gm.mainmenu.Open();
		Close();
		gm.blackout.fadeOut();
	}
	
	
	public void onBuyDollarsButton() {
		gm.buyCash.Open();
	}
	
	public void OnRepairsShopButton() {
		HideMenu();
		repairshop.OpenInGarage();
	}
	
	public void OnPaintBoothButton() {
		HideMenu();
		paintBooth.Open();
	}
	
	public void OnMyCarsButton() {
		HideMenu();
		gm.myCarsMenu.Open();
	}
}
