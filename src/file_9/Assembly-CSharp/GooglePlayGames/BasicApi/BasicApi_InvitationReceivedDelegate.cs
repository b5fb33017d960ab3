using System;
using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames.BasicApi
{

    // Summary:
    //     Delegate registered for invitation callbacks.
    //
    // Parameters:
    //   invitation:
    //     Invitation data.
    //
    //   shouldAutoAccept:
    //     Value indicating whether auto accept should be allowed.
    public delegate void InvitationReceivedDelegate(Invitation invitation, bool shouldAutoAccept);
}
