/*
 * Connects Google Play billing to the game and survives scene loads. Awake subscribes to the
 * billing events and initialises billing. When billing is supported, it queries the inventory for
 * every product identifier. The query result stores SKU info on matching items and processes each
 * owned purchase. Non-consumables are granted at once. Consumables are consumed first and granted
 * in the consume-success callback. Granting refreshes the shop menus, closes the processing popup
 * and saves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Security.Cryptography;

public class PurchaseManager : MonoBehaviour
{
    private static PurchaseManager instance;
    /// <summary>
    /// Finds the manager in the scene on first use and keeps that reference.
    /// </summary>
    public static PurchaseManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<PurchaseManager>();
            }
            return instance;
        }
    }

    // List of purchasable items
    public List<Purchase> items;
    
    /// <summary>
    /// Every goods type is followed by the same menu refresh, popup close and save.
    /// </summary>
    void AssignPurchasedGoods(Purchase item)
    {
        switch (item.goodsType)
        {
        case Purchase.GoodsType.coins:
            StartCoroutine("BuyCashAudioSequence");
            gameManager.credits += item.goodsQuantity;

            break;
        case Purchase.GoodsType.unlockEverything:
            Debug.Log("Unlock-Everything successfully purchased. Activating...");
            gameManager.Instance.UnlockEverything();
            break;
        case Purchase.GoodsType.removeAds:
            Debug.Log("Remove-Ads successfully purchased. Activating...");
            BannerAds.DeactivateAllAdvertisements();
            break;
        case Purchase.GoodsType.prototypeCar:
            Debug.Log("Prototype Car successfully purchased. Activating...");
            gameManager.Instance.OnPrototypeCarPurchased();
            break;
        }
        gameManager.Instance.buyCash.OnProductDataLoaded();
        gameManager.Instance.myCarsMenu.OnProductDataRecieved();
        gameManager.Instance.processingPurchasePopup.Close();
        gameManager.Instance.header.RefreshMenuText();
        gameManager.Instance.prefs.SaveGame();
    }

    IEnumerator BuyCashAudioSequence()
    {
        AudioController.Play("Coins27");
        yield return new WaitForSeconds(2f);
        AudioController.Stop("Coins27");
        AudioController.Play("Cash Register");
    }

    public Purchase GetItemFromProductId(string Id)
    {
        // If two items share an identifier, the later one wins. No match returns null.
        return items.FindLast(iap => iap.productIdentifier == Id);
    }

    public void Awake()
    {
        DontDestroyOnLoad(gameObject);

        GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
        
        Init();
    }

    private void Init()
    {
        GoogleIAB.init("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
    }
    
    /// <summary>
    /// Restoring only runs initialisation again. Owned purchases are handled when the inventory
    /// query reports them.
    /// </summary>
    public void RequestRestorePurchases()
    {
        Debug.Log("RequestRestorePurchases()");
        Init();
    }

    // Request purchase - this should be linked to a buy button of some sort
    public void RequestInAppPurchase(int Id)
    {
        Debug.Log("PurchaseManager.RequestInAppPurchase (" + Id + ")");
        // Id is an index into items, not a store product id.
        Purchase item = items[Id];
        // cachedProduct stays null until an inventory query matches the item. The purchase is
        // cancelled and billing is initialised again.
        if (item.cachedProduct == null)
        {
            Debug.Log("RequestInAppPurchase() ignored because requested product is null");
            gameManager.Instance.processingPurchasePopup.SetAsCancelled(2);
            Init();
            return;
        }
        
        gameManager.Instance.processingPurchasePopup.Open();
        GoogleIAB.purchaseProduct(item.cachedProduct.productId);
    }

    private void ProcessPurchase(GooglePurchase purchase)
    {
        Purchase item = GetItemFromProductId(purchase.productId);
        // Non-consumables are granted directly. Every other type is granted only after the consume
        // call succeeds. Owned non-consumables are granted again on each inventory query.
        if (item.type == Purchase.iapType.nonConsumable)
        {
            AssignPurchasedGoods(item);
        }
        else
        {
            ConsumePurchase(purchase);
        }
    }

    private void ConsumePurchase(GooglePurchase purchase)
    {
        GoogleIAB.consumeProduct(purchase.productId);
    }

    #region Google Callbacks

    void billingSupportedEvent()
    {
        Debug.Log("Android InApp Billing is supported. Querying inventory... ");
        List<string> ids = new List<string>();
        foreach (Purchase item in items)
        {
            ids.Add(item.productIdentifier);
        }
        GoogleIAB.queryInventory(ids.ToArray());
    }

    void billingNotSupportedEvent(string error)
    {
        Debug.Log("billingNotSupportedEvent: " + error);
    }

    void queryInventorySucceededEvent(List<GooglePurchase> googlePurchases, List<GoogleSkuInfo> products)
    {
        Debug.Log(string.Format("queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", googlePurchases.Count, products.Count));

        foreach (GoogleSkuInfo product in products)
        {
            Debug.Log("PRODUCT: " + product.title);
        }

        foreach (Purchase item in items)
        {
            // Items with no matching SKU keep their previous cachedProduct.
            GoogleSkuInfo product = products.Find(x => item.productIdentifier == x.productId);
            if (product != null)
            {
                item.cachedProduct = product;
            }
        }

        foreach (GooglePurchase p in googlePurchases)
        {
            ProcessPurchase(p);
        }

        gameManager.Instance.buyCash.OnProductDataLoaded();
        gameManager.Instance.myCarsMenu.OnProductDataRecieved();
    }

    void queryInventoryFailedEvent(string error)
    {
        Debug.Log("queryInventoryFailedEvent: " + error);
    }

    void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
    {
        Debug.Log("purchaseCompleteAwaitingVerificationEvent");
    }
    
    void purchaseSucceededEvent(GooglePurchase purchase)
    {
        Debug.Log("purchaseSucceededEvent: " + purchase.productId);
        ProcessPurchase(purchase);
    }

    void purchaseFailedEvent(string error, int response)
    {
        Debug.Log("purchaseFailedEvent: " + error + ", response: " + response);
        // Shows the processing popup as cancelled, the same as a request for a missing product.
        gameManager.Instance.processingPurchasePopup.SetAsCancelled(2);
    }
    
    void consumePurchaseSucceededEvent(GooglePurchase googlePurchase)
    {
        Debug.Log("consumePurchaseSucceededEvent: " + googlePurchase.productId);

        Purchase item = GetItemFromProductId(googlePurchase.productId);
        AssignPurchasedGoods(item);
    }

    void consumePurchaseFailedEvent(string error)
    {
        Debug.Log("consumePurchaseFailedEvent: " + error);
    }

    #endregion Google Callbacks
}
