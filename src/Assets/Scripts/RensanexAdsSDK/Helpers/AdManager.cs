/*
 * Static wrapper over the Heyzap SDK: starts it, fetches a rewarded video, and shows one only when
 * one is available.
 */
using UnityEngine;
using Heyzap;

public static class AdManager
{
	public static void Start ()
	{
        HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", 0);
	}

    public static void LoadRewardVideo()
    {
        HZIncentivizedAd.Fetch();
    }

    public static void ShowRewardedVideo()
    {
        if (HZIncentivizedAd.IsAvailable())
        {
            HZIncentivizedAd.Show();
        }
    }
}
