namespace GooglePlayGames.BasicApi
{
    // Summary:
    //     Possible data sources for data.
    public enum DataSource
    {
        // Summary:
        //     When data is requested, allow both the cache and the network to be used, and
        //     always return the cache first.
        ReadCacheOrNetwork = 0,
        //
        // Summary:
        //     When data is requested, don't allow the cache, check the network first.
        ReadNetworkOnly = 1,
    }
}
