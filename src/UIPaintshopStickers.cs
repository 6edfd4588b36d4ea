/*
 * Runs the paintshop's horizontal strip of hood stickers, with one prefab item per entry in
 * StickerDatabase.Instance.hoods. Picking an item, either by tapping it or by UICenterOnChild
 * centring it, records the id in selectionId and gm.team.hoodStickerId and refreshes the
 * paintshop. Enabling the strip tweens the garage view to the hood and subscribes to centring
 * events; disabling reverses both. Buying goes through the shared popup: OnBuyHoodStickerBtn
 * registers ConfirmationCallback, which charges credits, marks the sticker purchased and saves.
 */
using UnityEngine;
using System.Collections.Generic;


public class UIPaintshopStickers : MonoBehaviour {
	public UIScrollView scrollview;
	public SpringPanel springPanel;
	public UICenterOnChild centerOnChild;
	public GameObject swatchPrefab;
	public List<UIpaintshopStickerItem> items;
	int selectionId;
	
	static gameManager gm { get { return gameManager.Instance; } }
	
	void OnEnable() {
		gm.garage.TweenToPaintshopHoodStickers();
		centerOnChild.onCenter += OnCentered;
	}
	
	void OnDisable() {
		gm.garage.TweenToPaintshopSide();
		centerOnChild.onCenter -= OnCentered;
	}
	
	/// <summary>
	/// Called by UICenterOnChild once an item settles in the centre, so dragging the strip also
	/// changes the selection.
	/// </summary>
	void OnCentered(GameObject centeredObject) {
		int id = centeredObject.GetComponent<UIpaintshopStickerItem>().Id;
		ItemCallback(id);
	}
	
	/// <summary>
	/// Selects first, then springs the strip to the item. When the spring ends and the centring
	/// event reports the same id, ItemCallback's guard makes it a no-op.
	/// </summary>
	public void OnItemClicked(int Id) {
		if(Id != selectionId) {
			ItemCallback(Id);
			ScrollToItem(Id, 8f);	
		}
	}
	
	/// <summary>
	/// The early return stops repeated centring or clicks on the current item from refreshing the
	/// paintshop again.
	/// </summary>
	void ItemCallback(int Id) {
		if(Id == selectionId) return;
		selectionId = Id;
		gm.team.hoodStickerId = selectionId;
		gameManager.Instance.paintshop.Refresh();
	}
	
	/// <summary>
	/// Items sit at x = ID*285, so the content is moved to the negative of that. For example, ID 3
	/// at x 855 moves to x -855, which brings it to the centre. strength sets the SpringPanel's
	/// speed.
	/// </summary>
	public void ScrollToItem(int ID, float strength) {
		float _x = -items[ID].transform.localPosition.x;
		Vector3 pos = new Vector3(_x, transform.localPosition.y, transform.localPosition.z);
		SpringPanel.Begin(gameObject, pos, strength);
	}
	
	public void Refresh() {
		JumpToSelection();
		foreach(UIpaintshopStickerItem item in items) {
			item.Refresh();
		}
	}
	
	/// <summary>
	/// Appends one item per hood sticker. The list index equals the sticker id only while the list
	/// starts out empty, and every lookup by id (ScrollToItem, JumpToSelection,
	/// ConfirmationCallback) relies on that.
	/// </summary>
	public void BuildMenu() {
		if (items == null) {
			items = new List<UIpaintshopStickerItem>();
		}
		
		int ID;
		GameObject itemObject;
				for (ID=0; ID<StickerDatabase.Instance.hoods.Count; ID++) {
			itemObject = (GameObject) GameObject.Instantiate(swatchPrefab);
			itemObject.transform.parent = transform;
			// Spacing of 285 units; ScrollToItem and JumpToSelection both invert this offset.
			itemObject.transform.localPosition = new Vector3(ID*285, 0, 0);
			itemObject.transform.localScale = Vector3.one;
			// Zero-padded names such as "007" keep children in id order when sorted by name.
			itemObject.name = ID.ToString("000");
			
			UIpaintshopStickerItem item = itemObject.GetComponent<UIpaintshopStickerItem>();
			item.Init(ID);
			items.Add(item);
		}

		// jump to selected swatch
		JumpToSelection();
	}
	
	/// <summary>
	/// Unlike ScrollToItem, this places the selection immediately with no animation.
	/// gm.team.hoodStickerId must be a valid index into items.
	/// </summary>
	public void JumpToSelection() {
		float _x = -items[gm.team.hoodStickerId].transform.localPosition.x;
		Vector3 pos = new Vector3(_x, scrollview.transform.localPosition.y, scrollview.transform.localPosition.z);
		scrollview.transform.localPosition = pos;
		// The clip offset mirrors the position so the clipped region stays fixed on screen while
		// the content moves underneath it.
		GetComponent<UIPanel>().clipOffset = new Vector2(-pos.x, 0f);
	}
	
	/* BUTTONS */
	public void OnBuyHoodStickerBtn() {
		StickerDatabase.Sticker hoodSticker = StickerDatabase.Instance.hoods[selectionId];
		Debug.Log(hoodSticker.name + " purchased="+hoodSticker.purchased);
		// Already-purchased stickers open no popup.
		if(!hoodSticker.purchased) {
			// Clearing first ensures ConfirmationCallback is the only handler the popup will
			// invoke.
			gm.popup.callback = null;
			gm.popup.callback += ConfirmationCallback;
			gm.popup.OpenPopup("HOOD STICKER", "BUY THIS HOOD STICKER?", hoodSticker.price, hoodSticker.price.isAffordable());
		}
	}
	
	void ConfirmationCallback(popupBtn button, int callbackID) {
		// Cleared before acting so a later popup cannot call back into this purchase.
		gm.popup.callback = null;
		if(button == popupBtn.yes) {
			StickerDatabase.Sticker hoodSticker = StickerDatabase.Instance.hoods[selectionId];
			// Only the yes button charges; any other button just closes with no change.
			gameManager.credits -= hoodSticker.price;
			hoodSticker.purchased = true;
			gm.team.hoodStickerId = selectionId;
			items[selectionId].Refresh();
			gm.prefs.SaveGame();
			gm.paintshop.Refresh();
			gm.header.RefreshMenuText();
		}
	}
}
