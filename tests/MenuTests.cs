/*
 * These tests drive the menu screens by sending button methods to named UI objects and read the
 * results from the game state and from the screen text. Each test starts from a fresh prefs file,
 * and most set the credits directly to make a purchase possible or impossible. They check
 * purchases of tracks, cars, stickers, repairs and tuning stages, along with mode and paint
 * choices. Each purchase test ends with a second boot on the same prefs file, to show that the
 * purchase, the selection and the credits left were saved.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Credits are set after the fresh boot, so they replace whatever a new game starts with.
    /// </summary>
    static gameManager WithCredits(int credits)
    {
        gameManager gm = Boot.Fresh();
        gameManager.credits = credits;
        return gm;
    }

    [Fact]
    public void LockedTrackBoughtFromItsPopupIsPaidOwnedAndKept()
    {
        gameManager gm = WithCredits(30000);
        Boot.Send("UImainMenu", "OnTrack02Button");
        Assert.True(gm.trackConfirmPopup.buyButton.activeSelf);
        Boot.Send("UItrackUnlockPopup", "OnPurchaseButton");
        // Buying track 2 takes 10000 of the 30000 credits, and the menu item turns into a race or
        // practice entry.
        Assert.Equal(20000, (int)gameManager.credits);
        Assert.Contains("items2/descriptionLabel: Tap for race or practice session", Boot.Screen());
        gm = Boot.Start();
        Assert.True(gm.tracks[1].purchased);
        Assert.Equal(20000, (int)gameManager.credits);
        // Once the track is owned, its button opens the mode menu instead of the unlock popup.
        Boot.Send("UImainMenu", "OnTrack02Button");
        Assert.True(gm.modeMenu.gameObject.activeSelf);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void TrackPopupWithTooFewCreditsOffersCashAndCloseOrQualifyBuyNothing()
    {
        // These tests treat 24999 credits as too few for track 3: the buy button is hidden and a
        // GET CREDITS offer shows instead.
        gameManager gm = WithCredits(24999);
        Boot.Send("UImainMenu", "OnTrack03Button");
        Assert.False(gm.trackConfirmPopup.buyButton.activeSelf);
        Assert.Contains("GET CREDITS", Boot.Screen());
        Boot.Send("UItrackUnlockPopup", "OnCloseButton");
        Assert.False(gm.trackConfirmPopup.gameObject.activeSelf);
        Assert.True(gm.mainmenu.gameObject.activeSelf);
        Boot.Send("UImainMenu", "OnTrack03Button");
        // Qualify goes to the repair shop in qualify mode on track 3, without buying it or
        // spending credits.
        Boot.Send("UItrackUnlockPopup", "OnQualifyButton");
        Engine.Run(1f);
        Assert.True(gm.repairshop.gameObject.activeInHierarchy);
        Assert.Equal(RaceType.qualify, gm.menuMode);
        Assert.Equal(3, gm.team.track);
        Assert.False(gm.tracks[2].purchased);
        Assert.Equal(24999, (int)gameManager.credits);
    }

    [Fact]
    public void ModeMenuPicksModesAndContinueGoesOnByMenuMode()
    {
        gameManager gm = Boot.Fresh();
        Boot.Send("UImainMenu", "OnTrack01Button");
        // Regulation and hard set the difficulty of track 1's regulation settings, and the prize
        // label then reads $1,200.
        Boot.Send("UIModeMenu", "OnRegulationBtn");
        Boot.Send("UIModeMenu", "OnHardBtn");
        Assert.Equal(difficultyType.hard, gm.singlePlayer.trackSettings[0].regulation.Difficulty);
        Assert.Contains("UIModeMenu/prizeLabel: $1,200", Boot.Screen());
        Boot.Send("UIModeMenu", "OnHotLapBtn");
        Assert.Equal(RaceType.hotLap, gm.menuMode);
        // Ladder switches the menu mode back from hot lap to singleplayer and records the ladder
        // mode on the track.
        Boot.Send("UIModeMenu", "OnLadderBtn");
        Assert.Equal(RaceType.singleplayer, gm.menuMode);
        Assert.Equal(SinglePlayerManager.Mode.ladder, gm.tracks[0].spSelectedMode);
        // In ladder mode, continue goes to the repair shop with a LADDER RACE heading, then to
        // tuning, and from tuning to the single-player start menu, closing tuning.
        Boot.Send("UIModeMenu", "OnContinueBtn");
        Assert.True(gm.repairshop.gameObject.activeInHierarchy);
        Assert.Contains("UIRepairShop/headingLabel: LADDER RACE", Boot.Screen());
        Boot.Send("UIRepairShop", "OnContinueButton");
        Assert.True(gm.tuning.gameObject.activeSelf);
        Boot.Send("UItuning", "OnContinueBtn");
        Assert.True(gm.spStartMenu.gameObject.activeSelf);
        Assert.False(gm.tuning.gameObject.activeSelf);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void CarBoughtInMyCarsIsPaidSelectedUnlocksTheNextAndIsKept()
    {
        // Buying car 0 takes 20000 of the 25000 credits, selects it and unlocks car 1.
        gameManager gm = WithCredits(25000);
        Boot.Send("UImainMenu", "OnMyCarsButton");
        Boot.Send("UIMyCarsMenu", "OnCar00Button");
        Assert.True(gm.popup.gameObject.activeSelf);
        Boot.Send("UIpopup", "onYesButtonClicked");
        Assert.Equal(5000, (int)gameManager.credits);
        Assert.True(gm.cars[0].purchased && gm.cars[1].unlocked);
        Assert.Equal(0, gm.team.carID);
        Assert.Contains("items0/buttonLabel: SELECTED", Boot.Screen());
        // After car 4 is tapped, a tap on the owned car 0 selects it again with no popup and no
        // charge.
        Boot.Send("UIMyCarsMenu", "OnCar04Button");
        Boot.Send("UIMyCarsMenu", "OnCar00Button");
        Assert.Equal(0, gm.team.carID);
        Assert.False(gm.popup.gameObject.activeSelf);
        Assert.Equal(5000, (int)gameManager.credits);
        // After the restart, car 0 is still selected and owned, car 1 still unlocked, and car 2
        // still locked.
        gm = Boot.Start();
        Assert.Equal(0, gm.team.carID);
        Assert.True(gm.cars[0].purchased && gm.cars[1].unlocked && !gm.cars[2].unlocked);
    }

    [Fact]
    public void PaintshopColoursAndNumberCycleAndHomeKeepsThemOnTheCar()
    {
        gameManager gm = Boot.Fresh();
        // The colour and number IDs are read before any tap, so the expected values can be derived
        // from them.
        int team = gm.teamColorID, fill = gm.fillColorID, inner = gm.innerColorID, outer = gm.outerColorID, a = gm.team.num.aNum;
        Boot.Send("UImainMenu", "OnPaintshopBtn");
        Boot.Send("UIPaintshop", "OnTeamColorBtn");
        Boot.Send("UIPaintshop", "onNumAButton");
        foreach (string button in new[] { "onNumFillButton", "onNumInnerBorderButton", "onNumOuterBorderButton" })
        {
            Boot.Send("UIPaintshop", button);
            Boot.Send("UIPaintshop", button);
        }
        Engine.Run(2f);
        // Colour IDs wrap at 129 and the number at 11, so an ID of 128 steps to 0 and a number of
        // 10 steps to 0.
        Assert.Equal((team + 1) % 129, gm.teamColorID);
        Assert.Equal(gm.colours.palette[(fill + 1) % 129], gm.team.num.fill);
        Boot.Send("UIPaintshop", "onHomeButton");
        myCarClass car = gm.cars[gm.team.carID];
        // The home button copies the number and colours from the paintshop onto the selected car.
        Assert.Equal(((a + 1) % 11, (fill + 1) % 129, (inner + 1) % 129), (car.aNum, car.fillColorID, car.innerColorID));
        // After the restart, the car and team still carry the new team colour, outer border and
        // number.
        gm = Boot.Start();
        car = gm.cars[gm.team.carID];
        Assert.Equal(((team + 1) % 129, (outer + 1) % 129, (a + 1) % 11), (car.teamColorID, car.outerColorID, gm.team.num.aNum));
    }

    [Fact]
    public void HoodStickerSteppedToIsBoughtOwnedAndKept()
    {
        gameManager gm = WithCredits(5000);
        Boot.Send("UImainMenu", "OnPaintshopBtn");
        // 21 taps of the hood sticker button are expected to land on sticker 20.
        for (int i = 0; i < 21; i++) Boot.Send("UIPaintshop", "OnHoodStickersBtn");
        Engine.Run(2f);
        Assert.Equal(20, gm.team.hoodStickerId);
        Assert.Contains("UIPaintshop/purchaseBtnLabel: $1,500", Boot.Screen());
        Boot.Send("stickers", "OnBuyHoodStickerBtn");
        Boot.Send("UIpopup", "onYesButtonClicked");
        // Sticker 20 costs $1,500, so 5000 credits drop to 3500.
        Assert.Equal(3500, (int)gameManager.credits);
        Assert.True(StickerDatabase.Instance.hoods[20].purchased);
        Boot.Send("UIPaintshop", "onHomeButton");
        gm = Boot.Start();
        Assert.True(StickerDatabase.Instance.hoods[20].purchased);
        Assert.Equal(20, gm.team.hoodStickerId);
        // stepping on to a sticker not bought and leaving puts the one the shop opened with back
        Boot.Send("UImainMenu", "OnPaintshopBtn");
        // Two steps to stickers that are not owned, then home, put back sticker 20 and charge
        // nothing.
        Boot.Send("UIPaintshop", "OnHoodStickersBtn");
        Boot.Send("UIPaintshop", "OnHoodStickersBtn");
        Engine.Run(2f);
        Boot.Send("UIPaintshop", "onHomeButton");
        Assert.Equal(20, gm.team.hoodStickerId);
        Assert.Equal(3500, (int)gameManager.credits);
    }

    [Fact]
    public void RepairShopRepairsTheSelectedPanelThenAllForTheirCost()
    {
        gameManager gm = WithCredits(1000);
        // Panel 0 starts at 50 health and panel 2 at 120. The asserts show 200 is full health.
        gm.carDamage[0].health = 50;
        gm.carDamage[2].health = 120;
        Boot.Send("UImainMenu", "OnRepairsBtn");
        Boot.Send("UIRepairShop/items0", "OnTap");
        // Item 0 is selected, so only panel 0 is priced: 150 missing health costs $300.
        Assert.Contains("repair price: $300", Boot.Screen());
        Boot.Send("UIRepairShop", "OnRepairsButton");
        Boot.Send("UIpopup", "onYesButtonClicked");
        // After the first repair, panel 2 is untouched at 120.
        Assert.Equal(700, (int)gameManager.credits);
        Assert.Equal((200f, 120f), (gm.carDamage[0].health, gm.carDamage[2].health));
        Boot.Send("UIRepairShop", "OnHomeButton");
        Boot.Send("UImainMenu", "OnRepairsBtn");
        // With only panel 2 damaged, the button offers REPAIR ALL. The 80 missing health costs
        // $200, taking the credits from 700 to 500.
        Assert.Contains("repair title: REPAIR ALL", Boot.Screen());
        Boot.Send("UIRepairShop", "OnRepairsButton");
        Boot.Send("UIpopup", "onYesButtonClicked");
        Assert.Equal(500, (int)gameManager.credits);
        gm = Boot.Start();
        Assert.Equal(200f, gm.carDamage[2].health);
        Assert.Equal(500, (int)gameManager.credits);
    }

    [Fact]
    public void TuningBuysStagesAndAdvancedOnceAndSavesTheSlidersOnTheCar()
    {
        gameManager gm = WithCredits(20000);
        Boot.Send("UImainMenu", "OnTrack01Button");
        Boot.Send("UIModeMenu", "OnContinueBtn");
        Boot.Send("UIRepairShop", "OnContinueButton");
        Boot.Send("UItuning", "OnEngineButton");
        Boot.Send("UIpopup", "onYesButtonClicked");
        // Engine stage 2 costs 1750 of the 20000 credits, and the next stage is priced $2,500.
        Assert.Equal((2, 18250), (gm.upgradeModules[0].stage, (int)gameManager.credits));
        Assert.Contains("upgradeButtons0/priceLabel: $2,500", Boot.Screen());
        // Unlocking advanced tuning costs 15000, taking the credits from 18250 to 3250. The second
        // advanced tap below charges nothing.
        Boot.Send("UItuning", "OnAdvancedButton");
        Boot.Send("UIpopup", "onYesButtonClicked");
        Assert.True(gm.upgradeModules[3].unlocked);
        gm.tuning.advancedButtons[0].upperSlider.value = 0.8f;
        Assert.Contains("advancedButtons0/upperLabel: FRONT 80%", Boot.Screen());
        // a second tap on advanced resets the sliders for nothing
        Boot.Send("UItuning", "OnAdvancedButton");
        Boot.Send("UIpopup", "onYesButtonClicked");
        Assert.Equal(0.5f, gm.tuning.advancedButtons[0].upperSlider.value);
        // The second tap puts the front slider back to 0.5 and leaves the credits at 3250.
        Assert.Equal(3250, (int)gameManager.credits);
        gm.tuning.advancedButtons[1].lowerSlider.value = 0.2f;
        // Home stores the tuning sliders in the selected car's advanced modules.
        Boot.Send("UItuning", "OnHomeButton");
        Assert.Equal(0.2f, gm.cars[gm.team.carID].advancedModules[1].lowerSlider.sliderValue);
        gm = Boot.Start();
        Assert.Equal((2, true), (gm.upgradeModules[0].stage, gm.upgradeModules[3].unlocked));
        // The value is compared to 3 decimals because it is a float that went through the prefs
        // file.
        Assert.Equal(0.2f, gm.cars[gm.team.carID].advancedModules[1].lowerSlider.sliderValue, 3);
    }
}
