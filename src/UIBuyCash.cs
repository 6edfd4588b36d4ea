/*
 * Runs the store screen. The buttons pass fixed product indices to PurchaseManager.
 * OnProductDataLoaded writes store prices into the five product slots, then calls Refresh to mark
 * the unlock-everything slot as bought. Update enables the video-reward button only while an ad is
 * ready. Index 4 is unlock-everything and index 5 is remove-ads, so items and PurchaseManager's
 * list must share that order.
 */
using UnityEngine;



public class UIBuyCash : UIbaseclass
{

    /// <summary>
    /// Slots 0 to 4 match PurchaseManager product indices 0 to 4, and slot 4 is unlock-everything,
    /// so at least five entries are needed.
    /// </summary>
    public UIIAPitem[] items;
    public UIIAPitem watchVideoItem;
    public GameObject watchVideoBtnContent;
    public UIIAPitem removeAdsBtn;
    public UILabel UnlockEverythingDescriptionLabel;


    public override void Open()
    {
        UnlockEverythingDescriptionLabel.text = "ALL CARS, UPGRADES, TRACKS, REMOVE ADS, STICKERS";
        removeAdsBtn.gameObject.SetActive(true);

        NGUITools.SetActive(base.gameObject, true);
    }

    public void Refresh()
    {
        // Only the purchased case changes anything; slot 4 is not re-enabled here when the flag is
        // false.
        if ((bool)gameManager.Instance.unlockEverythingPurchased)
        {
            items[4].setPrice("PURCHASED");
            items[4].GetComponent<UIButton>().isEnabled = false;
        }
    }

    public void OnProductDataLoaded()
    {
        Debug.Log("UIBuyCash.OnProductDataLoaded ()");
        // A missing cached product leaves "BUY". Refresh runs last so that "PURCHASED" replaces
        // slot 4's price.
        for (int i = 0; i < 5; i++)
        {
            string price = "BUY";
            GoogleSkuInfo product = PurchaseManager.Instance.items[i].cachedProduct;
            if (product != null)
            {
                price = product.price;
            }
            items[i].setPrice(price);
        }
        Refresh();
    }
    void Update()
    {
        // Polled every frame, but the label and button change only when readiness flips.
        if (UnityEngine.Advertisements.Advertisement.isReady())
        {
            if (!watchVideoItem.btn.isEnabled)
            {
                watchVideoItem.setPrice("WATCH VIDEO");
                watchVideoItem.btn.isEnabled = true;
            }
        }
        else
        {
            if (watchVideoItem.btn.isEnabled)
            {
                watchVideoItem.setPrice("PLEASE WAIT...");
                watchVideoItem.btn.isEnabled = false;
            }
        }
    }

    public void OnHomeButton()
    {
        Close();
    }

    public void OnItem00Btn()
    {
		Debug.Log ("OnItem00Btn()");
        PurchaseManager.Instance.RequestInAppPurchase(0);
    }

    public void OnItem01Btn()
    {
        PurchaseManager.Instance.RequestInAppPurchase(1);
    }

    public void OnItem02Btn()
    {
        PurchaseManager.Instance.RequestInAppPurchase(2);
    }

    public void OnItem03Btn()
    {
        PurchaseManager.Instance.RequestInAppPurchase(3);
    }

    public void OnUnlockEverythingBtn()
    {
        PurchaseManager.Instance.RequestInAppPurchase(4);
    }

    public void OnWatchVideoBtn()
    {
        VideoAds.WatchVideoForReward(25);
    }

    public void OnRemoveAdsBtn()
    {
        PurchaseManager.Instance.RequestInAppPurchase(5);
    }

    public void OnRestorePurchasesBtn()
    {
        PurchaseManager.Instance.RequestRestorePurchases();
    }


}
