/*
 * Covers settings that must survive a restart, game-services sign-in and score submission, and
 * hood-sticker gifts. Each test starts from Boot.Fresh, changes state through screen messages or
 * direct calls, and often restarts with Boot.Start to check what was saved. Services calls are
 * checked through the submittedScores and unlockedAchievements lists kept by PlayGameServices.
 * Gifts are counted through OwnedHoods, so each gift test compares the count before and after.
 */
using System;
using System.Linq;
using Prime31;
using UnityEngine;
using Xunit;

public class SettingsTests
{
    /// <summary>
    /// Counts purchased hood stickers; tests compare this before and after a gift.
    /// </summary>
    static int OwnedHoods() { return StickerDatabase.Instance.hoods.Count(s => s.purchased); }

    [Fact]
    public void SettingsSurviveARestartAndTheNextHudUsesThem()
    {
        // Errors are cleared first so the closing empty check covers only what this test raises.
        Engine.errors.Clear();
        gameManager gm = Boot.Fresh();
        Boot.Send("UImainMenu", "OnSettingsButton");
        // Each toggle is pressed once from its fresh value; after the restart gas pedal, sound and
        // services read off, music and lookback on, and the scheme is touchSteering.
        foreach (string button in new[] { "OnGasPedalButton", "onSoundButton", "onMusicButton", "onReverseLookbackButton", "onControlsButton", "onGamecenterButton" })
            Boot.Send("UISettingsMenu", button);
        gm.settingsMenu.steeringSlider.value = 0.8f;
        // Turning sound off sets the listener volume to 0 at once, before any restart.
        Assert.Equal(0f, AudioListener.volume);
        Boot.Send("UISettingsMenu", "onHomeButton");

        gm = Boot.Start();
        UISettingsMenu s = gm.settingsMenu;
        Assert.Equal(0f, AudioListener.volume);
        Assert.False(s.gasPedalActive || s.sound || s.gameServices);
        Assert.True(s.music && s.reverseLookback);
        Assert.Equal(controlscheme.touchSteering, s.controlScheme);
        Assert.Equal(0.8f, s.steeringSlider.value);
        Boot.Send("UImainMenu", "OnSettingsButton");
        Assert.Contains("gasPedalLabel: AUTO", Boot.Screen());
        Assert.Contains("controls: TILT OFF", Boot.Screen());

        // Opening the HUD applies the saved settings: the first control scheme object is shown,
        // and the first gas pedal sits at the checked height.
        gm.HUD.Open();
        Assert.True(gm.HUD.controlSchemes[0].activeSelf);
        Assert.False(gm.HUD.controlSchemes[1].activeSelf);
        Assert.Equal(-2182f, gm.HUD.gasPedals[0].localPosition.y);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void ServicesOffSendNothingAndOnSignInAndRecordTheScores()
    {
        gameManager gm = Boot.Fresh();
        // Wins and points are seeded so that a sign-in has scores to submit.
        gm.team.mpWinsTrack1 = 1;
        gm.team.points2015 = 4321;
        Boot.Send("UImainMenu", "OnSettingsButton");
        // This press turns services off; the recorded lists are cleared after it so only later
        // calls count.
        Boot.Send("UISettingsMenu", "onGamecenterButton");
        PlayGameServices.submittedScores.Clear();
        PlayGameServices.unlockedAchievements.Clear();
        gm.mainmenu.Open();
        Boot.Send("UImainMenu", "OnRankingsButton");
        // With services off, opening rankings submits nothing and unlocks nothing.
        Assert.Empty(PlayGameServices.submittedScores);
        Assert.Empty(PlayGameServices.unlockedAchievements);

        string loaded = null;
        GameServices.EventHandler onLoaded = p => loaded = p.playerId;
        GameServices.OnPlayerDataLoaded += onLoaded;
        // An empty team name lets the sign-in fill in the default name.
        gm.team.name = "";
        Boot.Send("UISettingsMenu", "onGamecenterButton");
        // One step lets the player-data callback run; the handler is removed straight after so it
        // is attached only for this sign-in.
        Engine.Step();
        GameServices.OnPlayerDataLoaded -= onLoaded;
        Assert.Equal("local-player", gm.team.googlePlayId);
        Assert.Equal("local-player", loaded);
        Assert.Equal("Player", gm.team.name);
        Boot.Send("UImainMenu", "OnRankingsButton");
        // The seeded 4321 points arrive as the score for that leaderboard, and ACH_00 is unlocked.
        Assert.Contains(new System.Collections.Generic.KeyValuePair<string, long>("YOUR_LEADERBOARD_ID_01", 4321), PlayGameServices.submittedScores);
        Assert.Contains("ACH_00", PlayGameServices.unlockedAchievements);
    }

    [Fact]
    public void AGiftIsGivenOnResumeOnlyWhenDue()
    {
        gameManager gm = Boot.Fresh();
        int owned = OwnedHoods();
        // Pausing schedules notification 1 and resuming removes it; the gift is not yet due, so no
        // popup and no new hood.
        Host.Command("pause", System.IO.TextWriter.Null);
        Assert.True(LocalNotification.pending.ContainsKey(1));
        Host.Command("resume", System.IO.TextWriter.Null);
        Assert.False(LocalNotification.pending.ContainsKey(1));
        Assert.False(gm.giftPopup.gameObject.activeSelf);
        Assert.Equal(owned, OwnedHoods());

        // Scheduling the gift an hour in the past makes it due at the next resume, which shows the
        // popup and adds one hood.
        Prizes.ScheduleGift(TimeSpan.FromHours(-1));
        Host.Command("resume", System.IO.TextWriter.Null);
        Assert.True(gm.giftPopup.gameObject.activeSelf);
        Assert.Equal(owned + 1, OwnedHoods());
    }

    [Fact]
    public void MultiplayerWinCountsInTheListGiftASavedHoodSticker()
    {
        gameManager gm = Boot.Fresh();
        int owned = OwnedHoods();
        // Six wins gifts nothing but five does, so only some counts give a sticker.
        gm.team.mpWinsTrack1 = 6;
        Prizes.CheckForWinPrizes();
        Assert.Equal(owned, OwnedHoods());
        gm.team.mpWinsTrack1 = 5;
        Prizes.CheckForWinPrizes();
        Assert.True(gm.giftPopup.gameObject.activeSelf);
        Assert.Equal(owned + 1, OwnedHoods());
        // The gifted sticker is still owned after a restart.
        gm = Boot.Start();
        Assert.Equal(owned + 1, OwnedHoods());
        // with every sticker owned (e.g. after unlock everything) nothing is gifted and nothing throws
        foreach (StickerDatabase.Sticker s in StickerDatabase.Instance.hoods) s.purchased = true;
        // The popup is hidden first so the check below reflects only this call.
        gm.giftPopup.gameObject.SetActive(false);
        Prizes.CheckForWinPrizes();
        Assert.False(gm.giftPopup.gameObject.activeSelf);
    }
}
