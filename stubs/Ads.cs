// Stand-ins for the AdMob (GoogleMobileAds.Api) and StartApp ad services: no network and no ads. Each call that
// starts a service or shows or hides an ad writes one line, so that a player sees where an ad would be.
using System;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) => Console.WriteLine("AdMob: initialised for " + appId);
    }

    public enum AdPosition { Bottom }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class BannerView
    {
        readonly AdPosition position;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.position = position;
        }

        public void LoadAd(AdRequest request) => Console.WriteLine("AdMob: banner loaded and shown at the " + position);
        public void Show() => Console.WriteLine("AdMob: banner shown at the " + position);
        public void Hide() => Console.WriteLine("AdMob: banner hidden");
        public void Destroy() => Console.WriteLine("AdMob: banner destroyed");
    }

    public class InterstitialAd
    {
        bool loaded;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request) => loaded = true;
        public bool IsLoaded() => loaded;

        public void Show()
        {
            loaded = false;
            Console.WriteLine("AdMob: interstitial shown");
        }
    }
}

namespace StartApp
{
    public static class StartAppWrapper
    {
        public static void init() => Console.WriteLine("StartApp: initialised");
        public static void showSplash() => Console.WriteLine("StartApp: splash ad shown");
    }
}
