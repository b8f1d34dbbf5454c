/*
 * Checks that player data saved by one HubUserInfoManager is read back intact by a fresh one. It
 * also checks that a stored record holding some other serializable type makes LoadUserData throw a
 * SerializationException.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

public class SaveDataTests : GameFixture
{
    [System.Serializable]
    public class OtherData { public string note = "not player data"; }

    [Fact]
    public void SavedPlayerDataIsReadBackByAFreshManager()
    {
        HubUserInfoManager saver = new GameObject("User").AddComponent<HubUserInfoManager>();
        // Numbers, a name and a list are all set, so the round trip covers each kind of field.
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

    [Fact]
    public void StoredDataOfAnotherTypeIsRefusedBeforeItIsCreated()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            // The record is built by hand in the stored layout: a Hashtable under the key
            // PlayerData, Base64-encoded under the preference key the manager reads, but holding a
            // different type.
            new BinaryFormatter().Serialize(stream, new Hashtable { { "PlayerData", new OtherData() } });
            PlayerPrefs.SetString("Hub player data", System.Convert.ToBase64String(stream.ToArray()));
        }
        HubUserInfoManager loader = new GameObject("User").AddComponent<HubUserInfoManager>();
        Assert.Throws<SerializationException>(() => loader.LoadUserData());
    }
}
