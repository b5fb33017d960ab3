// Stand-in for the bare Google Play services types that src/file_* declares against; nothing in
// the game calls them.
namespace GooglePlayGames.BasicApi
{
    public enum CommonStatusCodes { Success = 0 }

    public class PlayerStats { }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation { }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public interface ISavedGameClient { }
}

namespace GooglePlayGames.Native.PInvoke
{
    public class PlatformConfiguration { }
}

namespace Com.Google.Android.Gms.Common.Api
{
    public class Status { }

    public class PendingResult<R> { }

    public class GoogleApiClient { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public interface PlayerStats { }

    public class Stats_LoadPlayerStatsResultObject { }
}
