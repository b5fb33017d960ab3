using System;
using System.Linq;
using UnityEngine;
using GooglePlayGames.Native.PInvoke;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
	internal interface IClientImpl
	{
		// Summary:
		//     GooglePlayGames.IClientImpl.GetPlayerStats(System.IntPtr,System.Action`2<GooglePlayGames.BasicApi.CommonStatusCodes,GooglePlayGames.BasicApi.PlayerStats>)
		//     uses the given IntPtr from NativeApiClient.CreateRef to load player stats
		//     from the Google OS. The supplied function will be called when the operation
		//     is finished.
		//
		// Parameters:
		//   apiClientPtr:
		//     Apui client ptr.
		//
		//   callback:
		//     Callback.
		void GetPlayerStats(IntPtr apiClientPtr, Action<CommonStatusCodes, PlayerStats> callback);
		TokenClient CreateTokenClient(string playerId, bool reset);
		PlatformConfiguration CreatePlatformConfiguration();
	}
	internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
