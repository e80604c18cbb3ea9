// Stand-in for the Google Mobile Ads (AdMob) Unity plugin (GoogleMobileAds.Api): banner, interstitial and
// rewarded video that fill at once (or fail while StandInAds.FailLoads is set) and print when shown.
using System;

public static class StandInAds
{
    public static bool FailLoads;
}

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) => Console.WriteLine($"[ad] initialized {appId}");

        /// <summary>
        /// Does nothing in this stub.
        /// </summary>
        public static void SetiOSAppPauseOnBackground(bool pause) { }

        internal static void Reset()
        {
            StandInAds.FailLoads = false;
            RewardBasedVideoAd.instance = null;
        }

        /// <summary>
        /// Loads finish inside LoadAd, so the loaded or failed event fires before LoadAd returns,
        /// unlike the plugin, where it arrives later.
        /// </summary>
        internal static bool Load(object sender, string kind, EventHandler<AdFailedToLoadEventArgs> failed)
        {
            if (!StandInAds.FailLoads) return true;
            Console.WriteLine($"[ad] {kind} failed to load");
            failed?.Invoke(sender, new AdFailedToLoadEventArgs());
            return false;
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Bottom }

    public class AdFailedToLoadEventArgs : EventArgs { }

    public class Reward : EventArgs { }

    public class BannerView
    {
        bool loaded, shown, destroyed;

        public event EventHandler<EventArgs> OnAdLoaded;

        public BannerView(string adUnitId, AdSize size, AdPosition position) { }

        public void LoadAd(AdRequest request)
        {
            if (destroyed || !MobileAds.Load(this, "banner", null)) return;
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show()
        {
            if (!loaded || shown) return;
            shown = true;
            Console.WriteLine("[ad] banner shown");
        }

        public void Hide()
        {
            if (!shown) return;
            shown = false;
            Console.WriteLine("[ad] banner hidden");
        }

        public void Destroy()
        {
            Hide();
            loaded = false;
            destroyed = true;
        }
    }

    public class InterstitialAd
    {
        bool loaded, destroyed;

        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening, OnAdClosed;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request)
        {
            loaded = false;
            loaded = !destroyed && MobileAds.Load(this, "interstitial", OnAdFailedToLoad);
        }

        public bool IsLoaded() => loaded;

        /// <summary>
        /// Nothing is displayed: OnAdOpening and OnAdClosed both fire inside Show, one right after
        /// the other.
        /// </summary>
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Console.WriteLine("[ad] interstitial shown");
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            loaded = false;
            destroyed = true;
        }
    }

    public class RewardBasedVideoAd
    {
        internal static RewardBasedVideoAd instance;
        bool loaded;

        public static RewardBasedVideoAd Instance => instance ??= new RewardBasedVideoAd();

        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdStarted, OnAdClosed;
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            loaded = false;
            loaded = MobileAds.Load(this, "rewarded video", OnAdFailedToLoad);
        }

        public bool IsLoaded() => loaded;

        /// <summary>
        /// Started, rewarded and closed all fire at once inside Show, and the Reward carries no
        /// type or amount.
        /// </summary>
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Console.WriteLine("[ad] rewarded video shown");
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            OnAdRewarded?.Invoke(this, new Reward());
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
