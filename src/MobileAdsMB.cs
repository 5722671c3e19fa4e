/*
 * Shows rewarded video ads and a bottom banner through Google Mobile Ads, with AppLovin mediation
 * initialized beside it. Start initializes the SDKs, subscribes to the shared RewardBasedVideoAd
 * events and preloads a video, creates the banner, and then re-checks banner visibility whenever
 * the game starts, a resource changes or the menu stack changes. A show stores either a RewardBase
 * or a callback in fields that the rewarded callback consumes and clears, and the video callbacks
 * report their progress as AdsVideoEventMessage. OnDestroy undoes the subscriptions and destroys
 * the banner.
 */
using System;
using GoogleMobileAds.Api;
using GoogleMobileAds.Api.Mediation.AppLovin;
using UnityEngine;

public class MobileAdsMB : MonoBehaviour
{
    /// <summary>
    /// Test mode affects requests only when _testDeviceId is also non-empty.
    /// </summary>
    [SerializeField] private bool _testAds;

    /// <summary>
    /// True from the moment a video request is sent until it loads or fails; it stops
    /// InternalShowVideo from sending a second request while one is pending.
    /// </summary>
    private bool _isVideoLoading;

    private BannerView _banner;

    /// <summary>
    /// Pending reward for the video being shown; it is set on show and cleared once awarded.
    /// </summary>
    private RewardBase _rewardBase;
    private Action<bool> _rewardAction;

    #region Keys

    [SerializeField] private string _androidAppId = "YOUR_ANDROID_ADMOB_APP_ID";
    [SerializeField] private string _androidVideoId = "YOUR_ANDROID_REWARDED_AD_UNIT_ID";
    [SerializeField] private string _androidBannerId = "YOUR_ANDROID_BANNER_AD_UNIT_ID";

    [SerializeField] private string _iosAppId = "YOUR_IOS_ADMOB_APP_ID";
    [SerializeField] private string _iosVideoId = "YOUR_IOS_REWARDED_AD_UNIT_ID";
    [SerializeField] private string _iosBannerId = "YOUR_IOS_BANNER_AD_UNIT_ID";

    [SerializeField] private string _testDeviceId = "";

    public string AppId
    {
        // Any platform other than iPhonePlayer, the editor included, gets the Android ids; VideoId
        // and BannerId follow the same rule.
        get { return Application.platform == RuntimePlatform.IPhonePlayer ? _iosAppId : _androidAppId;

        }
    }

    public string VideoId
    {
        get { return Application.platform == RuntimePlatform.IPhonePlayer ? _iosVideoId : _androidVideoId; }
     
    }

    public string BannerId
    {
        get { return Application.platform == RuntimePlatform.IPhonePlayer ? _iosBannerId : _androidBannerId; }
    }
    #endregion

    public bool TestAds => _testAds;

    /// <summary>
    /// Asks the SDK directly rather than reading _isVideoLoading.
    /// </summary>
    public bool IsVideoAvailable => RewardBasedVideoAd.Instance.IsLoaded();

    private void Start()
    {
        Debug.Log("-> Start Mobile Ads");
        // The SDK is initialized before the video request and banner creation that follow.
        MobileAds.Initialize(AppId);
        AppLovin.Initialize();
        InitVideo();
        InitBanner();
        MessagesSystem.AddListener<GameStartMessage>(OnGameStart);
        MessagesSystem.AddListener<ResourceChangedMessage>(OnResourceChanged);
        MessagesSystem.AddListener<MenuStackChanged>(OnMenuStackChanged);
        // Requires InitBanner to have run, since it calls _banner, and reads the Game, GameApp and
        // MenuManagerUI singletons.
        CheckBannerVisibility();
    }

    private void OnDestroy()
    {
        MessagesSystem.RemoveListener<GameStartMessage>(OnGameStart);
        MessagesSystem.RemoveListener<ResourceChangedMessage>(OnResourceChanged);
        MessagesSystem.RemoveListener<MenuStackChanged>(OnMenuStackChanged);
        ReleaseVideo();
        // _banner is null only if Start never ran.
        if (_banner != null)
        {
            _banner.OnAdLoaded -= OnBannerAdLoaded;
            _banner.OnAdFailedToLoad -= OnBannerAdFailedToLoad;
            _banner.OnAdOpening -= OnBannerAdOpened;
            _banner.OnAdClosed -= OnBannerAdClosed;
            _banner.OnAdLeavingApplication -= OnBannerAdLeavingApplication;
            _banner.Destroy();
            _banner = null;
        }
    }

    private void OnMenuStackChanged(object sender, MenuStackChanged msg)
    {
        CheckBannerVisibility();
    }

    private void OnResourceChanged(object sender, ResourceChangedMessage msg)
    {
        CheckBannerVisibility();
    }

    private void OnGameStart(object sender, GameStartMessage msg)
    {
        CheckBannerVisibility();
    }

    #region Video

    public void ShowVideo(RewardBase rewardBase)
    {
        Debug.Log("-> Show Ads for " + rewardBase.name);
        InternalShowVideo(rewardBase, null);
    }

    public void ShowVideo(Action<bool> action)
    {
        Debug.Log("-> Show Ads");
        InternalShowVideo(null, action);
    }

    private void InternalShowVideo(RewardBase rewardBase, Action<bool> action)
    {
        // When no video is loaded, nothing is shown and neither the reward nor the callback is
        // stored, so that caller is never called back. The call only starts a load if none is
        // pending.
        if (RewardBasedVideoAd.Instance.IsLoaded())
        {
            // A new show replaces any reward or callback still pending from an earlier one.
            _rewardBase = rewardBase;
            _rewardAction = action;
            RewardBasedVideoAd.Instance.Show();
        }
        else
        {
            if (!_isVideoLoading)
            {
                RequestRewardBasedVideo();
            }
        }
    }

    private void InitVideo()
    {
        RewardBasedVideoAd.Instance.OnAdLoaded += OnVideoAdLoaded;
        RewardBasedVideoAd.Instance.OnAdFailedToLoad += OnVideoAdFailedToLoad;
        RewardBasedVideoAd.Instance.OnAdStarted += OnVideoAdStarted;
        RewardBasedVideoAd.Instance.OnAdClosed += OnVideoAdClosed;
        RewardBasedVideoAd.Instance.OnAdRewarded += OnVideoAdRewarded;
        RewardBasedVideoAd.Instance.OnAdCompleted += OnVideoAdCompleted;
        RewardBasedVideoAd.Instance.OnAdOpening += OnAdOpening;
        RewardBasedVideoAd.Instance.OnAdLeavingApplication += OnAdLeavingApplication;
        // Handlers are attached before the first request, so its load or fail event clears
        // _isVideoLoading.
        RequestRewardBasedVideo();
    }

    private void ReleaseVideo()
    {
        RewardBasedVideoAd.Instance.OnAdLoaded -= OnVideoAdLoaded;
        RewardBasedVideoAd.Instance.OnAdFailedToLoad -= OnVideoAdFailedToLoad;
        RewardBasedVideoAd.Instance.OnAdStarted -= OnVideoAdStarted;
        RewardBasedVideoAd.Instance.OnAdClosed -= OnVideoAdClosed;
        RewardBasedVideoAd.Instance.OnAdRewarded -= OnVideoAdRewarded;
        RewardBasedVideoAd.Instance.OnAdCompleted -= OnVideoAdCompleted;
        RewardBasedVideoAd.Instance.OnAdOpening -= OnAdOpening;
        RewardBasedVideoAd.Instance.OnAdLeavingApplication -= OnAdLeavingApplication;
    }

    private void RequestRewardBasedVideo()
    {
        Debug.Log("-> Request Video Mobile Ads");
        var builder = new AdRequest.Builder();
        if (TestAds && !string.IsNullOrEmpty(_testDeviceId))
        {
            builder.AddTestDevice(_testDeviceId);
        }

        var request = builder.Build();
        // Set before LoadAd so a show attempted during the load does not request again.
        _isVideoLoading = true;
        RewardBasedVideoAd.Instance.LoadAd(request, VideoId);
    }

    #region Listeners

    private void OnVideoAdCompleted(object sender, EventArgs e)
    {
        Debug.LogFormat("OnVideoAdCompleted");
    }

    private void OnVideoAdRewarded(object sender, Reward e)
    {
        Debug.LogFormat("OnVideoAdRewarded: {0} = {1}", e.Type, e.Amount);
        // The award runs through the Dispatcher singleton's Invoke rather than directly in the SDK
        // callback. Each field is cleared after use, so a repeated reward callback awards nothing
        // twice. The callback is only ever invoked with true; the Rewarded message is sent only
        // for the RewardBase form.
        MonoSingleton<Dispatcher>.Instance.Invoke(() =>
        {
            if (_rewardBase != null)
            {
                Debug.LogFormat("OnVideoAdRewarded Award: {0}", _rewardBase.name);
                _rewardBase.Award();
                MessagesSystem.Send(this, new AdsVideoEventMessage(AdsVideoEventMessage.EventType.Rewarded, _rewardBase));
                _rewardBase = null;
            }

            if (_rewardAction != null)
            {
                Debug.LogFormat("OnVideoAdRewarded Action");
                _rewardAction.Invoke(true);
                _rewardAction = null;
            }
        });
    }

    private void OnVideoAdClosed(object sender, EventArgs e)
    {
        Debug.LogFormat("OnVideoAdClosed");
        //Cache video
        RequestRewardBasedVideo();
    }

    private void OnVideoAdStarted(object sender, EventArgs e)
    {
        Debug.LogFormat("OnVideoAdStarted");
        MonoSingleton<Dispatcher>.Instance.Invoke(() =>
        {
            // _rewardBase is null when the video was started through the callback form.
            MessagesSystem.Send(this, new AdsVideoEventMessage(AdsVideoEventMessage.EventType.Started, _rewardBase));
        });
    }

    private void OnVideoAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        Debug.LogFormat("OnVideoAdFailedToLoad: {0}", e.Message);
        // No retry happens here; the next request comes from a later show attempt or a close.
        _isVideoLoading = false;
    }

    private void OnVideoAdLoaded(object sender, EventArgs e)
    {
        Debug.LogFormat("OnVideoAdLoaded");
        _isVideoLoading = false;
    }

    private void OnAdOpening(object sender, EventArgs e)
    {
        Debug.LogFormat("OnAdOpening");
        // Unlike the started and rewarded handlers, this sends the message straight from the SDK
        // callback without the Dispatcher.
        MessagesSystem.Send(this, new AdsVideoEventMessage(AdsVideoEventMessage.EventType.Opening, _rewardBase));
    }

    private void OnAdLeavingApplication(object sender, EventArgs e)
    {
        Debug.LogFormat("OnAdLeavingApplication");
        MessagesSystem.Send(this, new AdsVideoEventMessage(AdsVideoEventMessage.EventType.LeavingApp, _rewardBase));
    }

    #endregion

    #endregion

    #region Banner

    private void InitBanner()
    {
        // A single banner of standard size at the bottom of the screen is created once; later
        // visibility changes only hide or show it.
        this._banner = new BannerView(BannerId, AdSize.Banner, AdPosition.Bottom);
        // Called when an ad request has successfully loaded.
        this._banner.OnAdLoaded += OnBannerAdLoaded;
        // Called when an ad request failed to load.
        this._banner.OnAdFailedToLoad += OnBannerAdFailedToLoad;
        // Called when an ad is clicked.
        this._banner.OnAdOpening += OnBannerAdOpened;
        // Called when the user returned from the app after an ad click.
        this._banner.OnAdClosed += OnBannerAdClosed;
        // Called when the ad click caused the user to leave the application.
        this._banner.OnAdLeavingApplication += OnBannerAdLeavingApplication;

        RequestBanner();
    }

    private void RequestBanner()
    {
        // Create an empty ad request.
        var builder = new AdRequest.Builder();
        if (TestAds && !string.IsNullOrEmpty(_testDeviceId))
        {
            builder.AddTestDevice(_testDeviceId);
        }

        var request = builder.Build();
        // Load the banner with the request.
        this._banner.LoadAd(request);
    }

    private void CheckBannerVisibility()
    {
        // The banner is hidden during tutorial mode, in no-ads mode, or while the Language menu is
        // in the stack, and shown otherwise. A RemoveAds change reaches this through the resource
        // listener.
        if (MonoSingleton<Game>.Instance.TutorialMode || MonoSingleton<GameApp>.Instance.NoAdsMode() ||
            MonoSingleton<MenuManagerUI>.Instance.InStack(MenuType.Language))
        {
            _banner.Hide();
        }
        else
        {
            _banner.Show();
        }
    }

    #region Listeners

    /// <summary>
    /// The banner handlers below only log; none of them retries a failed load or changes
    /// visibility.
    /// </summary>
    private void OnBannerAdLeavingApplication(object sender, EventArgs e)
    {
        Debug.LogFormat("OnBannerAdLeavingApplication");
    }

    private void OnBannerAdClosed(object sender, EventArgs e)
    {
        Debug.LogFormat("OnBannerAdClosed");
    }

    private void OnBannerAdOpened(object sender, EventArgs e)
    {
        Debug.LogFormat("OnBannerAdOpened");
    }

    private void OnBannerAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        Debug.LogFormat("OnBannerAdFailedToLoad: {0}", e.Message);
    }

    private void OnBannerAdLoaded(object sender, EventArgs e)
    {
        Debug.LogFormat("OnBannerAdLoaded");
    }

    #endregion

    #endregion
}
