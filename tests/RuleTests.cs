/*
 * Checks the game's core rules with xUnit facts and theories built on GameFixture helpers. Some
 * tests drive a launched game with host commands and read the live tiles. Others build bare plates
 * or statistics components and call them directly. Charge is compared with a breadth-first search
 * from the seeds, shapes with rows of side letters, and points and tiers with fixed numbers. The
 * network adapter is tested by feeding hand-built packets into its private receive handler, after
 * the online scene has been opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>The rules the game rests on: charge, shapes, tiers, countdown, finish, coins, rewards, bars, network packets.</summary>
public class RuleTests : GameFixture
{
    /// <summary>
    /// Builds a plate open only on side 0 and typed as a dead end. The statistics tests pass these
    /// in as the tiles whose charge decides the finish.
    /// </summary>
    static NonMonoSquarePuzzleElement DeadEnd()
    {
        NonMonoSquarePuzzleElement end = Plate(ConnectionType.Connected, ConnectionType.None, ConnectionType.None, ConnectionType.None);
        end.elementType = new List<PuzzleElementType> { PuzzleElementType.DeadEnd_type };
        return end;
    }

    /// <summary>
    /// Sides are given in index order 0 to 3. Charges start as four default values, and the type is
    /// Underfined until DefinePlateType classifies it.
    /// </summary>
    static NonMonoSquarePuzzleElement Plate(params ConnectionType[] connections)
    {
        return new NonMonoSquarePuzzleElement
        {
            connections = connections,
            charges = new ChargeType[4],
            elementType = new List<PuzzleElementType> { PuzzleElementType.Underfined },
        };
    }

    [Fact]
    public void ChargeReachesExactlyTheTilesJoinedToASeedBySidesOpenOnBothTiles()
    {
        Launch();
        Do("press StartSceneManager.GoToRandomSingleGame", "wait 3");
        List<IPuzzleElement> tiles = Tiles();
        // Six rounds: each checks the whole board, then taps one tile so the next round checks a
        // changed layout.
        for (int round = 0; round < 6; round++)
        {
            // Breadth-first search: every seed counts as charged from the start and seeds the
            // queue.
            HashSet<IPuzzleElement> reached = new HashSet<IPuzzleElement>(tiles.Where(t => t.elementType.Contains(PuzzleElementType.Seed)));
            Queue<IPuzzleElement> queue = new Queue<IPuzzleElement>(reached);
            while (queue.Count > 0)
            {
                IPuzzleElement a = queue.Dequeue();
                foreach (IPuzzleElement b in tiles)
                {
                    // Side index from the offset: 0 is the tile above (dy 1), 1 the one to the
                    // right, 2 below, 3 to the left. Any tile not directly adjacent gets -1 and is
                    // skipped.
                    int dx = b.id.x - a.id.x, dy = b.id.y - a.id.y;
                    int side = dx == 0 && dy == 1 ? 0 : dx == 1 && dy == 0 ? 1 : dx == 0 && dy == -1 ? 2 : dx == -1 && dy == 0 ? 3 : -1;
                    if (side < 0 || reached.Contains(b)) continue;
                    // Charge passes only if a's side toward b and b's opposite side, (side + 2) %
                    // 4, are both Connected. For example, b above a needs a.connections[0] and
                    // b.connections[2].
                    if (a.connections[side] == ConnectionType.Connected && b.connections[(side + 2) % 4] == ConnectionType.Connected)
                    {
                        reached.Add(b);
                        queue.Enqueue(b);
                    }
                }
            }
            // The game's charged flag must match the search exactly, both ways: no reachable tile
            // left uncharged and none charged without a path.
            foreach (IPuzzleElement t in tiles) Assert.Equal(reached.Contains(t), t.charged);
            // Index round * 5 walks 0, 5, 10, 15, 20, 25 modulo the tile count. On a 16-tile
            // board, round 4 taps tile 4 and round 5 taps tile 9.
            IPuzzleElement next = tiles[(round * 5) % tiles.Count];
            Do("tap " + next.id.x + " " + next.id.y);
        }
    }

    [Theory]
    [InlineData("CCCC", PuzzleElementType.X_type)]
    [InlineData("NCCC", PuzzleElementType.T_type)]
    [InlineData("CNCN", PuzzleElementType.I_type)]
    [InlineData("NCNC", PuzzleElementType.I_type)]
    [InlineData("CCNN", PuzzleElementType.L_type)]
    [InlineData("NNCC", PuzzleElementType.L_type)]
    [InlineData("NCNN", PuzzleElementType.DeadEnd_type)]
    [InlineData("UUCU", PuzzleElementType.DeadEnd_type)]
    [InlineData("NNNN", PuzzleElementType.None)]
    public void ShapeIsClassedFromTheOpenSidesWithUndecidedSidesClosed(string sides, PuzzleElementType shape)
    {
        // C maps to Connected, N to None, and any other letter, here U, to Underfined.
        NonMonoSquarePuzzleElement plate = Plate(sides.Select(c => c == 'C' ? ConnectionType.Connected : c == 'N' ? ConnectionType.None : ConnectionType.Underfined).ToArray());
        plate.DefinePlateType();
        Assert.Contains(shape, plate.elementType);
        // After classing no side may stay Underfined. The UUCU row shows undecided sides end up
        // closed, leaving one open side and so a dead end.
        Assert.DoesNotContain(ConnectionType.Underfined, plate.connections);
    }

    /// <summary>
    /// Rows bracket the table edges: 99 is still tier 0, 100 starts tier 1, 300 starts tier 2, and
    /// both 1499 and 2000 give tier 4.
    /// </summary>
    [Theory]
    [InlineData(0, 0)]
    [InlineData(99, 0)]
    [InlineData(100, 1)]
    [InlineData(299, 1)]
    [InlineData(300, 2)]
    [InlineData(1499, 4)]
    [InlineData(2000, 4)]
    public void TierFollowsThePointsTable(int points, int tier)
    {
        Launch();
        Assert.Equal(tier, HubUserInfoManager.inst.tierManager.GetTierNum(points));
    }

    [Fact]
    public void WinAddsPointsByTheTierConfigAndRaisesTheTier()
    {
        Launch();
        // From 90 points, a win carrying 3 and 20 adds 3 * 10 + 20 * 1 = 50. That reaches 140,
        // past the 100-point edge of tier 1.
        HubUserInfoManager.inst.userData._pointsTotal = 90;
        HubUserInfoManager.inst.WriteDownResult(new FinishLevelResults(true, 3, 20));
        Assert.Equal(90 + 3 * 10 + 20 * 1, HubUserInfoManager.inst.userData._pointsTotal);
        Assert.Equal(1, HubUserInfoManager.inst.userData._levelAchieved);
        // A loss with the same values adds nothing; the total stays 140.
        HubUserInfoManager.inst.WriteDownResult(new FinishLevelResults(false, 3, 20));
        Assert.Equal(140, HubUserInfoManager.inst.userData._pointsTotal);
    }

    [Fact]
    public void CountdownWarnsAtZeroAndOnlyThenMayEndTheLevelLost()
    {
        Launch();
        // The short Run lets the new component go through a first frame before it is initialized.
        LevelCountDownStatistics stats = new GameObject("Statistics").AddComponent<LevelCountDownStatistics>();
        Run(0.1f);
        NonMonoSquarePuzzleElement end = DeadEnd();
        List<FinishLevelResults> finished = new List<FinishLevelResults>();
        int warnings = 0;
        stats.finishLevel += r => finished.Add(r);
        stats.NearZeroTimeLeft += () => warnings++;
        // With a single dead end the countdown starts at 15 seconds.
        stats.Initialize(new IPuzzleElement[] { end });
        Assert.Equal(15, stats.leftTime);

        Run(10);
        // ContinueCountDown while time remains must not end the level.
        stats.ContinueCountDown();
        Assert.Empty(finished);
        // The asserts pin the clock at 5 after this Run, and two near-zero warnings after the
        // paused Run that follows.
        stats.PauseGame(false);
        Run(10);
        Assert.Equal(5, stats.leftTime);
        stats.PauseGame(true);
        Run(6);
        Assert.Equal(2, warnings);
        // Only once the warnings have fired does ContinueCountDown finish the level, and then as a
        // loss.
        stats.ContinueCountDown();
        Assert.False(Assert.Single(finished).victory);
    }

    [Fact]
    public void LevelFinishesWonOnlyWhenEveryDeadEndIsCharged()
    {
        Launch();
        LevelStatistics stats = new GameObject("Statistics").AddComponent<LevelStatistics>();
        // With three dead ends, charging two and reporting the change must not finish the level.
        IPuzzleElement[] ends = { DeadEnd(), DeadEnd(), DeadEnd() };
        List<FinishLevelResults> finished = new List<FinishLevelResults>();
        stats.finishLevel += r => finished.Add(r);
        stats.Initialize(ends);
        ends[0].charged = ends[1].charged = true;
        stats.PuzzleChangeState();
        Assert.Empty(finished);
        ends[2].charged = true;
        stats.PuzzleChangeState();
        // Charging the last one wins, and the asserted total of 3 matches the three dead ends.
        FinishLevelResults result = Assert.Single(finished);
        Assert.True(result.victory);
        Assert.Equal(3, result.totalPoints);
    }

    [Fact]
    public void CoinsNeverGoBelowAPriceAndExtraTimeStopsAtTheLimit()
    {
        Launch();
        OpenRandomSingle();
        SingleGameShop shop = Active<SingleGameShop>();
        // A balance equal to the price is enough; one coin more than the balance is not.
        HubUserInfoManager.inst.userData._silver = 30;
        Assert.True(shop.IsAmountAvailable(30));
        Assert.False(shop.IsAmountAvailable(31));

        PlayerAtionManager actions = Active<PlayerAtionManager>();
        // With the prolong count already at the limit of 2, the request is refused: no coins
        // taken, a message shown and no time added.
        actions.countDownMod.prolongCount = 2;
        int left = actions.countDownMod.leftTime;
        Do("press PlayerAtionManager.GiveMoreTime");
        Assert.Equal(30, HubUserInfoManager.inst.userData._silver);
        Assert.Equal("sorry, you can prolongate time only 2 times", actions.timeOverText.text);
        Assert.True(actions.countDownMod.leftTime <= left);
    }

    [Fact]
    public void RewardIsNeverBelowTheVideoRewardAmount()
    {
        Launch();
        OpenRandomSingle();
        PlayerAtionManager actions = Active<PlayerAtionManager>();
        // From the launch balance of 100, a reward of 10 still credits 50 (150), while 120 credits
        // its full amount (270). The credit is the larger of the two.
        actions.RewardVideoWatchCompleted(true, 10);
        Assert.Equal(150, HubUserInfoManager.inst.userData._silver);
        actions.RewardVideoWatchCompleted(true, 120);
        Assert.Equal(270, HubUserInfoManager.inst.userData._silver);
        // A failed watch credits nothing and sets the unavailable message instead.
        actions.RewardVideoWatchCompleted(false, 120);
        Assert.Equal(270, HubUserInfoManager.inst.userData._silver);
        Assert.Equal("sory, reward ad unavailable", actions.offerScreenText.text);
    }

    [Fact]
    public void TierBarsFillByTheFractionOfTheCurrentTier()
    {
        Launch();
        // 150 points in tier 1, which runs from 100 to 300, fills (150 - 100) / (300 - 100) = 0.25
        // of the bar once the gradual filler has had time to run.
        HubUserInfoManager.inst.userData._pointsTotal = 150;
        HubUserInfoManager.inst.userData._levelAchieved = 1;
        Active<ExpProgressLine>().FillProgressLine();
        Run(2);
        Assert.Equal(0.25f, Active<GradualImageFiller>().img.fillAmount, 3);

        HubUserInfoManager.inst.userData._pointsTotal = 90;
        HubUserInfoManager.inst.userData._levelAchieved = 0;
        OpenRandomSingle();
        // From 90 points, a win carrying 3 and 30 adds 30 + 30 = 60, giving 150 and tier 1. The
        // finish screen then shows the Apprentice name, a 0.25 fill and a counter of 150.
        HubUserInfoManager.inst.WriteDownResult(new FinishLevelResults(true, 3, 30));
        Do("press FinishLevelScreenManager.ShowFinalResults", "wait 12");
        Assert.Equal("1 level: Apprentice", Active<FinishLevelScreenManager>().levelNameText.text);
        Assert.Equal((150f - 100) / (300 - 100), Active<FinishLevelScreenManager>().expLineImg.fillAmount, 3);
        Assert.Equal("150", Active<GradualDigitCounter>().digitsText.text);
    }

    /// <summary>
    /// Opens the online scene through the start menu and returns its network adapter.
    /// </summary>
    OnlineLevelManager_GP OpenOnlineScene()
    {
        Launch();
        Do("press StartSceneManager.GoToRandomOnlineGame", "wait 1");
        return Active<OnlineLevelManager_GP>();
    }

    /// <summary>
    /// The receive handler is private, so it is reached through reflection. The bytes are wrapped
    /// in a package tagged with the sender's id.
    /// </summary>
    static void Receive(OnlineLevelManager_GP adapter, string participant, byte[] packet)
    {
        typeof(OnlineLevelManager_GP).GetMethod("OnGCDataReceived", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(adapter, new object[] { new GP_RTM_Network_Package(participant, packet) });
    }

    [Fact]
    public void LargePacketsAreChunkedAndReassembledInAnyOrderAfterChunkZero()
    {
        OnlineLevelManager_GP adapter = OpenOnlineScene();
        // A 3000-byte payload split every 1397 bytes gives chunks of 1397, 1397 and 206 bytes.
        // Each chunk is prefixed with 1, its index and 3, the number of chunks built.
        byte[] payload = Enumerable.Range(0, 3000).Select(i => (byte)(i * 7)).ToArray();
        List<byte[]> delivered = new List<byte[]>();
        adapter.OnOnlineLevelPuzzleReceived = b => delivered.Add(b);
        byte[][] chunks = Enumerable.Range(0, 3).Select(i =>
            new byte[] { 1, (byte)i, 3 }.Concat(payload.Skip(i * 1397).Take(1397)).ToArray()).ToArray();
        // Nothing is delivered while chunk 1 is missing, even with chunk 2 sent before chunk 0 and
        // again after it. Once chunk 1 arrives, the exact payload is delivered a single time.
        Receive(adapter, "p_other", chunks[2]);
        Receive(adapter, "p_other", chunks[0]);
        Receive(adapter, "p_other", chunks[2]);
        Assert.Empty(delivered);
        Receive(adapter, "p_other", chunks[1]);
        Assert.Equal(payload, Assert.Single(delivered));

        delivered.Clear();
        // 2000 bytes at the same chunk size need two chunks, 1397 and 603, which packMax records.
        // The assembled bytes also reach the adapter's own callback.
        adapter.StartCoroutine(adapter.LargePackageDistributionCoroutine(payload.Take(2000).ToArray(), 1));
        Run(1);
        Assert.Equal(2, adapter.packMax);
        Assert.Equal(payload.Take(2000).ToArray(), Assert.Single(delivered));
    }

    [Fact]
    public void ServiceMessagesAreDecodedAndOwnPlayStateIsIgnored()
    {
        OnlineLevelManager_GP adapter = OpenOnlineScene();
        // Setting the local id lets the adapter tell its own state packets from the other
        // player's.
        MainGameManager.inst.participantId = "p_me";
        List<string> messages = new List<string>();
        List<GameStateUpdate> updates = new List<GameStateUpdate>();
        adapter.OnServiceMessageReceived += m => messages.Add(m);
        adapter.OnGameStateUpdate += u => updates.Add(u);

        // Type 3 carries a UTF-8 string after three header bytes. A scene-loaded message also adds
        // the named player to the multiplayer manager's list.
        Receive(adapter, "p_other", new byte[] { 3, 0, 1 }.Concat(Encoding.UTF8.GetBytes("LevelSceneLoaded__p_other")).ToArray());
        Assert.Equal("LevelSceneLoaded__p_other", Assert.Single(messages));
        Assert.Contains("p_other", Active<PuzzleMulyplayerManager>().usersInScene);

        adapter.DistribureGameState(new StatisticsUpdateData(5, 4, 0));
        // A state packet from the local id is dropped. The same packet from another player yields
        // one update whose ConnectedNodes is the last byte, 3, and whose playerID is the sender.
        Receive(adapter, "p_me", new byte[] { 2, 0, 1, 4 });
        Assert.Empty(updates);
        Receive(adapter, "p_other", new byte[] { 2, 0, 1, 3 });
        GameStateUpdate update = Assert.Single(updates);
        Assert.Equal(3, update.ConnectedNodes);
        Assert.Equal("p_other", update.playerID);
    }

    [Fact]
    public void WhenBothPlayersHaveEveryDeadEndTheLocalPlayerWins()
    {
        OnlineLevelManager_GP adapter = OpenOnlineScene();
        OnlineLevelStatistics stats = Active<OnlineLevelStatistics>();
        NonMonoSquarePuzzleElement end = DeadEnd();
        List<FinishLevelResults> finished = new List<FinishLevelResults>();
        stats.finishLevel = r => finished.Add(r);
        stats.Initialize(new IPuzzleElement[] { end });

        // On a one-dead-end board, a remote report of 1 while the local end is uncharged ends the
        // level lost.
        Receive(adapter, "p_other", new byte[] { 2, 0, 1, 1 });
        Assert.False(Assert.Single(finished).victory);

        finished.Clear();
        end.charged = true;
        // Reinitializing with the end charged and reporting the change wins, and a later remote
        // report adds no second result.
        stats.Initialize(new IPuzzleElement[] { end });
        stats.PuzzleChangeState();
        Assert.True(Assert.Single(finished).victory);
        Receive(adapter, "p_other", new byte[] { 2, 0, 1, 1 });
        Assert.Single(finished);
    }
}
