/*
 * Saves and restores the whole game state through PlayerPrefs, PlayerPrefsPlus and ObscuredPrefs,
 * each value under a fixed key that both directions share. SaveGame writes prefs and then calls
 * the cloud save, while LoadGame only reads prefs. Loading fills fields on gm and the static
 * credit total, then applies repair flags, forced unlocks and first-run defaults. It then copies
 * the selected car's look into gm's live team fields and raises onLoadingComplete. Six flag keys
 * read 0 until SaveToPrefs writes them to 1, which is how a load tells a fresh install or an
 * unrepaired save apart.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;


public class preferencesManager : MonoBehaviour
{
    public gameManager gm;
    public CloudSaving cloud;

    public delegate void eventHandler();
    /// <summary>
    /// Raised at the very end of LoadFromPrefs, once every field is filled. It is invoked directly,
    /// so a handler must be subscribed before LoadGame runs.
    /// </summary>
    public static event eventHandler onLoadingComplete;

    public void SaveGame()
    {
        // Prefs are written before the cloud save is started.
        SaveToPrefs();
        cloud.Save();
    }

    public void LoadGame()
    {
        LoadFromPrefs();
    }

    void LoadFromPrefs()
    {
        bool firstRun = false;
        // PlayerPrefs.GetInt returns 0 for a missing key, so a key that was never saved sets the
        // flag, and any value other than 0 or 1 leaves it false. The five flags below follow the
        // same pattern.
        if (PlayerPrefs.GetInt("DF5D9") == 0)
            firstRun = true;
        if (PlayerPrefs.GetInt("DF5D9") == 1)
            firstRun = false;

        bool dfixP1 = false;
        if (PlayerPrefs.GetInt("DF5EE") == 0)
            dfixP1 = true;
        if (PlayerPrefs.GetInt("DF5EE") == 1)
            dfixP1 = false;

        bool colourFix1 = false;
        if (PlayerPrefs.GetInt("DF5EA") == 0)
            colourFix1 = true;
        if (PlayerPrefs.GetInt("DF5EA") == 1)
            colourFix1 = false;

        bool colourFix2 = false;
        if (PlayerPrefs.GetInt("DF5EF") == 0)
            colourFix2 = true;
        if (PlayerPrefs.GetInt("DF5EF") == 1)
            colourFix2 = false;


        bool corruptionFix = false;
        if (PlayerPrefs.GetInt("DF5AA") == 0)
            corruptionFix = true;
        if (PlayerPrefs.GetInt("DF5AA") == 1)
            corruptionFix = false;


        bool fillPhotonSlot = false;
        if (PlayerPrefs.GetInt("DF5DD") == 0)
            fillPhotonSlot = true;
        if (PlayerPrefs.GetInt("DF5DD") == 1)
            fillPhotonSlot = false;


        // The stored value is the total minus 22204729, so that amount is added back unless this
        // is a first run. For example, 1000 credits are stored as -22203729 and load as 1000
        // again. A negative result is clamped to 0.
        gameManager.credits = ObscuredPrefs.GetInt("8D7B4");
        if (!firstRun)
            gameManager.credits += 22204729;
        if (gameManager.credits < 0)
            gameManager.credits = 0;

        gm.upgradeModules[0].stage = PlayerPrefs.GetInt("E62C9");
        gm.upgradeModules[1].stage = PlayerPrefs.GetInt("B3757");
        gm.upgradeModules[2].stage = PlayerPrefs.GetInt("921FD");

        gm.upgradeModules[3].unlocked = PlayerPrefsPlus.GetBool("8D8B8");

        gm.team.mpWinsTrack1 = PlayerPrefs.GetInt("1D2FD");
        gm.team.mpWinsTrack2 = PlayerPrefs.GetInt("DDD2E");
        gm.team.mpWinsTrack3 = PlayerPrefs.GetInt("AD331");
        gm.team.mpWinsTrack4 = PlayerPrefs.GetInt("AAEEE");
        gm.team.mpWinsTrack5 = PlayerPrefs.GetInt("AAEDE");
        gm.team.mpWinsTrack6 = PlayerPrefs.GetInt("AAEAA");

        gm.team.arenaLevel = PlayerPrefs.GetInt("E44AA");
        gm.team.points2013 = PlayerPrefs.GetInt("111AA");
        gm.team.points2014 = PlayerPrefs.GetInt("151CC");
        gm.team.points2015 = ObscuredPrefs.GetInt("points2015");

        gm.team.races = PlayerPrefs.GetInt("111FD");
        gm.team.name = PlayerPrefs.GetString("122FE");
        gm.fallbackPlayerName = PlayerPrefs.GetString("EEAA6");
        gm.team.bestET_track5 = PlayerPrefs.GetFloat("8380D");

        gm.team.season = PlayerPrefs.GetInt("8DDDD");
        // A missing or zero season starts at 1; the championship round below does the same.
        if (gm.team.season == 0)
            gm.team.season++;

        gm.championship.round = PlayerPrefs.GetInt("EEE1D");
        if (gm.championship.round == 0)
            gm.championship.round++;

        for (int i = 0; i < gm.carDamage.Length; i++)
        {
            // The key is the prefix with the panel index appended ("CEAD70", "CEAD71", ...),
            // matching the names the save loop writes.
            gm.carDamage[i].health = PlayerPrefs.GetFloat("CEAD7" + i);
        }


        gm.team.carID = PlayerPrefs.GetInt("1D2FF");

        gm.cars[0].aNum = PlayerPrefs.GetInt("E62A1");
        gm.cars[0].bNum = PlayerPrefs.GetInt("C2757");
        gm.cars[0].cNum = PlayerPrefs.GetInt("1A1FD");

        gm.cars[0].teamColorID = PlayerPrefs.GetInt("A21B6");
        gm.cars[0].fillColorID = PlayerPrefs.GetInt("D29B5");
        gm.cars[0].innerColorID = PlayerPrefs.GetInt("EFF32");
        gm.cars[0].outerColorID = PlayerPrefs.GetInt("E98DA");

        gm.cars[0].purchased = PlayerPrefsPlus.GetBool("E98DD");
        gm.cars[0].unlocked = PlayerPrefsPlus.GetBool("EDDDD");
        gm.cars[0].hoodStickerId = ObscuredPrefs.GetInt("hoodStickerId0");

        int i2 = 0;
        // Sticker keys use a running index in the database's enumeration order, which must match
        // the order used by SaveToPrefs.
        foreach (StickerDatabase.Sticker sticker in StickerDatabase.Instance.hoods)
        {
            sticker.purchased = ObscuredPrefs.GetBool("sponsor_hood_" + (i2++));
        }

        for (int i = 0; i < gm.cars[0].advancedModules.Length; i++)
        {
            gm.cars[0].advancedModules[i].upperSlider.sliderValue = PlayerPrefs.GetFloat("E62E2" + i);
            gm.cars[0].advancedModules[i].lowerSlider.sliderValue = PlayerPrefs.GetFloat("A34C1" + i);
        }

        // On a save from before this repair, the sliders of cars 1 and up are not read but go
        // back to the 0.5 midpoint; their other saved values are read all the same, while a
        // first run keeps the cars' own values. Car 0 is always read from its own keys above.
        if (colourFix1) // Car Colours Fix 1 8/8/15
        {
            for (int i = 1; i < gm.cars.Length; i++)
            {
                for (int j = 0; j < gm.cars[i].advancedModules.Length; j++)
                {
                    gm.cars[i].advancedModules[j].upperSlider.sliderValue = 0.5f;
                    gm.cars[i].advancedModules[j].lowerSlider.sliderValue = 0.5f;
                }
            }
        }
        // On a first run the keys for cars 1 and up are not read, so those cars keep the values
        // they already hold.
        if (!firstRun)
        {
            for (int i = 1; i < gm.cars.Length; i++)
            {
                // Keys append the car index; slider keys append the car and then the module index
                // as digits, so car 2, module 3 gives "E72E223".
                gm.cars[i].aNum = PlayerPrefs.GetInt("EE2A1" + i);
                gm.cars[i].bNum = PlayerPrefs.GetInt("C3757" + i);
                gm.cars[i].cNum = PlayerPrefs.GetInt("2A1FD" + i);
                gm.cars[i].teamColorID = PlayerPrefs.GetInt("D21B6" + i);
                gm.cars[i].fillColorID = PlayerPrefs.GetInt("C29B5" + i);
                gm.cars[i].innerColorID = PlayerPrefs.GetInt("CCF32" + i);
                gm.cars[i].outerColorID = PlayerPrefs.GetInt("E44DA" + i);
                gm.cars[i].purchased = PlayerPrefsPlus.GetBool("333DA" + i);
                gm.cars[i].unlocked = PlayerPrefsPlus.GetBool("344EE" + i);
                gm.cars[i].hoodStickerId = ObscuredPrefs.GetInt("hoodStickerId" + i);

                // Without braces this if governs the whole for loop, so saved sliders are read
                // only when colourFix1 is false.
                if (!colourFix1)
                for (int j = 0; j < gm.cars[i].advancedModules.Length; j++)
                {
                    gm.cars[i].advancedModules[j].upperSlider.sliderValue = PlayerPrefs.GetFloat("E72E2" + i + j);
                    gm.cars[i].advancedModules[j].lowerSlider.sliderValue = PlayerPrefs.GetFloat("A74C1" + i + j);
                }
            }
        }

        // Change to Default On Unpurchased Cars fix 1 8/8/15
        if (colourFix2)
        {
            for (int i = 1; i < gm.cars.Length; i++)
            {
                for (int j = 0; j < gm.cars[i].advancedModules.Length; j++)
                {
                    gm.cars[i].advancedModules[j].upperSlider.sliderValue = 0.5f;
                    gm.cars[i].advancedModules[j].lowerSlider.sliderValue = 0.5f;
                }
            }
        }

        for (int i = 0; i < gm.tracks.Length; i++)
        {
            gm.tracks[i].purchased = PlayerPrefsPlus.GetBool("11AAE" + i);
            gm.tracks[i].ladderLevel = PlayerPrefs.GetInt("33CBB" + i);
            gm.tracks[i].enduranceLevel = PlayerPrefs.GetInt("33CAA" + i);
            gm.tracks[i].hotLapBestTime = PlayerPrefs.GetFloat("33AAA" + i);
        }
        // Track 0 is owned whatever was stored.
        gm.tracks[0].purchased = true;

        if (gm.team.arenaLevel == 0)
            gm.team.arenaLevel++;

        // Stored as the enum's int value by SaveToPrefs.
        gm.HUD.widgets.widget = (widgetType)PlayerPrefs.GetInt("F3E2C");

        gm.HUD.camID = PlayerPrefs.GetInt("DD21A");
        gm.settingsMenu.gasPedalActive = PlayerPrefsPlus.GetBool("8830D");
        gm.settingsMenu.controlScheme = (controlscheme)PlayerPrefs.GetInt("D26EE");
        gm.settingsMenu.sound = PlayerPrefsPlus.GetBool("99EAC");
        gm.settingsMenu.music = PlayerPrefsPlus.GetBool("99EAD");
        gm.settingsMenu.reverseLookback = PlayerPrefsPlus.GetBool("99EBB");
        gm.settingsMenu.steeringSlider.value = PlayerPrefs.GetFloat("AA290");
        gm.settingsMenu.gameServices = PlayerPrefsPlus.GetBool("83ABB");
        gm.prefs.cloud.isEnabled = PlayerPrefsPlus.GetBool("83CCB");
        gm.bannerAdsEnabled = PlayerPrefsPlus.GetBool("3AADE");
        // Cast back to bool on save; when true, every hood sticker is marked owned further down.
        gm.unlockEverythingPurchased = ObscuredPrefs.GetBool("unlockEverything");


        for (int i = 0; i < gm.bots.Length; i++)
        {
            int points2015 = PlayerPrefs.GetInt("botPoints2015" + i);

            // Each bot field is overwritten only when its stored value is non-zero, so a missing
            // key or a saved 0 keeps the bot's existing value.
            if (points2015 != 0)
                gm.bots[i].points2015 = PlayerPrefs.GetInt("botPoints2015" + i);

            int value = 0;

            value = PlayerPrefs.GetInt("83ABC" + i);
            if (value != 0)
                gm.bots[i].mpWinsTrack1 = PlayerPrefs.GetInt("83ABC" + i);

            value = PlayerPrefs.GetInt("E9EEE" + i);
            if (value != 0)
                gm.bots[i].mpWinsTrack2 = PlayerPrefs.GetInt("E9EEE" + i);

            value = PlayerPrefs.GetInt("11AAA" + i);
            if (value != 0)
                gm.bots[i].mpWinsTrack3 = PlayerPrefs.GetInt("11AAA" + i);

            value = PlayerPrefs.GetInt("8380A" + i);
            if (value != 0)
                gm.bots[i].mpWinsTrack4 = PlayerPrefs.GetInt("8380A" + i);

            value = PlayerPrefs.GetInt("838BB" + i);
            if (value != 0)
                gm.bots[i].mpWinsTrack5 = PlayerPrefs.GetInt("838BB" + i);

            value = PlayerPrefs.GetInt("838CC" + i);
            if (value != 0)
                gm.bots[i].mpWinsTrack6 = PlayerPrefs.GetInt("838CC" + i);

            value = PlayerPrefs.GetInt("221AA" + i);
            if (value != 0)
                gm.bots[i].arenaLevel = PlayerPrefs.GetInt("221AA" + i);
        }

        // championship

        for (int i = 0; i < 8; i++)
        {
            // Each of the 8 slots holds -1 for the player's team or an index into gm.bots. A
            // missing key reads as 0 and so picks bots[0].
            int value = PlayerPrefs.GetInt("DADD4" + i);

            if (value == -1)
            {
                gm.championship.racers[i] = gm.team;
            }
            else
            {
                gm.championship.racers[i] = gm.bots[value];
            }
        }


        // These unlocks run on every load, after the stored flags, so saved values cannot turn
        // them off.
        gm.cars[4].unlocked = true;
        gm.cars[4].purchased = true;
        gm.cars[0].unlocked = true;
        gm.cars[3].unlocked = true;

        gm.ArenaTrack.purchased = true;

        // The first 20 hood stickers are always owned, so hoods must hold at least 20 entries.
        for (int i = 0; i < 20; i++)
        {
            StickerDatabase.Instance.hoods[i].purchased = true;
        }


        if ((bool)gm.unlockEverythingPurchased)
        {
            foreach (StickerDatabase.Sticker sticker in StickerDatabase.Instance.hoods)
            {
                sticker.purchased = true;
            }
        }

        // First run: starting defaults replace what was read, then everything is saved at once so
        // the flag keys become 1 and later loads take the else branch.
        if (firstRun)
        {
            gm.settingsMenu.controlScheme = controlscheme.tiltSteering;

            // Upgrade Levels
            gm.upgradeModules[0].stage = 1;
            gm.upgradeModules[1].stage = 1;
            gm.upgradeModules[2].stage = 1;

            // Random.Range with ints excludes the upper bound, so this gives 0 to 9998, padded to
            // four digits: 42 becomes "ROOKIE0042".
            gm.fallbackPlayerName = "ROOKIE" + UnityEngine.Random.Range(0, 9999).ToString("0000");

            int fallbackFill = 128;

            int fallbackInner = 108;
            int fallbackOuter = 108;

            // Each digit is 1 to 9, and car 0 and car 4 share the same three.
            int a = Random.Range(1, 10);
            int b = Random.Range(1, 10);
            int c = Random.Range(1, 10);

            // Unlock Series Cars
            gm.cars[0].unlocked = true;
            gm.cars[1].unlocked = false;
            gm.cars[2].unlocked = false;
            gm.cars[3].unlocked = true;

            gm.cars[0].purchased = false;

            gm.cars[0].teamColorID = 37;
            gm.cars[0].fillColorID = fallbackFill;
            gm.cars[0].innerColorID = fallbackInner;
            gm.cars[0].outerColorID = fallbackOuter;
            gm.cars[0].aNum = a;
            gm.cars[0].bNum = b;
            gm.cars[0].cNum = c;
            gm.cars[0].hoodStickerId = 0;

            for (int i = 0; i < gm.cars[0].advancedModules.Length; i++)
            {
                gm.cars[0].advancedModules[i].upperSlider.sliderValue = 0.5f;
                gm.cars[0].advancedModules[i].lowerSlider.sliderValue = 0.5f;
            }

            // My Car

            gm.cars[4].teamColorID = gm.mainColourDefaults[UnityEngine.Random.Range(0, gm.mainColourDefaults.Length)];
            gm.cars[4].fillColorID = fallbackFill;
            gm.cars[4].innerColorID = fallbackInner;
            gm.cars[4].outerColorID = fallbackOuter;
            gm.cars[4].aNum = a;
            gm.cars[4].bNum = b;
            gm.cars[4].cNum = c;

            for (int i = 0; i < gm.cars[4].advancedModules.Length; i++)
            {
                gm.cars[4].advancedModules[i].upperSlider.sliderValue = 0.5f;
                gm.cars[4].advancedModules[i].lowerSlider.sliderValue = 0.5f;
            }
            // Car 4, set up just above with a random team colour from mainColourDefaults, becomes
            // the selected car.
            gm.team.carID = 4;

            for (int i = 0; i < gm.tracks.Length; i++)
            {
                gm.tracks[i].ladderLevel = 1;
                gm.tracks[i].enduranceLevel = 1;
            }

            gm.settingsMenu.sound = true;
            gm.settingsMenu.steeringSlider.value = 0f;

            gm.settingsMenu.gameServices = true;
            gm.prefs.cloud.isEnabled = true;

            gm.settingsMenu.gasPedalActive = true;

            gm.tracks[0].purchased = true;
            gm.bannerAdsEnabled = true;

            foreach (panelHealth p in gm.carDamage)
            {
                p.Reset();
            }

            // Sets every flag key to 1 and stores the defaults, including credits as read above
            // without the offset added back.
            SaveToPrefs();

        }
        else
        {
            // Reached only when the first-run key is 1 but this repair key is still 0. It unlocks
            // the first cars, unlocking car 2 only if car 1 is owned, and sets every track's
            // ladder and endurance level back to 1.
            if (corruptionFix)
            {
                gm.cars[0].unlocked = true;
                gm.cars[0].purchased = true;
                gm.cars[1].unlocked = true;
                if (gm.cars[1].purchased)
                    gm.cars[2].unlocked = true;

                for (int j = 0; j < gm.tracks.Length; j++)
                {
                    gm.tracks[j].ladderLevel = 1;
                    gm.tracks[j].enduranceLevel = 1;
                }
            }

            if (fillPhotonSlot)
            {
                // Turns cloud saving on for such a save, whatever setting was stored.
                gm.prefs.cloud.isEnabled = true;
            }
        }

        // Applies in both branches: every damage panel is reset and points2013 becomes ten per
        // track-1 win, so 3 wins give 30.
        if (dfixP1)
        {
            foreach (panelHealth p in gm.carDamage)
            {
                p.Reset();
            }

            gm.team.points2013 = 10 * gm.team.mpWinsTrack1;
        }

        // Fixes delays for play while team loads
        gm.team.num.aNum = gm.cars[gm.team.carID].aNum;
        gm.team.num.bNum = gm.cars[gm.team.carID].bNum;
        gm.team.num.cNum = gm.cars[gm.team.carID].cNum;

        // team.carID must index gm.cars, and the colour IDs copied here must index colours.palette
        // below.
        gm.teamColorID = gm.cars[gm.team.carID].teamColorID;
        gm.fillColorID = gm.cars[gm.team.carID].fillColorID;
        gm.innerColorID = gm.cars[gm.team.carID].innerColorID;
        gm.outerColorID = gm.cars[gm.team.carID].outerColorID;

        gm.team.hoodStickerId = gm.cars[gm.team.carID].hoodStickerId;

        // The bound is the selected car's module count, so gm.advancedModules must be at least
        // that long.
        for (int i = 0; i < gm.cars[gm.team.carID].advancedModules.Length; i++)
        {
            gm.advancedModules[i].upperSlider.sliderValue = gm.cars[gm.team.carID].advancedModules[i].upperSlider.sliderValue;
            gm.advancedModules[i].lowerSlider.sliderValue = gm.cars[gm.team.carID].advancedModules[i].lowerSlider.sliderValue;

        }

        gm.team.colour = gm.colours.palette[gm.teamColorID];
        gm.team.num.fill = gm.colours.palette[gm.fillColorID];
        gm.team.num.inner = gm.colours.palette[gm.innerColorID];
        gm.team.num.outer = gm.colours.palette[gm.outerColorID];

        foreach (myCarClass mc in gm.cars)
        {
            // Any purchased car ends up unlocked, after all the forced and first-run changes.
            if (mc.purchased)
                mc.unlocked = true;
        }

        // Set before listeners run, so they can see whether this load was a first run.
        gm.firstRun = firstRun;

        onLoadingComplete();
    }

    /// <summary>
    /// Writes every value back under the keys LoadFromPrefs reads. It sets the six flag keys to 1
    /// first, so the next load is neither a first run nor a repair pass.
    /// </summary>
    void SaveToPrefs()
    {
        PlayerPrefs.SetInt("DF5D9", 1);
        PlayerPrefs.SetInt("DF5EE", 1);
        PlayerPrefs.SetInt("DF5EA", 1);
        PlayerPrefs.SetInt("DF5EF", 1);
        PlayerPrefs.SetInt("DF5AA", 1);
        PlayerPrefs.SetInt("DF5DD", 1);

        // Clamped before writing so no stored total is negative.
        if (gameManager.credits < 0)
            gameManager.credits = 0;

        PlayerPrefs.SetInt("C9D8F", gameManager.credits);
        PlayerPrefs.SetInt("18E2B", gameManager.credits - 58206729);
        PlayerPrefs.SetInt("174D1", gameManager.credits - 682722);

        // LoadFromPrefs reads this entry and adds 22204729 back.
        ObscuredPrefs.SetInt("8D7B4", gameManager.credits - 22204729);

        PlayerPrefs.SetInt("E62C9", gm.upgradeModules[0].stage);
        PlayerPrefs.SetInt("B3757", gm.upgradeModules[1].stage);
        PlayerPrefs.SetInt("921FD", gm.upgradeModules[2].stage);

        PlayerPrefsPlus.SetBool("8D8B8", gm.upgradeModules[3].unlocked);

        PlayerPrefs.SetInt("1D2FD", gm.team.mpWinsTrack1);
        PlayerPrefs.SetInt("DDD2E", gm.team.mpWinsTrack2);
        PlayerPrefs.SetInt("AD331", gm.team.mpWinsTrack3);
        PlayerPrefs.SetInt("AAEEE", gm.team.mpWinsTrack4);
        PlayerPrefs.SetInt("AAEDE", gm.team.mpWinsTrack5);
        PlayerPrefs.SetInt("AAEAA", gm.team.mpWinsTrack6);

        PlayerPrefs.SetInt("E44AA", gm.team.arenaLevel);

        PlayerPrefs.SetInt("111AA", gm.team.points2013);
        PlayerPrefs.SetInt("151CC", gm.team.points2014);

        ObscuredPrefs.SetInt("points2015", gm.team.points2015);


        PlayerPrefs.SetInt("111FD", gm.team.races);
        PlayerPrefs.SetString("122FE", gm.team.name);
        PlayerPrefs.SetString("EEAA6", gm.fallbackPlayerName);
        PlayerPrefs.SetFloat("8380D", gm.team.bestET_track5);
        PlayerPrefs.SetInt("8DDDD", gm.team.season);

        PlayerPrefs.SetInt("EEE1D", gm.championship.round);

        for (int i = 0; i < gm.carDamage.Length; i++)
        {
            PlayerPrefs.SetFloat("CEAD7" + i, gm.carDamage[i].health);
        }


        PlayerPrefs.SetInt("1D2FF", gm.team.carID);

        PlayerPrefs.SetInt("E62A1", gm.cars[0].aNum);
        PlayerPrefs.SetInt("C2757", gm.cars[0].bNum);
        PlayerPrefs.SetInt("1A1FD", gm.cars[0].cNum);

        PlayerPrefs.SetInt("A21B6", gm.cars[0].teamColorID);
        PlayerPrefs.SetInt("D29B5", gm.cars[0].fillColorID);
        PlayerPrefs.SetInt("EFF32", gm.cars[0].innerColorID);
        PlayerPrefs.SetInt("E98DA", gm.cars[0].outerColorID);

        ObscuredPrefs.SetInt("hoodStickerId0", gm.cars[0].hoodStickerId);

        PlayerPrefsPlus.SetBool("E98DD", gm.cars[0].purchased);
        PlayerPrefsPlus.SetBool("EDDDD", gm.cars[0].unlocked);

        int i2 = 0;
        foreach (StickerDatabase.Sticker sticker in StickerDatabase.Instance.hoods)
        {
            ObscuredPrefs.SetBool("sponsor_hood_" + i2++, sticker.purchased);
        }

        // The bound is gm.advancedModules' length while values come from car 0's modules, so car 0
        // must have at least that many.
        for (int i = 0; i < gm.advancedModules.Length; i++)
        {
            PlayerPrefs.SetFloat("E62E2" + i, gm.cars[0].advancedModules[i].upperSlider.sliderValue);
            PlayerPrefs.SetFloat("A34C1" + i, gm.cars[0].advancedModules[i].lowerSlider.sliderValue);
        }

        for (int i = 1; i < gm.cars.Length; i++)
        {
            PlayerPrefs.SetInt("EE2A1" + i, gm.cars[i].aNum);
            PlayerPrefs.SetInt("C3757" + i, gm.cars[i].bNum);
            PlayerPrefs.SetInt("2A1FD" + i, gm.cars[i].cNum);

            PlayerPrefs.SetInt("D21B6" + i, gm.cars[i].teamColorID);
            PlayerPrefs.SetInt("C29B5" + i, gm.cars[i].fillColorID);
            PlayerPrefs.SetInt("CCF32" + i, gm.cars[i].innerColorID);
            PlayerPrefs.SetInt("E44DA" + i, gm.cars[i].outerColorID);

            PlayerPrefsPlus.SetBool("333DA" + i, gm.cars[i].purchased);
            PlayerPrefsPlus.SetBool("344EE" + i, gm.cars[i].unlocked);

            ObscuredPrefs.SetInt("hoodStickerId" + i, gm.cars[i].hoodStickerId);



            for (int j = 0; j < gm.cars[i].advancedModules.Length; j++)
            {
                // Same key layout the load uses: prefix, then car index, then module index.
                PlayerPrefs.SetFloat("E72E2" + i + j, gm.cars[i].advancedModules[j].upperSlider.sliderValue);
                PlayerPrefs.SetFloat("A74C1" + i + j, gm.cars[i].advancedModules[j].lowerSlider.sliderValue);
            }
        }

        for (int i = 0; i < gm.tracks.Length; i++)
        {
            PlayerPrefsPlus.SetBool("11AAE" + i, gm.tracks[i].purchased);
            PlayerPrefs.SetInt("33CBB" + i, gm.tracks[i].ladderLevel);
            PlayerPrefs.SetInt("33CAA" + i, gm.tracks[i].enduranceLevel);
            PlayerPrefs.SetFloat("33AAA" + i, gm.tracks[i].hotLapBestTime);
        }

        PlayerPrefs.SetInt("F3E2C", (int)gm.HUD.widgets.widget);
        PlayerPrefs.SetInt("DD21A", gm.HUD.camID);
        PlayerPrefsPlus.SetBool("8830D", gm.settingsMenu.gasPedalActive);
        PlayerPrefs.SetInt("D26EE", (int)gm.settingsMenu.controlScheme);
        PlayerPrefsPlus.SetBool("99EAC", gm.settingsMenu.sound);
        PlayerPrefsPlus.SetBool("99EAD", gm.settingsMenu.music);
        PlayerPrefsPlus.SetBool("99EBB", gm.settingsMenu.reverseLookback);
        PlayerPrefs.SetFloat("AA290", gm.settingsMenu.steeringSlider.value);
        PlayerPrefsPlus.SetBool("83ABB", gm.settingsMenu.gameServices);
        PlayerPrefsPlus.SetBool("83CCB", gm.prefs.cloud.isEnabled);
        PlayerPrefsPlus.SetBool("3AADE", gm.bannerAdsEnabled);

        ObscuredPrefs.SetBool("unlockEverything", (bool)gm.unlockEverythingPurchased);

        for (int i = 0; i < gm.bots.Length; i++)
        {
            // Every bot value is written, zeros included; on load, zeros are skipped.
            PlayerPrefs.SetInt("botPoints2015" + i, gm.bots[i].points2015);

            PlayerPrefs.SetInt("83ABC" + i, gm.bots[i].mpWinsTrack1);
            PlayerPrefs.SetInt("E9EEE" + i, gm.bots[i].mpWinsTrack2);
            PlayerPrefs.SetInt("11AAA" + i, gm.bots[i].mpWinsTrack3);
            PlayerPrefs.SetInt("8380A" + i, gm.bots[i].mpWinsTrack4);
            PlayerPrefs.SetInt("838BB" + i, gm.bots[i].mpWinsTrack5);
            PlayerPrefs.SetInt("838CC" + i, gm.bots[i].mpWinsTrack6);
            PlayerPrefs.SetInt("221AA" + i, gm.bots[i].arenaLevel);
        }

        // championship

        int value = 0;
        for (int i = 0; i < 8; i++)
        {
            // A reference match with the team stores the -1 marker; every other racer is stored as
            // its index in gm.bots.
            if (gm.championship.racers[i] == gm.team)
            {
                value = -1;
            }
            else
            {
                value = System.Array.IndexOf(gm.bots, gm.championship.racers[i]);
            }
            PlayerPrefs.SetInt("DADD4" + i, value);
        }
    }

}
