// Stand-in for the Heyzap ad network: a fetched rewarded video becomes available; showing it uses it
// up, and on the next frame the display listener of that time hears whether it was watched.
using UnityEngine;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public static void Start(string publisherId, int options) { Debug.Log("Heyzap started"); }
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        static bool available;
        static AdDisplayListener listener;

        // The stand-in's own: the host says whether the viewer skips the videos that follow.
        public static bool viewerSkips;

        public static void Fetch() { available = true; }

        public static bool IsAvailable() { return available; }

        public static void SetDisplayListener(AdDisplayListener displayListener) { listener = displayListener; }

        public static void Show()
        {
            if (!available) return;
            available = false;
            Debug.Log("Heyzap: showing a rewarded video");
            string result = viewerSkips ? "incentivized_result_incomplete" : "incentivized_result_complete";
            Engine.OnNextFrame(() => listener?.Invoke(result, "default"));
        }
    }
}
