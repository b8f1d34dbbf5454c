using UnityEngine;

using System.Collections.Generic;
using System;

// STORES ALL DATA FOR SERIALISATION
[System.Serializable]
public class UserData
{
    public string name;

    public int _pointsTotal;
    public int _bonusesTotal;
    public int _levelAchieved;

    public int _silver;

    public List<int> _pointsPerLevel;
    public List<int> _bonusesPerLevel;

    public bool useEverplay;
    public bool noAds;

    public float soundLevel = 1f;

    public bool firstLaunch = true;
}


[System.Serializable]
public class HubPlayerData : UserData
{
    public string playerName;

    public int onlinePoints;
    public int onlineGameCount;
    public int onlineWinCount;

    public int offlineGameCount;
    public int offlineWinCount;

    public List<string> userFriensd;
}
