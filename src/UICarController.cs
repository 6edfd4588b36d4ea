/*
 * Drives the menu car display: it loads the current team's look and damage state onto the car and
 * switches between a main-menu pose on the track and a garage pose over a background. Open and
 * SwitchToGarage both run through SetTeam and Refresh, reading team, car and damage data from gm.
 * Other menus then move carOffset and the camera.
 */
using UnityEngine;

public class UICarController : MonoBehaviour {
	
	public gameManager gm;
	public vehicleController carController;
	public UIGestureListeningControl carGestureListener;
	public TBOrbit cam;
	public camAutoOrbit autoOrbit;
	public Transform DragRegion;
	public GameObject carOffset;
	public GameObject background;
	public carDamage damageController;
	
	[HideInInspector]
	public GameObject track;
	public Vector3 TrackPos;
	public Vector3 TrackRot;

	public void Open() {
		this.gameObject.SetActive( true );
		
		SetTeam( gm.team );
		Refresh();
		SetViewToMainMenu();
	}
	
	
	public void Close() {
		this.gameObject.SetActive( false );
	}
	
	/// <summary>
	/// Copies the decal and reflection of the car at team.carID in gm.cars into the given team
	/// object itself, then passes it to carController. carID must be a valid index into gm.cars.
	/// </summary>
	public void SetTeam( teamClass team ) {
		team.decal = gm.cars[team.carID].decal;
		team.reflection = gm.cars[team.carID].reflection;
		carController.loadTeamData( team );
	}
	
	
	public void Refresh() {
		// gm.carDamage is indexed by panel position, so it needs at least as many entries as there
		// are panels.
		for (int i=0; i<damageController.panels.Length; i++) {
			damageController.panels[i].maxDrag = gm.carDamage[i].maxDrag;
			damageController.panels[i].maxHealth = gm.carDamage[i].maxHealth;
			damageController.panels[i].maxDamage = gm.carDamage[i].maxDamage;
			damageController.panels[i].health = gm.carDamage[i].health;
		}
		damageController.RefreshMeshes();
		
	}
		
	public void SwitchToGarage() {
		// Opening first places the car in its track pose; the lines below then override that with
		// the garage pose at the origin.
		if (!this.gameObject.activeInHierarchy)
			Open();
		
		NGUITools.SetActive(background, true);
		
		if (track != null)
			track.SetActive(false);
		
		this.transform.position = Vector3.zero;
		this.transform.eulerAngles = Vector3.zero;
	}
	
	
	public void SetViewToMainMenu() {
		NGUITools.SetActive(background, false);
		
		if (track != null)
			track.SetActive(true);
		
		this.transform.position = TrackPos;
		this.transform.eulerAngles = TrackRot;
		
		this.gameObject.SetActive( true );
		
		SetTeam( gm.team );
		Refresh();
		NGUITools.SetActive(background, false);
		
		if (track != null)
			track.SetActive(true);
		
		this.transform.position = TrackPos;
		this.transform.eulerAngles = TrackRot;
		carOffset.transform.localPosition = new Vector3( -0.2f, -0.5f, -0.2f );
		
		DragRegion.localScale    = new Vector3( 2800f, 1400f, 1f );
		DragRegion.localPosition = new Vector3( 0, -128f, 0 );
		
		cam.Yaw          = 146f;
		cam.IdealYaw     = 146f;
		cam.minPitch     = 2f;
		cam.Pitch        = 2f;
		cam.IdealPitch   = 2f;
		cam.Distance      = 2.2f;
		cam.IdealDistance = 2.2f;
		cam.minDistance   = 2.0f;
		autoOrbit.activeWithCooldown( 5f );
	}
}
