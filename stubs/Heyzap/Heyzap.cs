// Stand-in for the Heyzap ad network: no ad is shown. Fetch makes a rewarded video available (unless
// a test asks for none) and Show plays it and reports it complete (or, when a test asks, skipped) to
// the display listener; banners and interstitials print.
using UnityEngine;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public static void Start(string publisherId, int options) => Debug.Log("Heyzap: started");
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        static AdDisplayListener _listener;
        static bool _available;

        /// <summary>Set by a test: the player closes the next video before its end.</summary>
        public static bool Skip;
        /// <summary>Set by a test: fetches find no video while it holds.</summary>
        public static bool NoFill;

        public static void SetDisplayListener(AdDisplayListener listener) => _listener = listener;

        public static void Fetch() => _available = !NoFill;

        public static bool IsAvailable() => _available;

        public static void Show()
        {
            if (!_available) return;
            _available = false;
            Debug.Log(Skip ? "Heyzap: rewarded video skipped" : "Heyzap: rewarded video played");
            _listener?.Invoke(Skip ? "incentivized_result_incomplete" : "incentivized_result_complete", "default");
            Skip = false;
        }
    }

    public class HZBannerShowOptions
    {
        public const string POSITION_BOTTOM = "bottom";
        public string Position;
    }

    public static class HZBannerAd
    {
        public static void ShowWithOptions(HZBannerShowOptions options) => Debug.Log("Heyzap: banner shown at the " + options.Position);
        public static void Hide() => Debug.Log("Heyzap: banner hidden");
        public static void Destroy() => Debug.Log("Heyzap: banner removed");
    }

    public static class HZInterstitialAd
    {
        public static void Show() => Debug.Log("Heyzap: interstitial shown");
    }
}
