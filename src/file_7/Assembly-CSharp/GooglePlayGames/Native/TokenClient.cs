using System;
using System.Linq;
using UnityEngine;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
	internal interface TokenClient
	{
		void SetRationale(string rationale);

        // Summary:
        //     GooglePlayGames.Native.TokenClient.GetEmail sends a request to Google's OS
        //     asking for access to the user's email.
        //
        // Parameters:
        //   callback:
        //     The callback that is used to supply the user's email.
        void GetEmail(Action<CommonStatusCodes, string> callback);

        string GetEmail();

        string GetAccessToken();

        // Summary:
        //     GooglePlayGames.Native.TokenClient.GetIdToken gets's an ID token from Google's
        //     OS.
        //
        // Parameters:
        //   serverClientId:
        //     The OAuth 2.0 client ID for your game's server component.
        //
        //   idTokenCallback:
        //     The callback that is called when the ID token has been retrieved.
        void GetIdToken(string serverClientId, Action<string> idTokenCallback);
	}
}
