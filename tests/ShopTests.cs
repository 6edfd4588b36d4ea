/*
 * Covers in-app purchases and rewarded video through the GoogleIAB and Advertisement classes used
 * here. A buy succeeds only when markPaidForTest has marked its product beforehand; otherwise the
 * purchase ends with the cancelled message. The constructor and Dispose clear the owned products
 * around every test, and Dispose puts the next video result back to Finished. Boot.Start checks
 * that granted goods and credits come back from the save.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class ShopTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this runs before every test.
    /// </summary>
    public ShopTests() { GoogleIAB.ownedProducts.Clear(); Engine.errors.Clear(); }

    public void Dispose()
    {
        GoogleIAB.ownedProducts.Clear();
        // Restores the default video result, since a test sets Skipped.
        Advertisement.nextResult = ShowResult.Finished;
    }

    const string Cancelled = "YOUR PAYMENT WAS CANCELLED BEFORE IT WAS COMPLETED.";

    [Fact]
    public void UnpaidBuysEndCancelledAndGrantNothing()
    {
        gameManager gm = Boot.Fresh();
        // The car menu's price for car 3 is read from the store catalog entry for the prototype
        // car.
        Assert.Equal(GoogleIAB.catalog["com.game.prototypecar"], gm.myCarsMenu.items[3].price);
        Boot.Send("Game Manager", "OnBuyDollarsButton");
        string screen = Boot.Screen();
        Assert.Contains("UIBuyCash/items0/priceLabel: $0.99", screen);
        Assert.Contains("UIBuyCash/items4/priceLabel: $6.99", screen);
        int credits = gameManager.credits;
        // Every unpaid buy waits 3 seconds, must show the cancelled message with the close button
        // enabled, and is closed before the next buy.
        foreach (string buy in new[] { "OnItem00Btn", "OnItem03Btn", "OnUnlockEverythingBtn", "OnRemoveAdsBtn" })
        {
            Boot.Send("UIBuyCash", buy);
            Engine.Run(3f);
            Assert.Contains("UIprocessingPurchasePopup/messageLabel: " + Cancelled, Boot.Screen());
            Assert.True(gm.processingPurchasePopup.closeBtn.isEnabled);
            Boot.Send("UIprocessingPurchasePopup", "OnCloseBtn");
        }
        // Buying car 3 and restoring from settings also end cancelled, leaving credits, unlocks
        // and banner ads as they were.
        gm.myCarsMenu.OnCar03Button();
        gm.settingsMenu.OnRestorePurchasesBtn();
        Engine.Run(3f);
        Assert.Contains(Cancelled, Boot.Screen());
        Assert.Equal(credits, (int)gameManager.credits);
        Assert.False(gm.unlockEverythingPurchased || gm.cars[3].purchased || gm.cars[1].purchased);
        Assert.True(gm.bannerAdsEnabled);
    }

    [Fact]
    public void PaidCreditPackAddsItsCreditsOnceAndSavesThem()
    {
        gameManager gm = Boot.Fresh();
        int credits = gameManager.credits;
        // The paid pack adds 30000 credits and the processing popup closes within a second.
        GoogleIAB.markPaidForTest("com.game.credits2");
        gm.buyCash.Open();
        Boot.Send("UIBuyCash", "OnItem01Btn");
        Engine.Run(1f);
        Assert.Equal(credits + 30000, (int)gameManager.credits);
        Assert.False(gm.processingPurchasePopup.gameObject.activeSelf);
        // A second tap and a restore must not add the pack again; the restart then shows the
        // single grant was saved.
        Boot.Send("UIBuyCash", "OnItem01Btn");
        Boot.Send("UIBuyCash", "OnRestorePurchasesBtn");
        Engine.Run(3f);
        Assert.Equal(credits + 30000, (int)gameManager.credits);
        Boot.Start();
        Assert.Equal(credits + 30000, (int)gameManager.credits);
    }

    [Fact]
    public void PaidUnlockEverythingUnlocksCarsTracksAndUpgradesAcrossARestart()
    {
        gameManager gm = Boot.Fresh();
        GoogleIAB.markPaidForTest("com.game.unlockeverything");
        gm.buyCash.Open();
        Boot.Send("UIBuyCash", "OnUnlockEverythingBtn");
        Engine.Run(1f);
        // Owned products are cleared before the restart, so the unlocks checked after it come from
        // the save.
        GoogleIAB.ownedProducts.Clear();
        gm = Boot.Start();
        gm.buyCash.Open();
        Assert.True(gm.unlockEverythingPurchased);
        Assert.All(gm.cars, c => Assert.True(c.purchased && c.unlocked));
        Assert.All(gm.tracks, t => Assert.True(t.purchased));
        // Upgrade module 2 is at stage 13 and module 3 unlocked, and the unlock-everything item
        // reads PURCHASED with its button disabled.
        Assert.Equal(13, gm.upgradeModules[2].stage);
        Assert.True(gm.upgradeModules[3].unlocked);
        Assert.Contains("UIBuyCash/items4/priceLabel: PURCHASED", Boot.Screen());
        Assert.False(gm.buyCash.items[4].GetComponent<UIButton>().isEnabled);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void RemoveAdsDropsTheBannerForGoodAndRestoreGrantsOnlyWhatIsOwned()
    {
        gameManager gm = Boot.Fresh();
        Assert.True(AdMobAndroid.bannerVisible);
        GoogleIAB.markPaidForTest("com.game.removeads");
        gm.buyCash.Open();
        Boot.Send("UIBuyCash", "OnRemoveAdsBtn");
        Engine.Run(1f);
        Assert.False(AdMobAndroid.bannerVisible);
        GoogleIAB.ownedProducts.Clear();
        // The banner count is noted so the restart can be shown to create no new banner once ads
        // are removed.
        int banners = AdMobAndroid.bannersCreated;
        gm = Boot.Start();
        Assert.Equal(banners, AdMobAndroid.bannersCreated);
        Assert.False(gm.buyCash.removeAdsBtn.btn.isEnabled);
        // The buy-cash remove-ads button is the first entry in removeAdsBtns, and it is disabled.
        Assert.Same(gm.buyCash.removeAdsBtn.btn, gm.removeAdsBtns[0]);

        // Restoring from the car menu with only the prototype car paid grants car 3, selects it
        // for the team and leaves unlock everything off.
        GoogleIAB.markPaidForTest("com.game.prototypecar");
        gm.myCarsMenu.OnRestorePurchasesButton();
        Engine.Run(1f);
        Assert.True(gm.cars[3].purchased);
        Assert.Equal(3, gm.team.carID);
        Assert.False(gm.unlockEverythingPurchased);
    }

    [Fact]
    public void FinishedVideoAddsItsRewardASkippedOneDoesNot()
    {
        gameManager gm = Boot.Fresh();
        int credits = gameManager.credits;
        // Console output is captured to check that no video failed to start; the finally puts the
        // old writer back even when an assert fails.
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            gm.buyCash.Open();
            Boot.Send("UIBuyCash", "OnWatchVideoBtn");
            Engine.Run(0.5f);
            // The first finished video adds 25; a skipped one adds nothing and the banner stays
            // active.
            Assert.Equal(credits + 25, (int)gameManager.credits);
            Advertisement.nextResult = ShowResult.Skipped;
            Boot.Send("watch video banner", "OnBtnClicked");
            Engine.Run(0.5f);
            Assert.Equal(credits + 25, (int)gameManager.credits);
            Assert.True(GameObject.Find("watch video banner").activeSelf);
            Advertisement.nextResult = ShowResult.Finished;
            Boot.Send("watch video banner", "OnBtnClicked");
            Engine.Run(0.5f);
        }
        finally { Console.SetOut(console); }
        // The finished banner video adds 100, so the total is 25 + 100 = 125 over the start, shown
        // in the header with group separators.
        Assert.Equal(credits + 125, (int)gameManager.credits);
        Assert.DoesNotContain("couldn't be started", log.ToString());
        Assert.Contains("UIheader/credits: $" + (credits + 125).ToString("N0"), Boot.Screen());
        Boot.Start();
        Assert.Equal(credits + 125, (int)gameManager.credits);
    }
}
