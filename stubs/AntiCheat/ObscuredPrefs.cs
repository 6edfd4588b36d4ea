// Stand-in for CodeStage AntiCheat's ObscuredPrefs (anti-cheat plug-in, not available here):
// stores plain values through UnityEngine.PlayerPrefs under the same keys (bools as 1/0 ints),
// so values written with PlayerPrefs read back here and the other way round.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		public static int GetInt(string key) { return PlayerPrefs.GetInt(key, 0); }
		public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }

		public static bool GetBool(string key) { return PlayerPrefs.GetInt(key, 0) != 0; }
		public static void SetBool(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }

		public static string GetString(string key) { return PlayerPrefs.GetString(key, ""); }
		public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }
	}
}
