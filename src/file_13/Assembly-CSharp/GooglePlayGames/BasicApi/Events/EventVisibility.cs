namespace GooglePlayGames.BasicApi.Events
{
    // Summary:
    //     Event visibility.
    public enum EventVisibility
    {
        // Summary:
        //     Event is hidden run.
        Hidden = 1,
        //
        // Summary:
        //     Event is externally visible.
        Revealed = 2,
    }
}
