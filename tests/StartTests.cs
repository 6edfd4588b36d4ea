/*
 * Covers start-up: the main menu and menu scene after a fresh boot, saved values after a restart,
 * console sends limited to tappable targets, manager switching and the track damage multiplier per
 * mode.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void BootOpensTheMainMenuWithFirstRunCreditsAndLoadsTheMenuScene()
    {
        gameManager gm = Boot.Fresh();
        Assert.True(gm.mainmenu.gameObject.activeInHierarchy);
        Assert.Equal(RaceType.inactive, gm.raceMode);
        Assert.Equal("menu", Application.loadedLevelName);
        Assert.Contains("UIheader/credits: $" + ((int)gameManager.credits).ToString("N0"), Boot.Screen());
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void SavedCreditsAndLiveryAreBackAfterARestart()
    {
        gameManager gm = Boot.Fresh();
        // Credits, livery and a bot's points are saved and must come back after the restart.
        gameManager.credits = 12345;
        gm.cars[0].teamColorID = 4;
        gm.bots[2].points2015 = 77;
        gm.prefs.SaveGame();
        gm = Boot.Start();
        Assert.Equal(12345, (int)gameManager.credits);
        Assert.Equal(4, gm.cars[0].teamColorID);
        Assert.Equal(77, gm.bots[2].points2015);

        // a save from before the colour repair flag keeps the cars bought and painted on it
        gm.cars[1].purchased = true;
        gm.cars[1].teamColorID = 9;
        gm.prefs.SaveGame();
        // After the reset only key DF5EA is written, set to 0, before the next start; the cars
        // bought and painted before must still be kept.
        Engine.Reset();
        PlayerPrefs.SetInt("DF5EA", 0);
        gm = Boot.Start();
        Assert.True(gm.cars[1].purchased);
        Assert.Equal(9, gm.cars[1].teamColorID);
    }

    [Fact]
    public void SendReachesOnlyWhatATapReaches()
    {
        Boot.Fresh();
        var said = new System.IO.StringWriter();
        Host.Command("send Game Manager UnlockEverything", said);
        Host.Command("send Game Manager OnPrototypeCarPurchased", said);
        Host.Command("send PurchaseManager AssignPurchasedGoods", said);
        // Each of the three sends must answer with "no tap reaches", counted by splitting the
        // output on it.
        Assert.Equal(3, said.ToString().Split("no tap reaches").Length - 1);
        Assert.Empty(Engine.errors);
        gameManager gm = Boot.Start();
        // After a restart none of those sends has unlocked anything, while a message a tap does
        // reach still opens the buy-cash screen.
        Assert.False(gm.unlockEverythingPurchased || gm.cars[3].purchased);
        Boot.Send("Game Manager", "OnBuyDollarsButton");
        Assert.True(gm.buyCash.gameObject.activeInHierarchy);
    }

    [Fact]
    public void SwitchManagerLeavesOnlyTheChosenManagerOpen()
    {
        gameManager gm = Boot.Fresh();
        gm.SwitchManager(RaceType.champ);
        Assert.True(gm.championship.gameObject.activeSelf);
        Assert.False(gm.singlePlayer.gameObject.activeSelf || gm.multiplayer.gameObject.activeSelf || gm.arena.gameObject.activeSelf);
        // Switching to inactive closes the championship manager as well.
        gm.SwitchManager(RaceType.inactive);
        Assert.False(gm.championship.gameObject.activeSelf);
    }

    [Fact]
    public void DamageMultiplierFollowsTheModeAndDifficulty()
    {
        gameManager gm = Boot.Fresh();
        var settings = gm.singlePlayer.trackSettings[gm.team.track - 1];
        gm.menuMode = RaceType.practice;
        // Practice gives no damage.
        Assert.Equal(0f, gm.getTrackDamageMultiplier());
        gm.menuMode = RaceType.singleplayer;
        // Team.track is 1-based, hence the minus one; with regulation on hard the multiplier is
        // read from difficulty entry 1.
        gm.tracks[gm.team.track - 1].spSelectedMode = SinglePlayerManager.Mode.regulation;
        settings.regulation.Difficulty = difficultyType.hard;
        Assert.Equal(settings.regulation.perDifficultySettings[1].damageMultiplier, gm.getTrackDamageMultiplier());
        gm.menuMode = RaceType.multiplayer;
        // In multiplayer the track's own damage multiplier is used.
        Assert.Equal(gm.tracks[gm.team.track - 1].damageMultiplier, gm.getTrackDamageMultiplier());
    }
}
