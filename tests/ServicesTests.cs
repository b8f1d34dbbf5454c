/*
 * Drives in-level help, purchases, sign-in, the leaderboard, invites, sharing, ads, recording,
 * camera zoom and sound through a launched game, mostly with host commands. Results are read back
 * from the player's data, the log and on-screen text. Platform services show up as log lines or
 * flags, so many asserts match fixed log text, and coin amounts are traced from the launch balance
 * of 100.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>In-level help, purchases, sign-in and leaderboard, invites, ads, recording, camera and sound.</summary>
public class ServicesTests : GameFixture
{
    /// <summary>
    /// Opens a random single board and checks that the countdown statistics found nodes to count.
    /// </summary>
    void LaunchRandomSingle()
    {
        Launch();
        OpenRandomSingle();
        Assert.True(Active<LevelCountDownStatistics>().totalNodesNum > 0);
    }

    /// <summary>
    /// Counts tiles not typed None whose sides differ from their stored correct connections; the
    /// solver test reads its progress from this.
    /// </summary>
    static int WrongTiles()
    {
        return Tiles().FindAll(t => !t.elementType.Contains(PuzzleElementType.None) && !Same(t.connections, t.elData.correctConnections)).Count;
    }

    [Fact]
    public void PaidSolverTurnsAWrongTileForCoinsOrOffersFunding()
    {
        LaunchRandomSingle();
        int wrong = WrongTiles();
        Do("press PlayerAtionManager.SolveElement", "wait 2");
        Assert.Equal(wrong - 1, WrongTiles());
        // From 100 coins, one solve costs 20 and fixes exactly one tile.
        Assert.Equal(80, HubUserInfoManager.inst.userData._silver);

        // With 10 coins, below that price, the solve does nothing. No tile is turned and no coins
        // are taken; the funding offer shows the balance, and input stays off until the offer is
        // closed.
        HubUserInfoManager.inst.userData._silver = 10;
        Do("press PlayerAtionManager.SolveElement", "wait 2");
        Assert.Equal(wrong - 1, WrongTiles());
        Assert.Equal(10, HubUserInfoManager.inst.userData._silver);
        Assert.Contains("screens: Funding", Show());
        Assert.Contains("You have only 10 coins", Show());
        Assert.False(Active<InputManager>().active);

        // The reward video adds 50, the same floor seen in the reward rule test, giving 60.
        Do("press PlayerAtionManager.WatchRewardVideo");
        Assert.Equal(60, HubUserInfoManager.inst.userData._silver);
        Do("press PlayerAtionManager.HideFundongOfferScreen");
        Assert.True(Active<InputManager>().active);
    }

    [Fact]
    public void TimeOverGivesMoreTimeUpToTheLimitThenTheLevelIsLost()
    {
        LaunchRandomSingle();
        LevelCountDownStatistics stats = Active<LevelCountDownStatistics>();
        // Running one second past zero brings up the time-over screen.
        Run(stats.leftTime + 1);
        Assert.Contains("screens: Time Over", Show());
        Do("press PlayerAtionManager.GiveMoreTime");
        Assert.Equal(1, stats.prolongCount);
        // The first extension costs 30 of the 100 coins and restores 25 to 30 seconds.
        Assert.Equal(70, HubUserInfoManager.inst.userData._silver);
        Assert.InRange(stats.leftTime, 25, 30);

        Run(stats.leftTime + 1);
        Do("press PlayerAtionManager.GiveMoreTime");
        // Once the second extension also runs out, the level ends lost with 0 points.
        Run(stats.leftTime + 2);
        Assert.Equal(2, stats.prolongCount);
        Assert.Equal("Nevermind! Try again", Active<FinishLevelScreenManager>().UpperLabelText.text);
        Assert.Equal(0, HubUserInfoManager.inst.userData._pointsTotal);
    }

    [Fact]
    public void PurchasesFailUnpaidAndAddCoinsOrNoAdsWhenPaid()
    {
        Launch();
        // Before the store is switched to paid, the purchase fails and the balance stays at 100.
        Do("wait 2", "press BillingAdapter.Buy1000Coins");
        Assert.Contains("Product Purchase Failed", log.ToString());
        Assert.Equal(100, HubUserInfoManager.inst.userData._silver);

        AndroidInAppPurchaseManager.Instance.SwitchToPaidForTest();
        Do("press BillingAdapter.Buy1000Coins", "press BillingAdapter.BuyNoAds");
        Assert.Equal(1100, HubUserInfoManager.inst.userData._silver);
        // Afterwards the coin product reads as not purchased, while no-ads is set in the player
        // data, and both results survive a return to the start scene.
        Assert.False(AndroidInAppPurchaseManager.Instance.Inventory.IsProductPurchased("1000_coins"));
        Assert.True(HubUserInfoManager.inst.userData.noAds);
        Do("press ScenesManager.LoadStartScene", "wait 2");
        Assert.Equal(1100, HubUserInfoManager.inst.userData._silver);
        Assert.True(HubUserInfoManager.inst.userData.noAds);
    }

    [Fact]
    public void PlayerSignsInAWinIsSubmittedAndTheBoardIsShown()
    {
        Launch();
        Assert.True(GameCenterManager.inst.connected);
        Assert.Contains("Player Connected", log.ToString());
        HubUserInfoManager.inst.WriteDownResult(new FinishLevelResults(true, 3, 10));
        // A win carrying 3 and 10 scores 3 * 10 + 10 * 1 = 40, the value submitted and later
        // listed against the signed-in player's id. Carriage returns are stripped so the log match
        // holds for either line ending.
        Assert.Contains("Score Submited:  score submitted LeaderboardId: leaderboard_best_solvers LongScore: 40", log.ToString());
        Do("press StartSceneManager.GoToGameCenter");
        Assert.Contains("Leaderboard leaderboard_best_solvers:\n  " + GooglePlayManager.Instance.player.playerId + " 40", log.ToString().Replace("\r", ""));
    }

    [Fact]
    public void InviteIsOfferedWhenConnectedAndSentThroughTheDialog()
    {
        Launch();
        FriendsInviteOfferController offer = Active<FriendsInviteOfferController>();
        // The connection check is started directly; with a connection, the invite offer comes up.
        offer.StartCoroutine(offer.CheckConnectedStatus());
        Assert.Contains("Friends Offer", Show());
        Do("press FriendInvitation.SendInvitation");
        Assert.Contains("Invitation was sent to 0 people", log.ToString());
        Assert.Contains("action=invitationSent", log.ToString());
        Do("press SocialPlugin.TwitterShare", "press SocialPlugin.FacebookShare");
        Assert.Contains("ShareInfo: shareType=twitter", log.ToString());
        Assert.Contains("ShareInfo: shareType=facebook", log.ToString());
    }

    [Fact]
    public void AdsShowMoreGamesAndALevelEndAd()
    {
        Launch();
        Do("press StartSceneManager.ShowMoreGames");
        Assert.Contains("Chartboost More Apps shown", log.ToString());

        OpenRandomSingle();
        LevelAdController ads = Active<LevelAdController>();
        // The delayed ad is started directly, and 1.1 seconds of run time is enough for it to
        // show.
        ads.StartCoroutine(ads.DelayedAd());
        Run(1.1f);
        Assert.Contains("Advertisement shown", log.ToString());
    }

    [Fact]
    public void LevelIsRecordedAndSharedAndAScreenshotIsTaken()
    {
        LaunchRandomSingle();
        Assert.True(Everyplay.IsRecording());
        LevelCountDownStatistics stats = Active<LevelCountDownStatistics>();
        // Solving the board stops recording, logs metadata and a thumbnail, and fills the
        // thumbnail image.
        SolveByTapping(t => t.elData.correctConnections, () => stats.currentNodesNum == stats.totalNodesNum);
        Run(3);
        Assert.Contains("Everyplay: metadata", log.ToString());
        Assert.Contains("Everyplay: thumbnail taken", log.ToString());
        Assert.False(Everyplay.IsRecording());
        Assert.NotNull(Active<EveryPlayLevel>().thumbImage.texture);

        Do("press EveryPlayLevel.ShowEveryPlay");
        Assert.Contains("Everyplay: sharing page shown", log.ToString());
        Do("press SmoothCameraControl.IncreaseImage");
        // One zoom-in step brings the orthographic size to 3.3, and taking a screenshot leaves
        // that size unchanged.
        Assert.Equal(3.3f, Camera.main.orthographicSize, 3);
        Do("set ScreenShot.takeShot true");
        Assert.True(Active<ScreenShot>().readySS);
        Assert.NotNull(Active<ScreenShot>().screnshotTexture);
        Assert.Equal(3.3f, Camera.main.orthographicSize, 3);
    }

    [Fact]
    public void StoredLevelCameraZoomsWithinLimitsAndTapsPlayClicksAtTheSavedVolume()
    {
        Launch();
        UserInfoManager.userInst.userData.soundLevel = 0.4f;
        UserInfoManager.userInst.SaveUserData();
        // The 0.4 volume is saved before level 0 loads, and the camera's audio source must carry
        // it.
        MainGameManager.inst.LoadLevel(0);
        Run(2);
        CameraControl cam = Active<CameraControl>();
        Assert.Equal(-4f, cam.leftMargin);
        // Initialize(9, 3) puts the top edge 2 units above the camera and the right edge 6 units
        // to its right. Level 0 itself gives a left margin of -4.
        cam.Initialize(9, 3);
        Assert.Equal(2f, cam.topMargin - cam.cam.transform.position.y, 3);
        Assert.Equal(6f, cam.rightMargin - cam.cam.transform.position.x, 3);
        // Thirty steps each way hit the clamps: the size ends at 8 going up and at 2 going down.
        for (int i = 0; i < 30; i++) cam.IncreaseImage();
        Assert.Equal(8f, cam.cam.orthographicSize);
        for (int i = 0; i < 30; i++) cam.DecreaseImage();
        Assert.Equal(2f, cam.cam.orthographicSize);

        AudioSource audio = Camera.main.GetComponent<AudioSource>();
        Assert.Equal(0.4f, audio.volume);
        Do("tap 0 0");
        Assert.Equal("click", audio.clip.name);
    }
}
