using System;

// The game's own shared enums and small types, named by the scripts that use them.

public enum RaceType { inactive, singleplayer, hotLap, practice, qualify, multiplayer, champ, arena }

// used as the index into SinglePlayerManager.regulationClass.perDifficultySettings
public enum difficultyType { easy, hard }

public enum flagType { inactive, green, black, blackCross }

public enum loadingstate { closed, open, fadingIn, fadingOut }

public enum popupBtn { yes, no, alt, buyCash, ok, positive }

public enum ScreenType { none, iphone, iphoneWide, ipad }

// UIHUDWidgets steps through these by +1, so they run from 0 with no gaps
public enum widgetType { minimap, rearViewMirror, standings, empty }

public enum controlscheme { tiltSteering = 0, touchSteering }

public enum repairshopMode { race, garage }

// regulation race settings for one difficulty; its prize table is indexed by standing (1 = winner)
[Serializable]
public class regDifficultyClass
{
    public int laps;
    public float botDrag;
    public int damageMeterSetting;
    public float damageMultiplier = 0.8f;
    public float maxDamage = 200f;
    public int[] prizes;

    public int getPrizeForStanding(int standing)
    {
        return prizes[standing - 1];
    }
}

namespace Cars { }

namespace PhotonPlayerExtensionMethods { }
