// Stand-in for the Chartboost ad SDK: no ad network. Caching succeeds at once; a shown interstitial,
// rewarded video or More Apps page completes and is dismissed at once. A rewarded video reports the
// reward its caller configured (rewardedVideoReward, 0 by default).
using System;
using UnityEngine;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");

        readonly string _name;

        CBLocation(string name) { _name = name; }

        public override string ToString() { return _name; }
    }

    public enum CBImpressionError { Internal, NoAdFound, NetworkFailure }

    public static class Chartboost
    {
        public static int rewardedVideoReward;

        public static event Action<CBLocation, CBImpressionError> didFailToLoadMoreApps = delegate { };
        public static event Action<CBLocation> didDismissMoreApps = delegate { };
        public static event Action<CBLocation> didCloseMoreApps = delegate { };
        public static event Action<CBLocation> didClickMoreApps = delegate { };
        public static event Action<CBLocation> didCacheMoreApps = delegate { };
        public static event Func<CBLocation, bool> shouldDisplayMoreApps;
        public static event Action<CBLocation> didDisplayMoreApps = delegate { };
        public static event Action<CBLocation> didCacheRewardedVideo = delegate { };
        public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo = delegate { };
        public static event Action<CBLocation, int> didCompleteRewardedVideo = delegate { };
        public static event Action<CBLocation> didDismissRewardedVideo = delegate { };
        public static event Action<CBLocation> didCacheInterstitial = delegate { };
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial = delegate { };
        public static event Func<CBLocation, bool> shouldDisplayInterstitial;

        public static void setShouldPauseClickForConfirmation(bool shouldPause) { }

        public static void setAutoCacheAds(bool autoCacheAds) { }

        /// <summary>
        /// Raises the cache event at once and fetches nothing; the real SDK caches over the network
        /// and reports later.
        /// </summary>
        public static void cacheInterstitial(CBLocation location) { didCacheInterstitial(location); }

        public static void cacheRewardedVideo(CBLocation location) { didCacheRewardedVideo(location); }

        public static void showInterstitial(CBLocation location)
        {
            if (shouldDisplayInterstitial != null && !shouldDisplayInterstitial(location)) return;
            // Only logs: no ad appears and no further event is raised, unlike the real SDK.
            Debug.Log("Chartboost interstitial shown at " + location);
        }

        public static void showRewardedVideo(CBLocation location)
        {
            Debug.Log("Chartboost rewarded video shown at " + location);
            // Reports rewardedVideoReward at once; the real SDK reports it only after the video
            // has played.
            didCompleteRewardedVideo(location, rewardedVideoReward);
            didDismissRewardedVideo(location);
        }

        public static void showMoreApps(CBLocation location)
        {
            if (shouldDisplayMoreApps != null && !shouldDisplayMoreApps(location)) return;
            didCacheMoreApps(location);
            didDisplayMoreApps(location);
            Debug.Log("Chartboost More Apps shown at " + location);
            didCloseMoreApps(location);
            didDismissMoreApps(location);
        }
    }
}
