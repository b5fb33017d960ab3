// Stand-in for Unity's Social API: the calls go to Social.Active (Google Play Games here);
// with no active platform, callbacks get false.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        /// <summary>
        /// Active may stay null in this stub; Unity's Social.Active falls back to a default local
        /// platform instead.
        /// </summary>
        public static ISocialPlatform Active { get; set; }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (Active == null) callback?.Invoke(false);
            else Active.ReportScore(score, board, callback);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (Active == null) callback?.Invoke(false);
            else Active.ReportProgress(achievementID, progress, callback);
        }

        public static void ShowAchievementsUI() { Active?.ShowAchievementsUI(); }

        public static void ShowLeaderboardUI() { Active?.ShowLeaderboardUI(); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }
}
