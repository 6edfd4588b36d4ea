// Stand-in for the PlayerPrefsPlus plug-in (extra PlayerPrefs types, not available here):
// bools are stored through UnityEngine.PlayerPrefs as 1/0 ints under the same key.
using UnityEngine;

public static class PlayerPrefsPlus
{
	public static bool GetBool(string key) { return PlayerPrefs.GetInt(key, 0) != 0; }
	public static void SetBool(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }
}
