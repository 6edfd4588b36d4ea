// Championship season: a round run from the main menu's championship item through the event
// menu, repair shop and tuning to the race, its results and back to the event menu.
using System.Linq;
using UnityEngine;
using Xunit;

public class ChampTests
{
    // runs the current round; with a late start the player holds the brake until the last bot has
    // done that many laps; returns the player's finishing place
    static int Round(gameManager gm, float lateStartLaps = 0f)
    {
        // The championship item, then continue in the event menu, repair shop and tuning, followed
        // by 8 s of game time, bring the race to its start.
        Boot.Send("UImainMenu", "OnChampionshipButton");
        Engine.Run(1f);
        Boot.Send("UIChampEventMenu", "OnContinueBtn");
        Boot.Send("UIRepairShop", "OnContinueButton");
        Boot.Send("UItuning", "OnContinueBtn");
        Engine.Run(8f);
        Race_Manager race = gm.RaceManager;
        Assert.True(race.IsRaceStarted);
        // The grid must hold 8 distinct teams.
        Assert.Equal(8, race.RegisteredRacers.Select(r => r.team).Distinct().Count());
        Racer_Detail player = race.RegisteredRacers.Find(r => r.IsPlayer);
        if (lateStartLaps > 0f)
        {
            // The brake is held while single engine steps run. The player is mapped to
            // float.MaxValue, so the minimum is the slowest bot's distance. With lateStartLaps 3,
            // the brake is released once every bot has covered 3 × LapLength.
            Boot.Send("UIHUD", "onBrakePress");
            while (race.RegisteredRacers.Min(r => r.IsPlayer ? float.MaxValue : r.RacerDistance) < lateStartLaps * race.LapLength) Engine.Step();
            Boot.Send("UIHUD", "onBrakeRelease");
        }
        Boot.Send("UIHUD", "onAcellPress");
        // The loop is capped at 30000 steps so that a player who never finishes ends the loop
        // rather than hanging the test.
        for (int i = 0; i < 30000 && !player.RacerFinished; i++) Engine.Step();
        Engine.Run(1f);
        Assert.True(gm.championshipResults.gameObject.activeInHierarchy);
        Boot.Send("UIChampResults", "OnCheckeredFlagButton");
        Engine.Run(1f);
        Boot.Send("UIChampResults", "OnRaceResultsButton");
        Engine.Run(4f);
        Assert.Equal("menu", Application.loadedLevelName);
        Assert.True(gm.champEventMenu.gameObject.activeInHierarchy);
        // The last entry of lapStandings is the place at the finish.
        return player.lapStandings.Last();
    }

    static void AssertGrid(gameManager gm)
    {
        // The grid must hold 8 distinct teams, the player's team exactly once, and bots taken from
        // gm.bots for the rest.
        Assert.Equal(8, gm.championship.racers.Distinct().Count());
        Assert.Single(gm.championship.racers, gm.team);
        Assert.All(gm.championship.racers.Where(t => t != gm.team), t => Assert.Contains(t, gm.bots));
    }

    [Fact]
    public void AGoodFinishAdvancesToTheNextRoundAndSurvivesARestart()
    {
        gameManager gm = Boot.Fresh();
        // A win moves the championship to round 2 and pays first place on track 0.
        Assert.Equal(1, Round(gm));
        Assert.Equal(2, gm.championship.round);
        Assert.Equal(gm.tracks[0].points[0], gm.team.points);
        // The event menu shows round 2 at full alpha and dims the finished round 1 to 0.4.
        Assert.Equal(1f, gm.champEventMenu.items[1].raceLabel.alpha);
        Assert.Equal(0.4f, gm.champEventMenu.items[0].raceLabel.alpha);
        AssertGrid(gm);
        // The grid is kept as indexes into gm.bots, so the order can be checked against the bots
        // of the restarted game.
        int[] grid = gm.championship.racers.Select(t => System.Array.IndexOf(gm.bots, t)).ToArray();

        gm = Boot.Start();
        Assert.Equal(2, gm.championship.round);
        Assert.Equal(grid, gm.championship.racers.Select(t => System.Array.IndexOf(gm.bots, t)).ToArray());
        Boot.Send("UImainMenu", "OnChampionshipButton");
        Engine.Run(1f);
        // The \r characters are removed and the line end is required, so "RACE 2" cannot match a
        // longer label such as "RACE 20".
        Assert.Contains("items1/raceLabel: RACE 2\n", Boot.Screen().Replace("\r", ""));
        Assert.Equal(2, gm.team.track);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void APoorFinishRepeatsTheRoundFromPole()
    {
        gameManager gm = Boot.Fresh();
        // The bots get a 3-lap lead, which the test expects to leave the player 6th to 8th.
        int place = Round(gm, 3f);
        Assert.InRange(place, 6, 8);
        // A poor finish keeps round 1 but still pays the points for its place: place 7 reads
        // points[6].
        Assert.Equal(1, gm.championship.round);
        Assert.Equal(gm.tracks[0].points[place - 1], gm.team.points);
        Assert.Equal(0, (int)gameManager.credits);
        // The player's team goes back to the first grid slot for the repeated round.
        Assert.Same(gm.team, gm.championship.racers[0]);
        AssertGrid(gm);
        Assert.Equal(1f, gm.champEventMenu.items[0].raceLabel.alpha);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void WinningRoundFivePaysTheSeasonPrizeAndStartsTheNextSeason()
    {
        gameManager gm = Boot.Fresh();
        Boot.Send("UImainMenu", "OnChampionshipButton");
        Engine.Run(1f);
        Boot.Send("UIChampEventMenu", "OnHomeButton");
        gm.championship.round = 5;   // as the debug panel's round buttons set it
        int credits = gameManager.credits;
        Assert.Equal(1, Round(gm));
        // Winning round 5 adds the season prize to the credits held before the race, and the
        // season bonus to the points of track 5's first place.
        Assert.Equal(credits + gm.championship.prize, (int)gameManager.credits);
        Assert.Equal(gm.tracks[4].points[0] + gm.championship.pointsBonus, gm.team.points);
        Assert.Equal(2, gm.team.season);
        Assert.Equal(1, gm.championship.round);
        // The new season starts at round 1 and, as asserted, runs 6 laps.
        Assert.Equal(6, gm.championship.laps);
        Assert.Same(gm.team, gm.championship.racers[0]);
        Assert.Contains("headingLabel: CHAMPIONSHIP SEASON 2", Boot.Screen());

        gm = Boot.Start();
        Assert.Equal(2, gm.team.season);
        Assert.Equal(1, gm.championship.round);
        Assert.Empty(Engine.errors);
    }
}
