using UnityEngine;
using System;

using GoogleMobileAds.Api;
using UnityEngine.UI;


/// <summary>
/// Singleton that owns the banner, interstitial and rewarded video, and turns ad results into game
/// actions through gm, shop and customize. It survives scene loads, so those references must stay
/// valid after a load.
/// </summary>
public class AdManager : MonoBehaviour {

    public static AdManager Instance { get; private set; }

    private BannerView bannerView;
    private InterstitialAd interstitial;
    /// <summary>
    /// Shared instance from RewardBasedVideoAd.Instance; it is reused for every video rather than
    /// created per request.
    /// </summary>
    private RewardBasedVideoAd rewardBasedVideo;
    float deltaTime = 0.0f;

    private static string outputMessage = string.Empty;
    public GameManager gm;
    public Shop shop;
    public Customize customize;

    bool isVideoAdStartedPlaying;
    bool isVideoAdClosed;
    bool isInterstitialClosed;


    public static string OutputMessage
    {
        set { outputMessage = value; }
    }

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(transform.gameObject);
    }

    public void Start()
    {
        // Initialize the Google Mobile Ads SDK.
        MobileAds.SetiOSAppPauseOnBackground(true);


        // Initialized before any request, since Start requests the banner right after.
        MobileAds.Initialize(DataManager.googleAdID);

        // Get singleton reward based video ad reference.
        this.rewardBasedVideo = RewardBasedVideoAd.Instance;

        // Add video for RewardBasedVideoAd events
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
        

        RequestBanner();

    }


    
    // Returns an ad request.
    public AdRequest CreateAdRequest()
    {
        return new AdRequest.Builder()
            .Build();
    }

    public void ShowBanner()
    {
        if (bannerView != null)
        {
            bannerView.Show();
        }
    }

    public void RequestBanner()
    {
        // do not request if not active
        if (DataManager.isAdActive == 0) return;
        
        if (bannerView!=null)
        {
            // The previous banner is destroyed before replacing it, so only one banner view exists
            // at a time.
            bannerView.Destroy();
        }
        


        bannerView = new BannerView(DataManager.bannerAdID, AdSize.Banner, AdPosition.Bottom);

        // Called when an ad request has successfully loaded.
        bannerView.OnAdLoaded += HandleAdLoaded;

        // Load the banner with the request.
        bannerView.LoadAd(CreateAdRequest());

        // Show is called without waiting for OnAdLoaded.
        ShowBanner();
    }


    public void HideBanner()
    {
        if (bannerView != null)
        {
            bannerView.Hide();
        }
    }


    public void RequestInterstitial()
    {
        // do not request if not active
        if (DataManager.isAdActive == 0) return;

        // An InterstitialAd is shown once, so each request builds a fresh object and destroys the
        // old one first.
        if (interstitial!=null)
        {
            interstitial.Destroy();
        }
        

        // Initialize an InterstitialAd.
        interstitial = new InterstitialAd(DataManager.interstitialAdID);

        // Called when an ad request failed to load.
        interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
        // Called when the interstitial ad is closed.
        interstitial.OnAdClosed += HandleInterstitialClosed;
        // Called when the ad is about to open.
        interstitial.OnAdOpening += HandleInterstitialOpened;

        // Load the interstitial with the request.
        interstitial.LoadAd(CreateAdRequest());
    }

    public void RequestRewardBasedVideo()
    {
        
        // Clears the last result so a stale reward or failure does not carry over to the next
        // video.
        DataManager.videoAwarded = false;
        DataManager.isVideoFailedToLoad = false;

        this.rewardBasedVideo.LoadAd(this.CreateAdRequest(), DataManager.videoAdID);
        
        // Removed first so the shared instance holds one subscription of each handler.
        rewardBasedVideo.OnAdFailedToLoad -= HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdStarted -= this.HandleRewardBasedVideoStartPlaying;
        rewardBasedVideo.OnAdRewarded -= this.HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed -= this.HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdStarted += this.HandleRewardBasedVideoStartPlaying;
        rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
        
    }

    public bool isVideoAdLoaded()
    {
        if (this.rewardBasedVideo.IsLoaded())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Requires RequestInterstitial to have run; interstitial is null until then.
    /// </summary>
    public bool isInterstitialAdLoaded()
    {
        if (interstitial.IsLoaded())
        {
            return true;
        }
        return false;
    }

    public void ShowInterstitial ()
    {
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
        }
        else
        {
            
        }
    }


    public void ShowRewardBasedVideo()
    {
        if (this.rewardBasedVideo.IsLoaded())
        {
            // Resets the reward flag and marks a video as playing; Update acts only once this and
            // the closed flag are both set.
            DataManager.videoAwarded = false;
            this.isVideoAdStartedPlaying = true;
            isVideoAdClosed = false;
            this.rewardBasedVideo.Show();
        }

    }


    // event controllers
    public void HandleAdLoaded(object sender, EventArgs args)
    {
    }

    public void HandleInterstitialOpened(object sender, EventArgs args)
    {
        DataManager.isInterstitialAdStartedPlaying = true;
    }

    public void HandleInterstitialFailedToLoad (object sender, AdFailedToLoadEventArgs args)
    {
        // Both a failed load and a closed interstitial restart the game, so play continues either
        // way; Update does the restart on the main thread.
        isInterstitialClosed = true;
    }

    public void HandleInterstitialClosed(object sender, EventArgs args)
    {
        isInterstitialClosed = true;
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        DataManager.isVideoFailedToLoad = true;
    }


    /// <summary>
    /// The ad handlers only set flags; the game reaction runs here, on Unity's main thread.
    /// </summary>
    public void Update()
    {
        if (isInterstitialClosed)
        {
            isInterstitialClosed = false;
            gm.Restart();
        }
        if (isVideoAdStartedPlaying && isVideoAdClosed)
        {
            // revive
            if (DataManager.videoAdStatus == 0)
            {
                // Status 0 is a revive: a reward revives the player, otherwise the game reloads.
                // This branch requests no new video.
                if (DataManager.videoAwarded)
                {
                    gm.Revive();
                }
                else
                {
                    gm.ReloadGame();
                }
            }
            // get 500 coins
            else if (DataManager.videoAdStatus ==1)
            {
                if (DataManager.videoAwarded)
                {
                    // A completed video adds 500 coins; a skipped one gives nothing but still
                    // requests the next ad.
                    DataManager.coins += 500;
                    shop.UpdateCoins();
                }
                // request for the next ad
                RequestRewardBasedVideo();
            }
            // desert
            else if (DataManager.videoAdStatus == 2)
            {
                if (DataManager.videoAwarded)
                {
                    // Status 2 unlocks tree slot 5, and 6, 7 and 8 unlock the slot with the same
                    // number. Statuses 3 to 5 have no branch and only clear the flags.
                    DataManager.arrTreesActivated[5] = 1;
                    customize.TreeClicked();
                }
                else
                {
                    customize.ResetVideoAdClicked ();
                }
                // request for the next ad
                RequestRewardBasedVideo();
            }
            // zoo
            else if (DataManager.videoAdStatus == 6)
            {
                if (DataManager.videoAwarded)
                {
                    DataManager.arrTreesActivated[6] = 1;
                    customize.TreeClicked();
                }
                else
                {
                    customize.ResetVideoAdClicked();
                }
                // request for the next ad
                RequestRewardBasedVideo();
            }
            // mushroom
            else if (DataManager.videoAdStatus == 7)
            {
                if (DataManager.videoAwarded)
                {
                    DataManager.arrTreesActivated[7] = 1;
                    customize.TreeClicked();
                }
                else
                {
                    customize.ResetVideoAdClicked();
                }
                // request for the next ad
                RequestRewardBasedVideo();
            }
            // christmas
            else if (DataManager.videoAdStatus == 8)
            {
                if (DataManager.videoAwarded)
                {
                    DataManager.arrTreesActivated[8] = 1;
                    customize.TreeClicked();
                }
                else
                {
                    customize.ResetVideoAdClicked();
                }
                // request for the next ad
                RequestRewardBasedVideo();
            }
            // Cleared after every status, so one close is handled only once.
            isVideoAdStartedPlaying = false;
            isVideoAdClosed = false;
            

        }


        
    }
    public void HandleRewardBasedVideoStartPlaying(object sender, EventArgs args)
    {
        DataManager.isVideoAdStartedPlaying = true;
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        isVideoAdClosed = true;
        
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        // Set only when the reward event fires; Update reads it after the close.
        DataManager.videoAwarded = true;
    }

}
