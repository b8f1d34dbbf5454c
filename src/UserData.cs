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
    /// <summary>
    /// Hub data stores a tier index here, while UserInfoManager stores a count of levels won.
    /// </summary>
    public int _levelAchieved;

    public int _silver;

    public List<int> _pointsPerLevel;
    public List<int> _bonusesPerLevel;

    public bool useEverplay;
    public bool noAds;

    /// <summary>
    /// Initializers apply only to new objects. A loaded object takes the stored values.
    /// </summary>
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


/// <summary>
/// Lets the stored player data bring back only its own types: the table that holds it, the data
/// classes and their lists. Any other type in the stored string is refused before it is created.
/// </summary>
public class UserDataBinder : System.Runtime.Serialization.SerializationBinder
{
    /// <summary>
    /// Every type reachable from the saved data must be listed. A field of any other type makes
    /// loading throw.
    /// </summary>
    static readonly Type[] allowedTypes = { typeof(System.Collections.Hashtable), typeof(UserData), typeof(HubPlayerData), typeof(List<int>), typeof(List<string>) };

    public override Type BindToType(string assemblyName, string typeName)
    {
        // An unknown name gives null. Null is not in the list, so it also throws.
        Type type = Type.GetType(typeName + ", " + assemblyName);
        if (Array.IndexOf(allowedTypes, type) < 0)
        {
            throw new System.Runtime.Serialization.SerializationException("Stored player data holds a type that is not player data: " + typeName);
        }
        return type;
    }
}
