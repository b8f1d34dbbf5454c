/*
 * Drives in-level ads for a component found on the "GLOBAL SCRIPTS" object and tracks ad requests
 * with flags. A reward video is requested first, and the component falls back to a Unity Ads
 * rewarded placement and then to an interstitial when a step is not ready or fails. Rewards go to
 * whoever subscribes to rewardVideoWatchResult. When a level ends and ads are on, there is a 10%
 * chance that, after a second, it shows an interstitial from AdMob or Unity Ads. OnDestroy removes
 * the ad event handlers.
 */
using UnityEngine;

using System.Collections;
using System;
using UnityEngine.Advertisements;

public class LevelAdController : MonoBehaviour {
    public GameObject root;
    public IHubShop shop;
    public IAdManager adManager;

    public bool requestedInterstitial;
    public bool requestedVideo;
    public bool interstitialInsteadVideo = false;

    public Action<bool> videoWatchResult;
    public Action<bool, int> rewardVideoWatchResult;

    void Start()
    {
        shop = transform.parent.parent.gameObject.GetComponentInChildren<IHubShop>();

        GameObject adManagerObject = GameObject.Find("GLOBAL SCRIPTS");
        adManager = adManagerObject.GetComponentInChildren<IAdManager>();
        adManager.InterstitialReady += InterstitialReady;
        adManager.VideoReady += VideoReady;
        adManager.CompletedRewardVideo += RewardVideoCompleted;

        ILevelStatistics<IPuzzleElement> levelStatics = root.GetComponentInChildren<ILevelStatistics<IPuzzleElement>>();
        levelStatics.finishLevel += LevelEnd;


        // The interstitial is requested without setting requestedInterstitial, so
        // InterstitialReady ignores it; only players above tier 1 without noAds get it.
        if(!HubUserInfoManager.inst.userData.noAds && HubUserInfoManager.inst.userData._levelAchieved > 1)
            adManager.RequestInterstitial();
    }

    public void ShowAd()
    {
    }

    public void ShowInterstitial()
    {
        Debug.Log("SHOW INTERSTITIAL");

        requestedInterstitial = true;
        adManager.RequestInterstitial();
    }

    /// <summary>
    /// Shows an ad only for an explicit request and then clears the flag, so one request shows one
    /// ad. When it stands in for a failed video, the reward of 100 is paid before showing.
    /// </summary>
    public void InterstitialReady(bool _ready)
    {
        Debug.Log("Ad ready: " + _ready);
        if (requestedInterstitial && _ready)
        {
            requestedInterstitial = false;

            if (interstitialInsteadVideo)
            {
                interstitialInsteadVideo = false;

                if (rewardVideoWatchResult != null)
                    rewardVideoWatchResult(true, 100);
            }

            adManager.ShowInterstitial();
        }
    }

    public void ShowVideo()
    {
        Debug.Log("SHOW Video");
        requestedVideo = true;
        adManager.RequestVideo();
    }

    /// <summary>
    /// A ready video with no request is ignored. A not-ready report goes to the Unity Ads rewarded
    /// placement whether or not requestedVideo is set.
    /// </summary>
    public void VideoReady(bool _ready)
    {
        Debug.Log("Video Ad ready: " + _ready);
        if (_ready && requestedVideo)
        {
            requestedVideo = false;
            adManager.ShowVideo();
        }
        else if (!_ready)
        {
            ShowUnityRewardedAd();
        }
    }

    public void VideoCompleted()
    {
        if (videoWatchResult != null)
            videoWatchResult(true);
    }

    public void RewardVideoCompleted(int _amount)
    {
        if (rewardVideoWatchResult != null)
            rewardVideoWatchResult(true, _amount);
    }

    public void MoreGames()
    {
    }

    /// <summary>
    /// If the placement is not ready, nothing is shown and no result callback fires.
    /// </summary>
    public void ShowUnityRewardedAd()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleUnityShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
    }

    /// <summary>
    /// A finished video pays 50 and a skip pays nothing. A failure requests an interstitial that
    /// pays 100 once it becomes ready.
    /// </summary>
    private void HandleUnityShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The unity ad was successfully shown.");
                if (rewardVideoWatchResult != null)
                    rewardVideoWatchResult(true, 50);
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                interstitialInsteadVideo = true;
                ShowInterstitial();
                break;
        }
    }

    void Update()
    {
    }

    public void LevelEnd(FinishLevelResults _results)
    {
        if (!HubUserInfoManager.inst.userData.noAds)
        {
            // Random.Range(0, 1f) yields 0 to 1, so the check below passes about one level end in
            // ten.
            float randomAdValue = UnityEngine.Random.Range(0, 1f);
            Debug.Log("Add probability: " + randomAdValue.ToString());

            if (randomAdValue < 0.1f && HubUserInfoManager.inst.userData._levelAchieved > 1)
            {
                StartCoroutine(DelayedAd());
            }
        }
    }

    public IEnumerator DelayedAd()
    {
        yield return new WaitForSeconds(1f);

        bool showUnityAd = false;
        bool showAdMob = false;

        // Picks the first network with even odds; each block below falls through to the other
        // network when its ad is not ready.
        float rand = UnityEngine.Random.Range(0, 1f);
        if (rand < 0.5f)
        {
            showAdMob = true;
        }
        else
        {
            showUnityAd = true;
        }

        if (showAdMob)
        {

            // After showing, the next AdMob interstitial is loaded.
            if (ChartboostManager.inst.IsAdMobInterstisialsAdReady)
            {
                 SA_Singleton<AndroidAdMobController>.instance.ShowInterstitialAd();
                 SA_Singleton<AndroidAdMobController>.instance.LoadInterstitialAd();
            }
            else
            {
                showUnityAd = true;
            }
        }

        if (showUnityAd)
        {

            if (Advertisement.IsReady())
            {
                UnityEngine.Advertisements.Advertisement.Show();
            }
            else
            {
                showAdMob = true;
            }
        }

        // Runs whenever showAdMob is still set, including when Unity Ads was chosen but not ready.
        if (showAdMob)
        {
            if (ChartboostManager.inst.IsAdMobInterstisialsAdReady)
            {
                SA_Singleton<AndroidAdMobController>.instance.ShowInterstitialAd();
            }
            else
            {
                showUnityAd = true;
            }
        }
    }

    public void TestAdmobInterstitial()
    {
        SA_Singleton<AndroidAdMobController>.instance.StartInterstitialAd();
        SA_Singleton<AndroidAdMobController>.instance.LoadInterstitialAd();
    }

    GoogleMobileAdBanner banner1;
    GoogleMobileAdBanner banner2;

    public void TestAdmobBanner()
    {

        banner1 = SA_Singleton<AndroidAdMobController>.instance.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.BANNER);

        banner1.ShowOnLoad = true;
        banner1.Show();
    }


    /// <summary>
    /// Removes the three handlers added in Start so adManager's events stop calling this component
    /// after it is destroyed.
    /// </summary>
    void OnDestroy()
    {
        adManager.InterstitialReady -= InterstitialReady;
        adManager.VideoReady -= VideoReady;
        adManager.CompletedRewardVideo -= RewardVideoCompleted;
    }
}
