/*
 * Describes one in-app purchase for the inspector: its store product identifier, whether it is
 * consumable, and which goods it grants and how many.
 */
using UnityEngine;

[System.Serializable]
public class Purchase {
	public string name;
	public iapType type;
	public string productIdentifier;
	public int goodsQuantity;
	public GoodsType goodsType;
	
	public enum iapType {
		consumable,
		nonConsumable,
	}
	
	public enum GoodsType {
		coins,
		coinDoubler,
		unlockEverything,
		removeAds,
		prototypeCar
	};
	
	public GoogleSkuInfo cachedProduct;
	
	/// <summary>
	/// Returns the cached store product's price text, or "BUY" while no product has been cached.
	/// </summary>
	public string price {
		get {
			string temp = string.Empty;
			if (cachedProduct == null) {
				temp = "BUY";
			}
			else {
				temp = cachedProduct.price;
			}
			return temp;
		}
	}
}
