/*
 * Wraps the Chartboost SDK behind IAdManager and also prepares an AdMob interstitial through
 * AndroidAdMobController. Callers ask for interstitials, rewarded videos or the more-apps page to
 * be cached or shown. The SDK answers through handlers that Start attaches, and these forward to
 * whatever actions callers put in the properties. The first instance to wake becomes inst.
 * Chartboost handlers are attached once in Start and removed in OnDisable, so after a disable the
 * component no longer receives Chartboost callbacks.
 */
using UnityEngine;
using System.Collections.Generic;
using ChartboostSDK;

public class ChartboostManager : MonoBehaviour, IAdManager {

    /// <summary>
    /// Awake sets this only while it is null, so a later ChartboostManager leaves it pointing at
    /// the first one, and nothing in this class clears it.
    /// </summary>
    public static ChartboostManager inst;

    private List<string> delegateHistory;
    /// <summary>
    /// Returned by shouldDisplayMoreApps, so false stops the SDK from showing the more-apps page.
    /// </summary>
    [SerializeField]
    private bool showMoreApps = true;
    /// <summary>
    /// Passed to setShouldPauseClickForConfirmation in Start, so with false, clicks are not paused
    /// for confirmation.
    /// </summary>
    private bool ageGate=false;
    /// <summary>
    /// Applied once in Start through setAutoCacheAds, so changing it later has no effect on the
    /// SDK.
    /// </summary>
    [SerializeField]
    private bool autocache = true;
    /// <summary>
    /// Becomes true when AdMob reports a loaded interstitial and false when one opens. It is public
    /// so other code can read it before showing an ad.
    /// </summary>
    public bool IsAdMobInterstisialsAdReady;
    /// <summary>
    /// Used for the first AdMob Init call in Start.
    /// </summary>
    string bannerAdMobId = "ca-app-pub-0000000000000000/0000000000";
    /// <summary>
    /// Used as the interstitial unit, either set on an inited controller or passed to the second
    /// Init call.
    /// </summary>
    string interstitialAdMobId = "ca-app-pub-0000000000000000/1111111111";

    bool isAdMobBannerReady;


    /// <summary>
    /// Each action stays null until a caller assigns it, and every handler that uses one checks for
    /// null before invoking it.
    /// </summary>
    private System.Action<bool> _InterstitialReady;
    private System.Action<bool> _VideoReady;
    private System.Action _CompletedVideo;
    private System.Action<int> _CompletedRewardVideo;
    private System.Action _DismissedVideo;
    private System.Action _DismissedInterstitial;




    /// <summary>
    /// Only starts caching. The outcome arrives later through DidCasheInterstitials or
    /// FailedCasheInterstitials as a bool passed to InterstitialReady.
    /// </summary>
    public void RequestInterstitial() {
        Debug.Log("REQUESTING INTERSTItial");
        Chartboost.cacheInterstitial(CBLocation.Default);
    }

    /// <summary>
    /// Only starts caching. The result reaches VideoReady later through DidCasheVideo or
    /// FailedCasheVideo.
    /// </summary>
    public void RequestVideo() {
        Debug.Log("REQUESTING VIDEO");
        Chartboost.cacheRewardedVideo(CBLocation.Default);
    }


    /// <summary>
    /// The SDK consults ShouldDisplayInterstitial before it shows anything.
    /// </summary>
    public void ShowInterstitial() {
        Debug.Log("showing interstitial");
        Chartboost.showInterstitial(CBLocation.Default);
    }

    /// <summary>
    /// How the view ends is reported through CompletedRewardedVideoView and
    /// DismissedRewardedVideoView.
    /// </summary>
    public void ShowVideo() {
        Debug.Log("showing ready video");
        Chartboost.showRewardedVideo(CBLocation.Default);
    }

    /// <summary>
    /// The setter overwrites the field, so assigning a listener replaces the earlier one instead of
    /// adding to it. The other action properties work the same way.
    /// </summary>
    public System.Action<bool> InterstitialReady {
        get {
            return _InterstitialReady;
        }
        set {
            _InterstitialReady = value;
        }
    }


    public System.Action<bool> VideoReady {
        get {
            return _VideoReady;
        }
        set {
            _VideoReady = value;
        }
    }


    public System.Action CompletedVideo {
        get {
            return _CompletedVideo;
        }
        set {
            _CompletedVideo = value;
        }
    }


    /// <summary>
    /// Receives the reward amount exactly as the SDK passes it on completion.
    /// </summary>
    public System.Action<int> CompletedRewardVideo {
        get {
            return _CompletedRewardVideo;
        }
        set {
            _CompletedRewardVideo = value;
        }
    }


    public System.Action DismissedVideo {
        get {
            return _DismissedVideo;
        }
        set {
            _DismissedVideo = value;
        }
    }

    public System.Action DismissedInterstitial {
        get {
            return _DismissedInterstitial;
        }
        set {
            _DismissedInterstitial = value;
        }
    }



    /// <summary>
    /// Awake runs before Start, so inst is already set when objects in the same scene run their own
    /// Start.
    /// </summary>
    void Awake() {
        if (inst == null) {
            inst = this;
        }
    }

    void Start() {
        delegateHistory = new List<string>();

        Chartboost.setShouldPauseClickForConfirmation(ageGate);

        Chartboost.setAutoCacheAds(autocache);


        // The handlers are attached here rather than in OnEnable, so each is added once per
        // component lifetime.
        Chartboost.didFailToLoadMoreApps += didFailToLoadMoreApps;
        Chartboost.didDismissMoreApps += didDismissMoreApps;
        Chartboost.didCloseMoreApps += didCloseMoreApps;
        Chartboost.didClickMoreApps += didClickMoreApps;
        Chartboost.didCacheMoreApps += didCacheMoreApps;
        Chartboost.shouldDisplayMoreApps += shouldDisplayMoreApps;
        Chartboost.didDisplayMoreApps += didDisplayMoreApps;

        // A video cache result is passed to VideoReady, while completion and dismissal go to
        // CompletedRewardVideo and DismissedVideo.
        Chartboost.didCacheRewardedVideo += DidCasheVideo;
        Chartboost.didFailToLoadRewardedVideo += FailedCasheVideo;
        Chartboost.didCompleteRewardedVideo += CompletedRewardedVideoView;
        Chartboost.didDismissRewardedVideo += DismissedRewardedVideoView;


        // A cache result is passed to InterstitialReady, and the display check always allows the
        // ad.
        Chartboost.didCacheInterstitial += DidCasheInterstitials;
        Chartboost.didFailToLoadInterstitial += FailedCasheInterstitials;
        Chartboost.shouldDisplayInterstitial += ShouldDisplayInterstitial;



        // ADMOB INIT
        AndroidAdMobController.instance.Init(bannerAdMobId);

        // If the controller reports itself inited after the banner Init, the interstitial unit is
        // switched only when it differs from interstitialAdMobId. Otherwise Init is tried again
        // with the interstitial id.
        if(AndroidAdMobController.instance.IsInited) {
            if(!AndroidAdMobController.instance.InterstisialUnitId.Equals(interstitialAdMobId)) {
                AndroidAdMobController.instance.SetInterstisialsUnitID(interstitialAdMobId);
            }
            
        }
        else {
            AndroidAdMobController.instance.Init(interstitialAdMobId);
        }
        // These AdMob handlers are removed in OnDestroy, not in OnDisable.
        AndroidAdMobController.instance.OnInterstitialLoaded += OnAdmobInterstitialLoaded;
        AndroidAdMobController.instance.OnInterstitialOpened += OnAdmobInterstitialOpen;


    }


    void OnAdmobInterstitialLoaded() {
        Debug.Log("ADMOB INTERSTITIAL IS READY");
        IsAdMobInterstisialsAdReady = true;

    }

    /// <summary>
    /// Clearing the flag here means an interstitial is not treated as ready again until the next
    /// load event.
    /// </summary>
    void OnAdmobInterstitialOpen () {
        Debug.Log("ADMOB INTERSTITIAL IS OPENED");
        IsAdMobInterstisialsAdReady = false;
    }

    /// <summary>
    /// This must mirror every Chartboost += in Start. A handler left attached to the static events
    /// keeps this object referenced and still runs after it is disabled.
    /// </summary>
    void OnDisable() {
        Chartboost.didFailToLoadMoreApps -= didFailToLoadMoreApps;
        Chartboost.didDismissMoreApps -= didDismissMoreApps;
        Chartboost.didCloseMoreApps -= didCloseMoreApps;
        Chartboost.didClickMoreApps -= didClickMoreApps;
        Chartboost.didCacheMoreApps -= didCacheMoreApps;
        Chartboost.shouldDisplayMoreApps -= shouldDisplayMoreApps;
        Chartboost.didDisplayMoreApps -= didDisplayMoreApps;

        Chartboost.didCacheRewardedVideo -= DidCasheVideo;
        Chartboost.didFailToLoadRewardedVideo -= FailedCasheVideo;
        Chartboost.didCompleteRewardedVideo -= CompletedRewardedVideoView;
        Chartboost.didDismissRewardedVideo -= DismissedRewardedVideoView;


        Chartboost.didCacheInterstitial -= DidCasheInterstitials;
        Chartboost.didFailToLoadInterstitial -= FailedCasheInterstitials;
        Chartboost.shouldDisplayInterstitial -= ShouldDisplayInterstitial;
    }

    void OnDestroy() {
        AndroidAdMobController.instance.OnInterstitialLoaded -= OnAdmobInterstitialLoaded;
        AndroidAdMobController.instance.OnInterstitialOpened -= OnAdmobInterstitialOpen;
    }

    #region More Apps delegate methods
    /// <summary>
    /// The more-apps handlers only log, and none of them prints the location.
    /// </summary>
    void didFailToLoadMoreApps(CBLocation location, CBImpressionError error) {
        Debug.Log("didFailToLoadMoreApps: {" + error + "} at location");
    }

    void didDismissMoreApps(CBLocation location) {
        Debug.Log("didDismissMoreApps at location: " );
    }

    void didCloseMoreApps(CBLocation location) {
        Debug.Log("didCloseMoreApps at location: " );
    }

    void didClickMoreApps(CBLocation location) {
        Debug.Log("didClickMoreApps at location: " );
    }

    void didCacheMoreApps(CBLocation location) {
        Debug.Log("didCacheMoreApps at location: " );
    }

    /// <summary>
    /// The SDK calls this before showing more apps, and returning false skips the display.
    /// </summary>
    bool shouldDisplayMoreApps(CBLocation location) {
        return showMoreApps;
    }

    void didDisplayMoreApps(CBLocation location) {
        Debug.Log("didDisplayMoreApps: " );
    }

    /// <summary>
    /// The page appears only if shouldDisplayMoreApps returns true.
    /// </summary>
    public void ShowMoreGames() {
        Chartboost.showMoreApps(CBLocation.Default);
    }

    public void CasheMoreGames() {

    }

    #endregion

    #region Rewarded Video delegate methods
    /// <summary>
    /// Paired with FailedCasheVideo, which reports false, so a single VideoReady listener learns
    /// both outcomes.
    /// </summary>
    void DidCasheVideo(CBLocation location) {
        Debug.Log("video cashed");
        if(VideoReady != null) {
            VideoReady(true);
        }
    }

    void FailedCasheVideo(CBLocation location, CBImpressionError error) {
        Debug.Log("viseo failed " + error);

        if (VideoReady != null) {
            VideoReady(false);
        }
    }

    /// <summary>
    /// Public, like the dismissal handler, and the reward is forwarded unchanged.
    /// </summary>
    public void CompletedRewardedVideoView(CBLocation location, int _reward) {
        Debug.Log("video completed with arg " + _reward);
        if (CompletedRewardVideo != null) {
            CompletedRewardVideo(_reward);
        }
    }

    public void DismissedRewardedVideoView(CBLocation location) {
        Debug.Log("video dismissed");
        if(DismissedVideo != null) {
            DismissedVideo();
        }
    }

    bool ShouldDisplayVideo(CBLocation location) {
        Debug.Log("ASK whether to show video");
        return true;
    }

    #endregion

    #region Interstitial delegate methods
    void DidCasheInterstitials(CBLocation location) {
        Debug.Log("interstital cashed");
        if(InterstitialReady != null) {
            InterstitialReady(true);
        }
    }

    /// <summary>
    /// Reports false so InterstitialReady listeners can tell a failed load from a successful one.
    /// </summary>
    void FailedCasheInterstitials(CBLocation location, CBImpressionError error) {
        Debug.Log("interstital failed "+ error);
        if (InterstitialReady != null) {
            InterstitialReady(false);
        }
    }

    /// <summary>
    /// This always returns true, so the SDK is never told to hold back a cached interstitial.
    /// </summary>
    bool ShouldDisplayInterstitial(CBLocation location) {

        Debug.Log("ASK whether to show interstitial");
        return true;
    }

    #endregion

    void Update() {

    }
}
