/*
 * Integer helpers: an affordability check against gameManager.credits and an English ordinal
 * suffix.
 */
using UnityEngine;

public static class intExtensions {
	
	
	/// <summary>
	/// A cost exactly equal to the credits counts as affordable.
	/// </summary>
	public static bool isAffordable(this int cost)
    {
		return cost <= gameManager.credits ;
	}

    /// <summary>
    /// Only exactly 1, 2 and 3 get st, nd and rd; every other value gets th.
    /// </summary>
    public static string ToSuffix(this int value)
    {
        string suffix=string.Empty;
        if(value==1)
        {
            suffix="st";
        }
        else if (value==2)
        {
            suffix="nd";
        }
        else if (value==3)
        {
            suffix="rd";
        }
        else
        {
            suffix = "th";
        }
        return suffix;
    }
}
