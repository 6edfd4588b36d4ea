/*
 * Runs the paintshop colour strip, creating one swatch per entry in gm.colours.palette. A swatch
 * picked by tap or by UICenterOnChild centring is written into whichever colour slot the
 * paintshop's current mode names, and the paintshop is refreshed. Swatches are parented under the
 * centring component so it can snap to them, and the strip first opens scrolled to the team
 * colour.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPaintshopSwatches : MonoBehaviour {
	public UIScrollView scrollView;
	public UICenterOnChild centerOnChild;
	public GameObject swatchPrefab;
	private List<GameObject> items;
	int selectionId;
	
	static gameManager gm { get { return gameManager.Instance; } }
	
	void OnEnable() {
		centerOnChild.onCenter += OnCentered;
	}
	
	void OnDisable() {
		centerOnChild.onCenter -= OnCentered;
	}
	
	/// <summary>
	/// The comparison skips re-applying when centring reports the swatch that is already selected,
	/// for example after OnItemClicked's own scroll finishes.
	/// </summary>
	void OnCentered(GameObject centeredObject) {
		int id = centeredObject.GetComponent<UIswatchButton>().ID;
		if(id != selectionId) ItemCallback(id);
	}
	
	public void OnItemClicked(int Id) {
		if(Id != selectionId) {
			ItemCallback(Id);
			ScrollToItem(Id, 8f);	
		}
	}
	
	/// <summary>
	/// The paintshop mode chooses the target: the team colour, or the number's fill, inner border
	/// or outer border. Each case stores both the palette index on gm and the colour itself.
	/// </summary>
	void ItemCallback(int Id) {
		selectionId = Id;
		switch (gameManager.Instance.paintshop.mode) { 
		case UIPaintshop.modeType.team:
			gm.teamColorID = selectionId;
			gm.team.colour = gm.colours.palette[selectionId];
			break;
		case UIPaintshop.modeType.fill: gm.fillColorID = selectionId; gm.team.num.fill = gm.colours.palette[selectionId]; break;
		case UIPaintshop.modeType.innerBorder: gm.innerColorID = selectionId; gm.team.num.inner = gm.colours.palette[selectionId]; break;
		case UIPaintshop.modeType.outerBorder: gm.outerColorID = selectionId; gm.team.num.outer = gm.colours.palette[selectionId]; break;
		}
		gameManager.Instance.paintshop.Refresh();
	}
	
	/// <summary>
	/// Targets the negative of the swatch's x; swatches are 285 apart, so swatch 2 scrolls to x
	/// -570.
	/// </summary>
	public void ScrollToItem(int ID, float strength) {
		Vector3 pos = new Vector3(-items[ID].transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
		SpringPanel.Begin(gameObject, pos, strength);
	}
	
	public void BuildMenu() {
		if (items == null) {
			items = new List<GameObject>();
		}
		
		int ID;
		GameObject itemObject;
		for (ID=0; ID<gm.colours.palette.Length; ID++) {
			itemObject = (GameObject) GameObject.Instantiate(swatchPrefab);
			// Parenting under centerOnChild's transform makes the swatches the children that
			// UICenterOnChild chooses between.
			itemObject.transform.parent = centerOnChild.transform;
			itemObject.transform.localPosition = new Vector3(ID*285, 0, 0);
			itemObject.transform.localScale = Vector3.one;
			itemObject.name = ID.ToString("000");
			
			UIswatchButton swatch = itemObject.GetComponent<UIswatchButton>();
			swatch.setColor(gm.colours.palette[ID]);
			swatch.setID(ID);
			items.Add(itemObject);
		}
		
		// jump to selected swatch
		JumpToSelection();
	}
	
	/// <summary>
	/// Shifts by, rather than to, the swatch's offset, and subtracts the same amount from the clip
	/// offset so the visible region stays in place. It always uses gm.teamColorID, whatever the
	/// paintshop mode is.
	/// </summary>
	void JumpToSelection() {
		Vector3 vec = new Vector3(-items[gm.teamColorID].transform.localPosition.x, 0, 0);
		scrollView.transform.localPosition += vec;

		UIPanel panel = GetComponent<UIPanel>();
		Vector2 offset = panel.clipOffset;
		offset.x -= vec.x;
		offset.y -= vec.y;
		panel.clipOffset = offset;
	}
}
