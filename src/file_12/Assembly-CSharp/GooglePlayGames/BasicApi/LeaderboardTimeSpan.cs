namespace GooglePlayGames.BasicApi
{
    // Summary:
    //     Enumerates the different ways to view a leaderboard.
    public enum LeaderboardTimeSpan
    {
        //
        // Summary:
        //     The daily leaderboard view.
        Daily = 1,
        //
        // Summary:
        //     The weekly leaderboard view.
        Weekly = 2,
        //
        // Summary:
        //     The all time leaderboard view.
        AllTime = 3,
    }
}
