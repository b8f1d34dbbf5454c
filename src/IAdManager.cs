/*
 * Contract for requesting and showing interstitial and video ads. It reports readiness through
 * bool callbacks, and reports completion, rewarded completion or dismissal through settable
 * actions.
 */
using System;
using UnityEngine;

public interface IAdManager
{
    Action<bool> InterstitialReady { get; set; }
    Action<bool> VideoReady { get; set; }

    void RequestInterstitial();

    void RequestVideo();

    void ShowInterstitial();

    void ShowVideo();

    Action CompletedVideo { get; set; }

    Action<int> CompletedRewardVideo { get; set; }

    Action DismissedVideo { get; set; }

    Action DismissedInterstitial { get; set; }
}
