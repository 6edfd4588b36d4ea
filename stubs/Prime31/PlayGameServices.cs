// Stand-in for Prime31's Google Play Game Services plug-in (PlayGameServices, GPGManager,
// GPGPlayerInfo; Google's sign-in service is not available here). Signing in succeeds on the next
// frame with a local player; while signed in, submitted scores and unlocked achievements are
// recorded in the public lists, and showLeaderboard prints what was submitted.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class GPGPlayerInfo
	{
		public string playerId;
		public string name;
	}

	public static class GPGManager
	{
		public static event Action<string> authenticationSucceededEvent;

		internal static void AuthenticationSucceeded(string playerId) { PluginEvents.Fire(authenticationSucceededEvent, h => h(playerId)); }
	}

	public static class PlayGameServices
	{
		public static readonly List<KeyValuePair<string, long>> submittedScores = new List<KeyValuePair<string, long>>();
		public static readonly List<string> unlockedAchievements = new List<string>();
		static bool signedIn;

		public static void authenticate()
		{
			Engine.Post(() => {
				signedIn = true;
				GPGManager.AuthenticationSucceeded("local-player");
			});
		}

		public static bool isSignedIn()
		{
			return signedIn;
		}

		public static GPGPlayerInfo getLocalPlayerInfo()
		{
			return signedIn ? new GPGPlayerInfo { playerId = "local-player", name = "Player" } : null;
		}

		public static void submitScore(string leaderboardId, long score)
		{
			if (signedIn) submittedScores.Add(new KeyValuePair<string, long>(leaderboardId, score));
		}

		public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
		{
			if (signedIn && !unlockedAchievements.Contains(achievementId)) unlockedAchievements.Add(achievementId);
		}

		// Prints the latest score submitted to each leaderboard.
		public static void showLeaderboard(string leaderboardId)
		{
			Debug.Log("Leaderboards (opened at " + leaderboardId + "), scores of Player:");
			Dictionary<string, long> latest = new Dictionary<string, long>();
			foreach (KeyValuePair<string, long> entry in submittedScores) latest[entry.Key] = entry.Value;
			if (latest.Count == 0) Debug.Log("  no score submitted");
			foreach (KeyValuePair<string, long> entry in latest) Debug.Log("  " + entry.Key + ": " + entry.Value);
		}
	}
}
