namespace GooglePlayGames.BasicApi
{
    // Summary:
    //     Enumerates the different ways to view a leaderboard.
    public enum LeaderboardStart
    {
        //
        // Summary:
        //     The data returned will be positioned around the top scores, either the top
        //     social scores or the top public scores, as specified by the
        //     GooglePlayGames.BasicApi.LeaderboardCollection parameter. The results will
        //     start at the top-ranking score, providing an easy way to show top scores.
        TopScores = 1,
        //
        // Summary:
        //     The data returned will be positioned around the player's score, either the
        //     player's social rank or the player's public rank, as specified by the
        //     GooglePlayGames.BasicApi.LeaderboardCollection parameter. Results will start
        //     at the player's score, providing the opportunity to show users their score
        //     relative to friends.
        PlayerCentered = 2,
    }
}
