/*
 * Contract for API results, each exposing its Status through getStatus.
 */
using UnityEngine;
using GooglePlayGames.BasicApi;
using Com.Google.Android.Gms.Common.Api;

namespace Com.Google.Android.Gms.Common.Api
{
	public interface Result
	{
		Status getStatus();
	}
}
