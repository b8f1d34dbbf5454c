using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SaveDataTests : GameFixture
{
    [Fact]
    public void SavedPlayerDataIsReadBackByAFreshManager()
    {
        HubUserInfoManager saver = new GameObject("User").AddComponent<HubUserInfoManager>();
        saver.userData = new HubPlayerData { _pointsTotal = 420, _silver = 75, playerName = "Alice", userFriensd = new List<string> { "Bob", "Carol" } };
        saver.SaveUserData();

        PlayerPrefs.filePath = PlayerPrefs.filePath;
        HubUserInfoManager loader = new GameObject("User").AddComponent<HubUserInfoManager>();
        loader.LoadUserData();

        Assert.Equal(420, loader.userData._pointsTotal);
        Assert.Equal(75, loader.userData._silver);
        Assert.Equal("Alice", loader.userData.playerName);
        Assert.Equal(new List<string> { "Bob", "Carol" }, loader.userData.userFriensd);
    }
}
