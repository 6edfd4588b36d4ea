// Multiplayer on the local Photon stand-in: matchmaking alone in a room of the player's own, bots
// filling the grid, the race, its prizes and wins, and the no-connection state, run from the menus.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MultiplayerTests
{
    // taps from the main menu through to the matchmaking screen
    static void ToMatchmaking()
    {
        Boot.Taps("UImainMenu.OnTrack01Button", "UIModeMenu.OnMultiplayerBtn", "UIModeMenu.OnContinueBtn", "UIRepairShop.OnContinueButton", "UItuning.OnContinueBtn");
    }

    // runs the countdown out to the green flag, presses the gas once the leader has run the laps given,
    // and runs to the player's finish
    static Racer_Detail Race(gameManager gm, int gasAfterLaps)
    {
        for (int i = 0; i < 3600 && (gm.RaceManager == null || !gm.RaceManager.IsRaceStarted); i++) Engine.Step();
        Assert.Equal(8, gm.RaceManager.RegisteredRacers.Count);   // the player and seven bots
        Racer_Detail player = gm.RaceManager.RegisteredRacers.Find(r => r.IsPlayer);
        for (int i = 0; i < 12000 && gm.RaceManager.RegisteredRacers[0].RacerLapTimes.Count < gasAfterLaps; i++) Engine.Step();
        Boot.Send("UIHUD", "onAcellPress");
        for (int i = 0; i < 12000 && !player.RacerFinished; i++) Engine.Step();
        Engine.Run(5f);
        return player;
    }

    [Fact]
    public void AWonRacePaysLapBonusesAndFirstPrizeAndSavesAWinForTheTrack()
    {
        gameManager gm = Boot.Fresh();
        ToMatchmaking();
        Engine.Run(3f);
        Assert.True(PhotonNetwork.isMasterClient);
        Assert.Equal(1, PhotonNetwork.room.getTrack());
        Assert.Equal(1, PhotonNetwork.player.getGridID());
        Assert.Contains("countdownHeadingLabel: RACE STARTS IN", Boot.Screen());

        Racer_Detail player = Race(gm, 0);
        trackClass track = gm.tracks[0];
        int cash = track.laps * track.lapBonusMoney[0] + track.prizeMoney[0];
        Assert.Equal(1, player.lapStandings[track.laps - 1]);
        Assert.Equal(cash, (int)gameManager.credits);
        Assert.Equal(1, gm.team.mpWinsTrack1);
        Assert.Contains("prizeLabel: $" + cash.ToString("N0"), Boot.Screen());

        Boot.Send("UIraceResults", "OnExitButton");
        Engine.Run(5f);
        Assert.False(PhotonNetwork.connected);
        Assert.True(gm.modeMenu.gameObject.activeInHierarchy);
        Assert.Contains("statLabel: 1 WINS", Boot.Screen());
        Assert.DoesNotContain("cashLabel", Boot.Screen());
        gm = Boot.Start();
        Assert.Equal(1, gm.team.mpWinsTrack1);
        Assert.Equal(cash, (int)gameManager.credits);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void ALostRacePaysByStandingAndTheWinningBotGetsTheWin()
    {
        gameManager gm = Boot.Fresh();
        ToMatchmaking();
        var wins = gm.multiplayerBotTeams.ToDictionary(t => t, t => t.mpWinsTrack1);
        Racer_Detail player = Race(gm, 4);   // the gas only once the leader is on its last lap
        trackClass track = gm.tracks[0];
        int standing = player.lapStandings[track.laps - 1];
        Assert.True(standing > 1);
        Assert.Equal(player.lapStandings.Sum(s => track.lapBonusMoney[s - 1]) + track.prizeMoney[standing - 1], (int)gameManager.credits);
        Assert.Equal(0, gm.team.mpWinsTrack1);
        Racer_Detail winner = gm.RaceManager.RegisteredRacers[0];
        Assert.Equal(wins[winner.team] + 1, winner.team.mpWinsTrack1);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void WithoutNetworkTheScreenShowsNoConnectionAndTryAgainConnectsOnceItIsBack()
    {
        try
        {
            PhotonNetwork.noNetwork = true;
            gameManager gm = Boot.Fresh();
            ToMatchmaking();
            Engine.Run(30f);
            Assert.False(PhotonNetwork.connected);
            Assert.Contains("network error popup/label: NO CONNECTION", Boot.Screen());

            PhotonNetwork.noNetwork = false;
            Boot.Send("UImatchmaking", "OnTryAgainButton");
            Assert.False(gm.networkErrorPopup.activeInHierarchy);
            Engine.Run(6f);
            Assert.True(PhotonNetwork.isMasterClient);
            Assert.Contains("countdownHeadingLabel: RACE STARTS IN", Boot.Screen());

            Boot.Send("UImatchmaking", "OnHomeButton");
            Engine.Run(1f);
            Assert.False(PhotonNetwork.connected);
            Assert.True(gm.tuning.gameObject.activeInHierarchy);
            Assert.False(gm.matchmakingUI.gameObject.activeInHierarchy);

            // qualify from the lobby leaves the room and the matchmaker too
            Boot.Send("UItuning", "OnContinueBtn");
            Engine.Run(6f);
            Assert.NotNull(PhotonNetwork.room);
            Boot.Send("UImatchmaking", "OnQualifyButton");
            Engine.Run(6f);
            Assert.False(PhotonNetwork.connected);
            Assert.False(gm.matchmaker.gameObject.activeSelf);
            Assert.Equal(RaceType.qualify, gm.menuMode);
            Assert.True(gm.tuning.gameObject.activeInHierarchy);
            Assert.Empty(Engine.errors);
        }
        finally { PhotonNetwork.noNetwork = false; }
    }
}
