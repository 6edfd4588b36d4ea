/*
 * These tests drive arena mode through the real menus and check three things: how a collision
 * damages the cars' panels, how wrecks end the match, and what the result pays and saves.
 * StartArena sets the bot count and then sends the menu taps that load the Arena scene. Ram and
 * Batter then place cars and set panel health directly, so one short run of game time decides a
 * hit or a wreck. Some tests boot the game a second time on the same prefs file to check that the
 * level and points were saved.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ArenaTests
{
    // main menu → arena button → tuning → continue → the arena lobby loads the "Arena" scene and spawns the cars
    static gameManager StartArena(int bots)
    {
        gameManager gm = Boot.Fresh();
        // The count is set before the arena button is sent, so the lobby spawns that many bots.
        gm.arena.botCount = bots;
        Boot.Send("UImainMenu", "OnArenaButton");
        Engine.Run(2f);
        Boot.Send("UItuning", "OnContinueBtn");
        // The loop runs at most 60 seconds of game time, one second per step, until the player's
        // car and every bot are in cars; with 2 bots that means 3 cars.
        for (int s = 0; s < 60 && gm.arena.cars.Count < bots + 1; s++) Engine.Run(1f);
        Engine.Run(0.2f);
        Assert.Equal("Arena", Application.loadedLevelName);
        return gm;
    }

    static ArenaCarController Bot(gameManager gm, int i)
    {
        // The index counts only cars in arenaBot mode, in the order of cars, so 0 is the first bot
        // wherever the player's car sits in the list.
        return gm.arena.cars.Where(c => c.mode == CarType.arenaBot).ElementAt(i);
    }

    // drives one car into the other from the given side (world direction from target to car), then takes it away
    static void Ram(ArenaCarController target, ArenaCarController car, Vector3 side, float speed)
    {
        // The car starts 2.4 units from the target on the given side, faces the target and moves
        // toward it. After 0.05 s of contact it is parked 40 units away at rest, so it cannot hit
        // a second time.
        car.transform.position = target.transform.position + side * 2.4f;
        car.transform.rotation = Quaternion.LookRotation(-side, Vector3.up);
        car.rigidbody.velocity = -side * speed;
        Engine.Run(0.05f);
        car.transform.position = target.transform.position + side * 40f;
        car.rigidbody.velocity = Vector3.zero;
    }

    // three panels already gone, the fourth nearly: the next hit on it wrecks the car
    static void Batter(ArenaCarController car, int last)
    {
        // Every panel gets 0 health except the one at index last, which gets 1.
        for (int i = 0; i < car.panels.Length; i++) car.panels[i].health = i == last ? 1f : 0f;
    }

    [Fact]
    public void AHitDamagesOnlyTheTouchedPanelOfEachCarGradedByItsSpeedAndClampedToMaxHit()
    {
        gameManager gm = StartArena(1);
        ArenaCarController player = gm.arena.playerCar, bot = Bot(gm, 0);
        // The bot comes in from the player's left at speed 4. The asserts below show this reaches
        // the player's panel 1 and the bot's panel 0, by the same amount.
        Ram(player, bot, -player.transform.right, 4f);
        float left = player.panels[1].health, hit = player.panels[1].maxHealth - left;
        // A speed of 4 has to give a hit between 10 and 25 health.
        Assert.InRange(hit, 10f, 25f);
        Assert.Equal(new[] { 0f, hit, 0f, 0f }, player.panels.Select(x => x.maxHealth - x.health).ToArray());
        Assert.Equal(new[] { hit, 0f, 0f, 0f }, bot.panels.Select(x => x.maxHealth - x.health).ToArray());
        // HUD slider 1 shows the health left on panel 1 as a fraction of its maximum, compared to
        // 3 decimals.
        Assert.Equal(left / player.panels[1].maxHealth, gm.HUD.damageMeter.sliders[1].value, 3);
        Assert.Equal(ArenaCarController.State.normal, player.state);

        Engine.Run(1.1f);
        // The second ram comes from behind at speed 40. Panel 3 loses exactly maxHit, which shows
        // the clamp, and panel 1 keeps the health it had after the first hit.
        Ram(player, bot, -player.transform.forward, 40f);
        Assert.Equal(player.panels[3].maxHealth - player.panels[3].maxHit, player.panels[3].health);
        Assert.Equal(left, player.panels[1].health);
        Assert.True(player.gameObject.activeSelf);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void EachWreckedBotCountsDownAndTheLastOneWinsTheArenaLevelAndPointsWhichAreSaved()
    {
        gameManager gm = StartArena(2);
        ArenaCarController player = gm.arena.playerCar, first = Bot(gm, 0), last = Bot(gm, 1);
        Batter(first, 0);
        // The player's car is placed in front of the first bot and drives into it. This reaches
        // the bot's panel 0, which has 1 health left, so the bot is wrecked.
        Ram(first, player, first.transform.forward, 10f);
        Assert.Equal(1f, first.damage);
        Assert.False(first.gameObject.activeSelf);
        Assert.True(first.wreck.activeSelf);
        player.transform.position = last.transform.position + last.transform.forward * 200f;   // out of reach while we wait
        // With one bot still running, 2.5 s later the arena is neither finished nor showing
        // results.
        Engine.Run(2.5f);
        Assert.False(gm.arena.isFinished);
        Assert.False(gm.arenaResults.gameObject.activeSelf);

        Batter(last, 0);
        Ram(last, player, last.transform.forward, 10f);
        Engine.Run(3f);
        Assert.True(gm.arena.isFinished);
        // The last bot wrecked leaves the player alone, so the player is first, the arena level
        // goes from 1 to 2 and the player gets first-place points.
        Assert.Equal(1, player.standing);
        Assert.Equal(2, gm.team.arenaLevel);
        Assert.Equal(gm.ArenaTrack.points[0], gm.team.points);
        Assert.Contains("UIArenaResults/checkeredFlagMessageLabel: WINNER", Boot.Screen());
        Assert.Empty(Engine.errors);

        // The second boot reads the same prefs file. The 30 points here are the total asserted
        // above as ArenaTrack.points[0].
        gm = Boot.Start();
        Assert.Equal(2, gm.team.arenaLevel);
        Assert.Equal(30, gm.team.points);
    }

    [Fact]
    public void AWreckedPlayerLosesWithoutLevelUpGetsPointsForTheStandingAndExitsToTheMainMenu()
    {
        gameManager gm = StartArena(2);
        ArenaCarController player = gm.arena.playerCar, bot = Bot(gm, 0), last = Bot(gm, 1);
        // This is the bots' total arena level before the loss, so the rise from the loss can be
        // measured.
        int botLevels = gm.arena.botTeams.Sum(t => t.arenaLevel);
        Batter(player, 2);
        // The bot hits the player's right side, which reaches panel 2, the only panel with health
        // left, so the player is wrecked.
        Ram(player, bot, player.transform.right, 10f);
        Assert.False(player.gameObject.activeSelf);
        Engine.Run(1f);
        Assert.True(gm.arena.isFinished);
        Assert.Equal(1, gm.team.arenaLevel);
        // The player's level stays at 1, while the bots' levels rise by one in total.
        Assert.Equal(botLevels + 1, gm.arena.botTeams.Sum(t => t.arenaLevel));
        // With two bots, a player wrecked first finishes third of three, so the points come from
        // index 2 and show in results row slots2.
        Assert.Equal(3, player.standing);
        Assert.Equal(gm.ArenaTrack.points[2], gm.team.points);
        Assert.Contains("UIArenaResults/slots2/pointsLabel: +" + gm.ArenaTrack.points[2], Boot.Screen());

        // the bots wreck each other down to one after the loss: no win for the wrecked player
        Batter(bot, 0);
        Ram(bot, last, bot.transform.forward, 10f);
        Assert.Equal(1f, bot.damage);
        Engine.Run(3f);
        Assert.Equal(1, gm.team.arenaLevel);
        Assert.Equal(gm.ArenaTrack.points[2], gm.team.points);
        Assert.DoesNotContain("WINNER", Boot.Screen());

        // The results are continued and then exited. Five seconds later the main menu header shows
        // the points saved from the loss.
        Boot.Send("UIArenaResults", "onContinueButton");
        Boot.Send("UIArenaResults", "onExitButton");
        Engine.Run(5f);
        Assert.True(gm.mainmenu.gameObject.activeInHierarchy);
        Assert.Contains("UIheader/pointsLabel: " + gm.ArenaTrack.points[2] + " PTS", Boot.Screen());
        Assert.Empty(Engine.errors);
    }
}
