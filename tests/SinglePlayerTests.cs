// Single-player races on track 1 (ladder, endurance, regulation), run from the menus with the
// screens' own button messages: the prize, points and level on the finish, the results screen,
// and the mode menu after leaving.
using System;
using UnityEngine;
using Xunit;

public class SinglePlayerTests
{
    static void Until(Func<bool> done, float seconds)
    {
        // The step cap is seconds divided by Time.fixedDeltaTime; at 0.02 per step, 20 seconds
        // allows 1000 steps. The final assert fails if done never became true.
        for (int i = 0; i < seconds / Time.fixedDeltaTime && !done(); i++) Engine.Step();
        Assert.True(done());
    }

    // taps through to the grid and the race; the gas goes on `gasAfter` seconds after the green
    // flag; returns the player's standing when the results screen opens
    static int Race(gameManager gm, float gasAfter, params string[] modeTaps)
    {
        Boot.Send("UImainMenu", "OnTrack01Button");
        foreach (string tap in modeTaps) Boot.Send("UIModeMenu", tap);
        Boot.Send("UIModeMenu", "OnContinueBtn");
        Boot.Send("UIRepairShop", "OnContinueButton");
        Boot.Send("UItuning", "OnContinueBtn");
        // The start menu must be open and the team must sit at the 1-based grid position, hence
        // the minus one.
        Assert.True(gm.spStartMenu.gameObject.activeSelf);
        Assert.Equal(gm.team, gm.singlePlayer.racers[gm.singlePlayer.playerGridPos - 1]);
        Boot.Send("UIspStartMenu", "OnRaceButton");
        Until(() => gm.RaceManager != null && gm.RaceManager.IsRaceStarted, 20f);
        // Gas is pressed gasAfter seconds after the green flag; 0 races at once.
        Engine.Run(gasAfter);
        Boot.Send("UIHUD", "onAcellPress");
        // Up to 400 seconds for the results screen to open at the player's finish.
        Until(() => gm.spResults.gameObject.activeSelf, 400f);
        // Only the label's first character is parsed, so a label beginning with 3 gives standing
        // 3.
        return Int32.Parse(gm.spResults.standingLabel.text.Substring(0, 1));
    }

    // the flag opens the results; every finisher gets a slot; the results button leaves to the mode menu
    static void Results(gameManager gm, int standing, int prize)
    {
        Boot.Send("UIspResults", "OnCheckeredFlagButton");
        // Waits until every racer has finished, so every results slot has a name.
        Until(() => gm.RaceManager.RegisteredRacers.TrueForAll(r => r.RacerFinished), 300f);
        Engine.Run(0.5f);
        // The slot shows the prize as "$" and the bare number, without the group separators used
        // on the mode menu.
        Assert.Equal("$" + prize, gm.spResults.slots[standing - 1].winsLabel.text);
        Assert.All(gm.spResults.slots, s => Assert.NotEqual("", s.nameLabel.text));
        Boot.Send("UIspResults", "OnRaceResultsButton");
        Engine.Run(4f);
        Assert.Equal("menu", Application.loadedLevelName);
        Assert.True(gm.modeMenu.gameObject.activeSelf);
        // Back on the mode menu, the header shows the credits with separators and no gap label.
        Assert.Contains("UIheader/credits: $" + ((int)gameManager.credits).ToString("N0"), Boot.Screen());
        Assert.DoesNotContain("gapLabel", Boot.Screen());    // the race standings went with the racing header
    }

    [Fact]
    public void LadderWinPaysTheFirstPrizeOfItsLevelAndRaisesTheSavedLevel()
    {
        gameManager gm = Boot.Fresh();
        SinglePlayerManager.levelingClass ladder = gm.singlePlayer.trackSettings[0].ladder;
        int level = gm.tracks[0].ladderLevel;
        Assert.Equal(1, Race(gm, 0f, "OnLadderBtn"));
        Assert.Equal(ladder.laps, gm.RaceManager.RaceLaps);
        // Credits must equal the level-1st prize exactly, and the ladder level rises by one.
        Assert.Equal(ladder.getPrize(1, level), (int)gameManager.credits);
        Assert.Equal(level + 1, gm.tracks[0].ladderLevel);
        Assert.Equal(1f, gm.spResults.winnerSprite.alpha);
        Assert.Equal(0f, gm.spResults.loserSprite.alpha);
        // The banner names the level just raced, while the mode menu afterwards shows the next
        // level and its first prize.
        Assert.Equal("WINNER LEVEL " + level, gm.spResults.bannerLabel.text);
        Results(gm, 1, ladder.getPrize(1, level));
        Assert.Equal(1, gm.team.races);
        Assert.Equal("LEVEL " + (level + 1), gm.modeMenu.statLabel.text);
        Assert.Equal("$" + ladder.getPrize(1, level + 1).ToString("N0"), gm.modeMenu.prizeLabel.text);

        gm = Boot.Start();
        Assert.Equal(level + 1, gm.tracks[0].ladderLevel);
        Assert.Equal(ladder.getPrize(1, level), (int)gameManager.credits);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void LostLadderRacePaysThatStandingsPrizeAndKeepsTheLevel()
    {
        gameManager gm = Boot.Fresh();
        SinglePlayerManager.levelingClass ladder = gm.singlePlayer.trackSettings[0].ladder;
        int level = gm.tracks[0].ladderLevel;
        int standing = Race(gm, 70f, "OnLadderBtn");    // the bots pull away while the player coasts
        // A coasting player ends between second and seventh.
        Assert.InRange(standing, 2, 7);
        // rubberbanding: the last bot, far behind, has more power than the leader
        var racers = gm.RaceManager.RegisteredRacers;
        Assert.True(racers[racers.Count - 1].controller.GetComponent<Drivetrain>().maxPower > racers[0].controller.GetComponent<Drivetrain>().maxPower);
        // The lost race pays the prize for the reached standing, keeps the ladder level and shows
        // the loser sprite.
        Assert.Equal(ladder.getPrize(standing, level), (int)gameManager.credits);
        Assert.Equal(level, gm.tracks[0].ladderLevel);
        Assert.Equal(0f, gm.spResults.winnerSprite.alpha);
        Assert.Equal(1f, gm.spResults.loserSprite.alpha);
        Results(gm, standing, ladder.getPrize(standing, level));
        Assert.Equal("LEVEL " + level, gm.modeMenu.statLabel.text);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void EnduranceWinRaisesTheEnduranceLevelAndAddsTheChampionshipBonus()
    {
        gameManager gm = Boot.Fresh();
        SinglePlayerManager.levelingClass endurance = gm.singlePlayer.trackSettings[0].endurance;
        int level = gm.tracks[0].enduranceLevel, ladderLevel = gm.tracks[0].ladderLevel;
        Assert.Equal(1, Race(gm, 0f, "OnEnduranceBtn"));
        Assert.Equal(endurance.laps, gm.RaceManager.RaceLaps);
        Assert.Equal(endurance.getPrize(1, level), (int)gameManager.credits);
        // Points are the lap-standing points of the first registered racer plus the endurance
        // championship bonus.
        Assert.Equal(Prizes.GetPoints(gm.RaceManager.RegisteredRacers[0].lapStandings) + endurance.champPointsBonus, gm.team.points);
        Assert.Equal(level + 1, gm.tracks[0].enduranceLevel);
        // An endurance win leaves the ladder level as it was.
        Assert.Equal(ladderLevel, gm.tracks[0].ladderLevel);
        Results(gm, 1, endurance.getPrize(1, level));
        Assert.Equal("LEVEL " + (level + 1), gm.modeMenu.statLabel.text);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void RegulationOnHardUsesTheHardLapsBotDragAndPrizes()
    {
        gameManager gm = Boot.Fresh();
        SinglePlayerManager.regulationClass regulation = gm.singlePlayer.trackSettings[0].regulation;
        regDifficultyClass hard = regulation.perDifficultySettings[(int)difficultyType.hard];
        // Easy is tapped before Hard, so Hard is the last difficulty chosen.
        int standing = Race(gm, 0f, "OnRegulationBtn", "OnEasyBtn", "OnHardBtn");
        Assert.Equal(hard.laps, gm.RaceManager.RaceLaps);
        foreach (Racer_Detail bot in gm.RaceManager.RegisteredRacers.FindAll(r => !r.IsPlayer))
            Assert.Equal(hard.botDrag + (bot.team.gridID - 1) * regulation.botStartSpreadDrag, bot.controller.GetComponent<Rigidbody>().drag, 4);
        Assert.Equal(hard.getPrizeForStanding(standing), (int)gameManager.credits);
        // Regulation races leave both the ladder and endurance levels at 1.
        Assert.Equal(1, gm.tracks[0].ladderLevel);
        Assert.Equal(1, gm.tracks[0].enduranceLevel);
        Results(gm, standing, hard.getPrizeForStanding(standing));
        Assert.Empty(Engine.errors);
    }
}
