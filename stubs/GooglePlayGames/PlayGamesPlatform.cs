// Stand-in for Google Play Games (sign-in service): Authenticate signs in a local player; as the
// social platform it keeps each leaderboard's best score and each achievement's progress.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        bool signedIn;

        // The stand-in's own records, read by the two Show...UI calls.
        public readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        public readonly Dictionary<string, double> achievements = new Dictionary<string, double>();

        public static PlayGamesPlatform Instance { get; private set; } = new PlayGamesPlatform();

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        /// <summary>
        /// Signs in at once and reports success without contacting anything, unlike the real
        /// platform, which goes through Google Play services and can report a failure.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            signedIn = true;
            Debug.Log("Google Play Games: signed in as the local player");
            callback(true);
        }

        public bool IsAuthenticated() { return signedIn; }

        public void SignOut() { signedIn = false; }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (signedIn && (!scores.TryGetValue(board, out long best) || score > best)) scores[board] = score;
            callback?.Invoke(signedIn);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (signedIn) achievements[achievementID] = Math.Max(progress, achievements.GetValueOrDefault(achievementID));
            callback?.Invoke(signedIn);
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("Achievements: " + string.Join(", ", achievements.Select(a => a.Key + " " + a.Value + "%")));
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("Leaderboards: " + string.Join(", ", scores.Select(s => s.Key + " " + s.Value)));
        }
    }
}
