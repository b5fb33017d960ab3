using UnityEngine;
using GooglePlayGames.BasicApi;
using Com.Google.Android.Gms.Common.Api;

namespace Com.Google.Android.Gms.Common.Api
{
	public interface ResultCallback<R>
		where R: Result
	{
		// Parameters:
		//   result:
		// The non null Result
		void onResult(R arg_Result_1);
	}
}
