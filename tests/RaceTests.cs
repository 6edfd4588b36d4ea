// Solo sessions on the track scenes: practice, qualifying, hot lap, pause and leave, run from the
// menus with the screens' own button messages and driven with the HUD's gas pedal.
using System;
using UnityEngine;
using Xunit;

public class RaceTests
{
    // taps through to the tuning screen's continue, runs until the green flag and presses the gas
    static Race_Manager Enter(bool gas, params string[] taps)
    {
        Boot.Taps(taps);
        Boot.Send("UIRepairShop", "OnContinueButton");
        Boot.Send("UItuning", "OnContinueBtn");
        Engine.Run(8f);
        Race_Manager race = gameManager.Instance.RaceManager;
        Assert.True(race.IsRaceStarted);
        if (gas) Boot.Send("UIHUD", "onAcellPress");
        return race;
    }

    static Racer_Detail Laps(Race_Manager race, int laps)
    {
        // The player is found by IsPlayer, not by list position.
        Racer_Detail player = race.RegisteredRacers.Find(r => r.IsPlayer);
        // Steps at most 6000 times and returns whether or not the lap count was reached, so a
        // caller indexing RacerLapTimes fails when the laps never completed.
        for (int i = 0; i < 6000 && player.RacerLapTimes.Count < laps; i++) Engine.Step();
        return player;
    }

    [Fact]
    public void PracticeLapTimeShowsOnTheHeaderAndExitLeavesToTheModeMenu()
    {
        gameManager gm = Boot.Fresh();
        Race_Manager race = Enter(true, "UImainMenu.OnTrack01Button", "UIModeMenu.OnPracticeBtn", "UIModeMenu.OnContinueBtn");
        Assert.Equal(RaceType.practice, gm.raceMode);
        float lap = Laps(race, 1).RacerLapTimes[0];
        // A 10 to 30 second window for the first practice lap.
        Assert.InRange(lap, 10f, 30f);
        // A short run gives the header time to show the lap; "00.000" pads and rounds, so 9.8765
        // would read 09.877.
        Engine.Run(0.2f);
        Assert.Contains("laptime_previous: " + lap.ToString("00.000"), Boot.Screen());
        Boot.Send("UIHUD", "onPauseButton");
        Boot.Send("UIPauseMenu", "onExitButton");
        // Three seconds cover the scene change back to the menu, after which the race mode and the
        // header's lap time must both be gone.
        Engine.Run(3f);
        Assert.Equal("menu", Application.loadedLevelName);
        Assert.True(gm.modeMenu.gameObject.activeInHierarchy);
        Assert.Equal(RaceType.inactive, gm.raceMode);
        Assert.DoesNotContain("laptime_previous", Boot.Screen());
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void QualifyingOnALockedTrackUnlocksItOnlyWithALapUnderTheQualifyTime()
    {
        gameManager gm = Boot.Fresh();
        // no gas: the car only rolls on from the AI's start, too slow for the time
        Race_Manager race = Enter(false, "UImainMenu.OnTrack02Button", "UItrackUnlockPopup.OnQualifyButton");
        Assert.Equal(RaceType.qualify, gm.raceMode);
        // Tracks[1] belongs to the second track button; a lap slower than qualifyTime leaves it
        // unbought and the gap label starts with a minus sign.
        Assert.True(Laps(race, 1).RacerLapTimes[0] > gm.tracks[1].qualifyTime);
        Assert.False(gm.tracks[1].purchased);
        Assert.StartsWith("-", gm.HUD.widgets.qualifying.gapLabel.text);
        Boot.Send("qualifying widget", "OnContinueBtn");
        Engine.Run(3f);
        Assert.True(gm.mainmenu.gameObject.activeInHierarchy);

        // The same qualify path with the gas on gives a lap under qualifyTime, which must set
        // purchased.
        race = Enter(true, "UImainMenu.OnTrack02Button", "UItrackUnlockPopup.OnQualifyButton");
        Assert.True(Laps(race, 1).RacerLapTimes[0] < gm.tracks[1].qualifyTime);
        Assert.True(gm.tracks[1].purchased);
        Boot.Send("qualifying widget", "OnContinueBtn");
        Engine.Run(3f);
        Assert.Contains("items2/descriptionLabel: Tap for race or practice session", Boot.Screen());
        // Restarting proves the unlock was saved, not only held in memory.
        gm = Boot.Start();
        Assert.True(gm.tracks[1].purchased);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void HotLapKeepsAndSavesTheBestLapAndASlowerLapDoesNotReplaceIt()
    {
        gameManager gm = Boot.Fresh();
        string[] taps = { "UImainMenu.OnTrack01Button", "UIModeMenu.OnHotLapBtn", "UIModeMenu.OnContinueBtn" };
        // Two laps: the first begins from the start, the second is a full flying lap.
        Racer_Detail player = Laps(Enter(true, taps), 2);
        float best = Math.Min(player.RacerLapTimes[0], player.RacerLapTimes[1]);
        Assert.True(player.RacerLapTimes[1] < player.RacerLapTimes[0]);   // a flying lap beats the rolling start
        // The stored best is exactly the smaller of the two laps, and the label shows it with
        // three decimals.
        Assert.Equal(best, gm.tracks[0].hotLapBestTime);
        Assert.Equal(best.ToString("0.000"), gm.HUD.widgets.hotLap.bestTimeLabel.text);

        // After a restart the best comes from the save; one more single lap from the start is
        // slower, so it must not overwrite the stored best.
        gm = Boot.Start();
        Assert.Equal(best, gm.tracks[0].hotLapBestTime);
        player = Laps(Enter(true, taps), 1);
        Assert.True(player.RacerLapTimes[0] > best);
        Assert.Equal(best, gm.tracks[0].hotLapBestTime);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void PauseFreezesRaceTimeAndResumeRestartsIt()
    {
        gameManager gm = Boot.Fresh();
        Race_Manager race = Enter(true, "UImainMenu.OnTrack01Button", "UIModeMenu.OnHotLapBtn", "UIModeMenu.OnContinueBtn");
        Assert.Equal(flagType.green, gm.HUD.flagMode);
        gm.HUD.SetFlag(flagType.black);     // a black flag while the green one still flashes stays black
        // Six seconds outlasts the green flag's flashing, so the sprite must still carry the black
        // flag colour afterwards.
        Engine.Run(6f);
        Assert.Equal(gm.HUD.blackFlagColor, gm.HUD.flagSprite.color);
        Engine.Run(2f);
        Boot.Send("UIHUD", "onPauseButton");
        // The first registered racer's car is watched for movement.
        Transform car = race.RegisteredRacers[0].controller.transform;
        // Clock and position are taken after the pause, so exact equality two seconds later shows
        // neither advanced while paused.
        float clock = race.TimeCurrent, z = car.position.z;
        Engine.Run(2f);
        Assert.True(gm.pauseMenu.gameObject.activeInHierarchy);
        Assert.Equal(clock, race.TimeCurrent);
        Assert.Equal(z, car.position.z);
        Boot.Send("UIPauseMenu", "onResumeButton");
        Engine.Run(1f);
        Assert.False(gm.pauseMenu.gameObject.activeInHierarchy);
        // After one second of resume the clock must gain more than 0.9 seconds and the car must
        // have moved forward on z.
        Assert.True(race.TimeCurrent > clock + 0.9f && car.position.z > z);
        Assert.Empty(Engine.errors);
    }
}
