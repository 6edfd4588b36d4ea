// Stand-in for Prime31's Google In-App Billing plug-in (GoogleIAB, GoogleIABManager, GooglePurchase,
// GoogleSkuInfo; Google Play billing is not available here). The store always answers unpaid:
// billing is supported, the inventory lists the asked products found in `catalog` (productId ->
// price, filled by the host from the game's data) and no purchases, and a purchase fails as
// cancelled. Only a test's own call (markPaidForTest) makes a product paid: then buying it
// succeeds and the inventory lists it until it is consumed. Events arrive on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
	public string productId;
}

public class GoogleSkuInfo
{
	public string productId;
	public string price;
	public string title;
}

public static class GoogleIAB
{
	public static Dictionary<string, string> catalog = new Dictionary<string, string>();
	public static readonly HashSet<string> ownedProducts = new HashSet<string>();

	public static void markPaidForTest(string productId)
	{
		ownedProducts.Add(productId);
	}

	public static void init(string publicKey)
	{
		Engine.Post(GoogleIABManager.BillingSupported);
	}

	public static void queryInventory(string[] skus)
	{
		Engine.Post(() => {
			List<GooglePurchase> purchases = new List<GooglePurchase>();
			List<GoogleSkuInfo> products = new List<GoogleSkuInfo>();
			foreach (string sku in skus)
			{
				string price;
				if (catalog.TryGetValue(sku, out price)) products.Add(new GoogleSkuInfo { productId = sku, price = price, title = sku });
				if (ownedProducts.Contains(sku)) purchases.Add(new GooglePurchase { productId = sku });
			}
			GoogleIABManager.InventoryQueried(purchases, products);
		});
	}

	public static void purchaseProduct(string sku)
	{
		Engine.Post(() => GoogleIABManager.Purchased(sku, ownedProducts.Contains(sku)));
	}

	public static void consumeProduct(string sku)
	{
		Engine.Post(() => GoogleIABManager.Consumed(sku, ownedProducts.Remove(sku)));
	}
}

public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void BillingSupported() { PluginEvents.Fire(billingSupportedEvent, h => h()); }
	internal static void InventoryQueried(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { PluginEvents.Fire(queryInventorySucceededEvent, h => h(purchases, skus)); }

	internal static void Purchased(string sku, bool paid)
	{
		if (paid) PluginEvents.Fire(purchaseSucceededEvent, h => h(new GooglePurchase { productId = sku }));
		else PluginEvents.Fire(purchaseFailedEvent, h => h("User canceled", 1));
	}

	internal static void Consumed(string sku, bool wasOwned)
	{
		if (wasOwned) PluginEvents.Fire(consumePurchaseSucceededEvent, h => h(new GooglePurchase { productId = sku }));
		else PluginEvents.Fire(consumePurchaseFailedEvent, h => h("Item not owned: " + sku));
	}
}

// Delivers a plug-in event to its subscribers. A subscriber whose object was destroyed (the game
// restarted in a test with Engine.Reset) belongs to a run that is over and is skipped.
internal static class PluginEvents
{
	public static void Fire<T>(T handlers, Action<T> call) where T : Delegate
	{
		if (handlers == null) return;
		foreach (Delegate handler in handlers.GetInvocationList())
		{
			if (!(handler.Target is UnityEngine.Object owner) || UnityEngine.Object.Alive(owner)) call((T)handler);
		}
	}
}
