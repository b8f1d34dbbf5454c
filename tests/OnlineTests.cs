using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>The online lobby (Photon stand-in) and a match between two copies over the relay.</summary>
public class OnlineTests : GameFixture
{
    public OnlineTests()
    {
        // Both copies read this address, since the child process inherits the environment. The
        // port is 47850 plus the process id modulo 100, so process 12345 uses 47895, and the port
        // always falls between 47850 and 47949.
        Environment.SetEnvironmentVariable("GAME_RELAY_ADDRESS", "127.0.0.1:" + (47850 + Environment.ProcessId % 100));
    }

    [Fact]
    public void LobbyConnectsWithANameListsFriendsAndOpensMatches()
    {
        Launch();
        Do("press StartSceneManager.GoToRoomSelection", "wait 1");
        Assert.Contains("screens: Name Screen", Show());
        Do("press RoomSelectionManager.OnNameSubmitted Alice");
        string shown = Show();
        Assert.Contains("text Canvas/Info Log: Connected", shown);
        Assert.Contains("screens: Lobby Screen", shown);
        Assert.Contains("players online: 0", shown);
        Assert.Equal("Alice", HubUserInfoManager.inst.userData.playerName);

        Do("press RoomSelectionManager.AddNewFriend Bob");
        Assert.Contains("slot: Bob offline", Show());

        Do("press RoomSelectionManager.CreateFriendMatch", "wait 1");
        Assert.Equal("Random Online", Application.loadedLevelName);
        Assert.Equal(false, PhotonNetwork.room.customProperties["open"]);

        Do("press FinishOnlineScreenManager.ToLobby", "wait 1");
        shown = Show();
        Assert.Contains("text Canvas/Info Log: Connected", shown);
        Assert.Contains("screens: Lobby Screen", shown);
        Assert.Null(PhotonNetwork.room);
        Do("press RoomSelectionManager.JoinRandomGame", "wait 1");
        Assert.Contains("OnPhotonRandomJoinFailed", log.ToString());
        Assert.Equal("Random Online", Application.loadedLevelName);
        Assert.Equal(true, PhotonNetwork.room.customProperties["open"]);

        Do("press FinishOnlineScreenManager.ToLobby", "wait 1", "press RoomSelectionManager.LeaveLobby", "wait 2");
        Assert.Equal("Start", Application.loadedLevelName);
    }

    [Fact]
    public void LobbyKeepsAGuestNameAndConnectsAgainAfterItIsLeft()
    {
        Launch();
        // The escaped quotes pass an empty name, and the lobby then uses a name starting with
        // Guest.
        Do("press StartSceneManager.GoToRoomSelection", "wait 1", "press RoomSelectionManager.OnNameSubmitted \"\"");
        Assert.Contains("screens: Lobby Screen", Show());
        Assert.StartsWith("Guest", PhotonNetwork.playerName);

        Do("press RoomSelectionManager.LeaveLobby", "wait 2");
        Assert.Equal("Start", Application.loadedLevelName);
        Do("press StartSceneManager.GoToRoomSelection", "wait 1", "press RoomSelectionManager.OnNameSubmitted Alice");
        string shown = Show();
        Assert.Contains("text Canvas/Info Log: Connected", shown);
        Assert.Contains("screens: Lobby Screen", shown);
    }

    [Fact]
    public void MatchAgainstASecondCopyIsWonByTheFirstToChargeEveryDeadEnd()
    {
        Process other = new Process
        {
            StartInfo = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
            }
        };
        // This folder sits under this test's data folder, so Dispose removes it with the rest.
        other.StartInfo.Environment["GAME_DATA_DIR"] = Path.Combine(dataDir, "other");
        StringBuilder otherOutput = new StringBuilder();
        // The handler runs on another thread, hence the lock; at the end of the stream e.Data is
        // null and adds an empty line.
        other.OutputDataReceived += (s, e) => { lock (otherOutput) otherOutput.AppendLine(e.Data); };
        other.Start();
        other.BeginOutputReadLine();
        bool playing = true;
        // The other copy runs game time only while it has commands: it waits a second at a time.
        System.Threading.Thread player = new System.Threading.Thread(() =>
        {
            // Sending one wait per real second keeps the other copy's game time close to
            // wall-clock time. After playing turns false, the loop ends within about a second.
            while (Volatile.Read(ref playing))
            {
                other.StandardInput.WriteLine("wait 1");
                other.StandardInput.Flush();
                System.Threading.Thread.Sleep(1000);
            }
        });
        try
        {
            // This is queued before the first wait, so the other copy heads for the online game at
            // once.
            other.StandardInput.WriteLine("press StartSceneManager.GoToRandomOnlineGame");
            other.StandardInput.Flush();
            player.Start();
            Launch();
            host.paced = true;
            Do("press StartSceneManager.GoToRandomOnlineGame");
            // Polls for the board in at most 40 half-second steps, which is 20 seconds of game
            // time.
            for (int i = 0; i < 40 && Tiles().Count == 0; i++) Run(0.5f);
            Assert.Equal(42, Tiles().Count);
            Assert.Equal(GP_RTM_RoomStatus.ROOM_STATUS_ACTIVE, GooglePlayRTM.Instance.currentRoom.status);

            OnlineLevelStatistics stats = Active<OnlineLevelStatistics>();
            SolveByTapping(t => t.elData.correctConnections, () => stats.currentNodesNum == stats.totalNodesNum);
            Do("wait 2");
            Assert.Equal("Smart Win!", Active<FinishOnlineScreenManager>().UpperLabelText.text);
            // The feeder is stopped and joined first, so no stray wait lines mix into the scripted
            // ending below.
            Volatile.Write(ref playing, false);
            player.Join();

            other.StandardInput.WriteLine("wait 2");
            other.StandardInput.WriteLine("press FinishOnlineScreenManager.ShowFinalResults");
            other.StandardInput.WriteLine("wait 2");
            other.StandardInput.WriteLine("show");
            other.StandardInput.WriteLine("press FinishOnlineScreenManager.ToLobby");
            other.StandardInput.WriteLine("wait 1");
            other.StandardInput.WriteLine("show");
            other.StandardInput.WriteLine("quit");
            other.StandardInput.Flush();
            // After the timed wait succeeds, the untimed WaitForExit also waits for the redirected
            // output to be drained, so otherOutput is complete.
            Assert.True(other.WaitForExit(60000));
            other.WaitForExit();
            string seen = otherOutput.ToString();
            Assert.Contains("text Canvas/Finish/Upper Label: Nevermind! Try again", seen);
            Assert.Contains("bar Canvas/Opponent Line: 1.00", seen);
            Assert.Contains("scene: Room Selection", seen);
        }
        finally
        {
            // This runs even when an assertion fails, so the feeder thread stops and the child
            // process does not outlive the test.
            Volatile.Write(ref playing, false);
            if (!other.HasExited) other.Kill();
        }
    }
}
