using UnityEngine;
using Com.Google.Android.Gms.Common.Api;
namespace Com.Google.Android.Gms.Games.Stats
{
	public interface Stats
	{
		// Return: A PendingResult that can be awaited.
		PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
	}

	public interface Stats_LoadPlayerStatsResult : Result
	{
		// Return: The player stats loaded as part of the request. A non-null value will be resurned ONLY if the call to Result returned successfully.
		PlayerStats getPlayerStats();
	}
}
