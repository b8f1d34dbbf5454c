/*
 * Countdown timer contract with time left, a prolong limit and count, and a near-zero-time
 * callback.
 */
using System;

public interface ICountDownStatMod
{
    int leftTime { get; set; }

    int maxPlolong { get; set; }

    int prolongCount { get; set; }

    Action NearZeroTimeLeft { get; set; }

    void ContinueCountDown();

    void UpdateCountdownAction();
}
