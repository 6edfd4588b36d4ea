// Stand-in for CodeStage AntiCheat's ObscuredPrefs (anti-cheat plug-in, not available here):
// stores plain values through UnityEngine.PlayerPrefs (bools as 1/0 ints), under keys of its own
// as the real plug-in does, so a value written with PlayerPrefs does not read back here.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		static string Key(string key) { return "obscured." + key; }

		public static int GetInt(string key) { return PlayerPrefs.GetInt(Key(key), 0); }
		public static void SetInt(string key, int value) { PlayerPrefs.SetInt(Key(key), value); }

		public static bool GetBool(string key) { return PlayerPrefs.GetInt(Key(key), 0) != 0; }
		public static void SetBool(string key, bool value) { PlayerPrefs.SetInt(Key(key), value ? 1 : 0); }

		public static string GetString(string key) { return PlayerPrefs.GetString(Key(key), ""); }
		public static void SetString(string key, string value) { PlayerPrefs.SetString(Key(key), value); }
	}
}
