// Stand-in for the ad-mediation SDK's plug-in: no network; an ad "shows" at once, is printed and reports show, then hide
// (a rewarded video, watched to its end, reports incentivized_result_complete before hide).
using System;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;

        /// <summary>
        /// The options flags are ignored here.
        /// </summary>
        public static void Start(string publisherId, int options)
        {
            Console.WriteLine("Ads: started for " + publisherId);
            HZInterstitialAd.available = true;
        }

        public static void ShowMediationTestSuite()
        {
            Console.WriteLine("Ads: mediation test suite");
        }
    }

    public static class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string state, string tag);
        static AdDisplayListener listener;
        internal static bool available;

        public static void SetDisplayListener(AdDisplayListener l) { listener = l; }
        public static bool IsAvailable() { return available; }

        public static void Show()
        {
            Console.WriteLine("Ads: interstitial shown");
            listener?.Invoke("show", "default");
            listener?.Invoke("hide", "default");
        }
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);
        static AdDisplayListener listener;
        static bool available;

        public static void SetDisplayListener(AdDisplayListener l) { listener = l; }
        /// <summary>
        /// The ad is ready at once, while the real SDK becomes available only after the ad is
        /// downloaded.
        /// </summary>
        public static void Fetch() { available = true; }
        public static bool IsAvailable() { return available; }

        public static void Show()
        {
            available = false;
            Console.WriteLine("Ads: rewarded video shown");
            listener?.Invoke("show", "default");
            listener?.Invoke("incentivized_result_complete", "default");
            listener?.Invoke("hide", "default");
        }
    }
}
