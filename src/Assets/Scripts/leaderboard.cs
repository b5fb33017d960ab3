using Com.Google.Android.Gms.Games.Stats;
using Com.Google.Android.Gms.Common.Api;
using GooglePlayGames.BasicApi;
using GooglePlayGames.Native.PInvoke;
using GooglePlayGames.BasicApi.SavedGame;

using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

/// <summary>
/// Sends a score to a leaderboard through Unity's Social API. The general board ID is kept in a
/// static field and is also the default target.
/// </summary>
public static class Leaderboard {
	static public string general = "YOUR_GENERAL_LEADERBOARD_ID";

	public static void SubmitScore(string leaderboardId = "YOUR_GENERAL_LEADERBOARD_ID", long score = 0, string scoreTag = null) {
		Social.ReportScore (score, leaderboardId, // max level
			success => {
			Debug.Log("Posting score: " + score + " to leaderboard: " + leaderboardId);
		});
	}
}
