namespace GooglePlayGames.BasicApi
{
    // Summary:
    //     Leaderboard collection Id definition to load score.
    public enum LeaderboardCollection
    {
        // Summary:
        //     Holds global public scores for Leaderboards.
        Public = 1,
        //
        // Summary:
        //     Holds social scores for Leaderboards.
        Social = 2,
    }
}
