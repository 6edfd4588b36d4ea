/*
 * Gives the rest of the game a few device traits: a screen class chosen once from the
 * width-to-height ratio, a fixed name, slow-device flags that are always false, and a quality
 * level applied through QualitySettings.SetQualityLevel.
 */
using UnityEngine;

public static class Device
{
    public static void SetGraphicsQualifyForDevice()
    {
        int qualityIndex = GetDeviceGraphicsLevel();

        QualitySettings.SetQualityLevel(qualityIndex, true);
    }

    static ScreenType cachedScreenType = ScreenType.none;
    static ScreenType estimatedScreenType
    {
        get
        {
            float screenWidth = Screen.width;
            float screenHeight = Screen.height;

            float aspect = screenWidth / screenHeight;

            // Ratios below 1.4 give ipad and ratios above 1.6 give iphoneWide; anything from 1.4
            // to 1.6 falls through to iphone. For example, 2048x1536 gives 1.33, which is ipad,
            // and 1136x640 gives 1.78, which is iphoneWide.
            if (aspect < 1.4f)
            {
                return ScreenType.ipad;
            }
            else if (aspect > 1.6f)
            {
                return ScreenType.iphoneWide;
            }


            return ScreenType.iphone;
        }
    }

    public static ScreenType screenType
    {
        get
        {
            // ScreenType.none marks the cache as empty, so the ratio is measured on the first read
            // only and later resolution changes are not picked up.
            if (cachedScreenType != ScreenType.none)
                return cachedScreenType;

            cachedScreenType = estimatedScreenType;

            return cachedScreenType;
        }
    }
    
    public static string name
    {
        get
        {
            return "Android Device"; 
        }
    }

    public static bool IsVerySlow
    {
        get
        {
            return false;

        }
    }

    public static bool IsSlow
    {
        get
        {
            return false;
            
        }
    } 

    static int GetDeviceGraphicsLevel()
    {
        // The level is 4 on devices and 5 in the editor, and it is used as an index into the
        // project's quality levels.
        int level = 4;

        if (Application.isEditor)
        {
            level = 5;
        }
        return level;

    }  
}
