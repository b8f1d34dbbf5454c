/*
 * Keeps the hub player's record in one HubPlayerData object and stores it in PlayerPrefs. Awake
 * publishes the first instance through the static inst and finds the tier lookup in the children.
 * Start takes the puzzle configs from a child TierLevelsConfig, loads the record and raises
 * dataUpdated. Saving binary-serializes the record inside a Hashtable and stores it as Base64 text
 * under one key, and loading reverses this through UserDataBinder. A won level is scored with the
 * current tier's config, and then the tier is recomputed.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System;

using System.Runtime.Serialization.Formatters.Binary;

public class HubUserInfoManager : MonoBehaviour, IUserInfoManager<HubPlayerData> {

    public HubPlayerData _userData;
    public IUserTiersInfoManager tierManager;
    public HubPuzzleConfig[] _puzzleConfigs;

    /// <summary>
    /// Only the first instance to run Awake is stored here; later instances still run but cannot be
    /// reached through inst.
    /// </summary>
    public static HubUserInfoManager inst;


    public HubUserInfoManager()
    {
    }

    public HubPlayerData userData
    {
        get { return _userData; }

        set { _userData = value; }
    }

    public HubPuzzleConfig[] puzzleConfigs
    {
        get { return _puzzleConfigs; }
        set { _puzzleConfigs = value; }
    }

    void Awake()
    {
        if (inst == null)
        {
            inst = this;
        }

        tierManager = gameObject.GetComponentInChildren<IUserTiersInfoManager>();

    }

    void Start()
    {
        _puzzleConfigs = GetComponentInChildren<TierLevelsConfig>().puzzleConfigs;
        LoadUserData();
    }

    public void LoadUserData()
    {
        LoadUserStats();
        if (dataUpdated != null)
        {
            Debug.Log("DATA UPDATE EVENT");
            dataUpdated();
        }
    }

    public void SaveUserData()
    {
        SaveUserStats(userData);
    }


    public Action _dataUpdated;

    public Action dataUpdated
    {
        get
        {
            return _dataUpdated;
        }

        set
        {
            _dataUpdated = value;
        }

    }

    /// <summary>
    /// Splits the stored text on commas, e.g. "a,b,c" gives [a, b, c]; a missing key gives an empty
    /// list.
    /// </summary>
    List<string> GetPlayerPrefsDataToList(string _key)
    {
        List<string> returnList = new List<string>();
        string prefsString = PlayerPrefs.GetString(_key, string.Empty);

        if (prefsString == string.Empty)
            return returnList;

        Debug.Log(prefsString);
        string[] dataArray = prefsString.Split(',');


        for (int counter = 0; counter < dataArray.Length; counter++)
        {
            returnList.Add(dataArray[counter]);
        }

        return returnList;
    }

    void SetListToPlayerPrefs(string _key, List<string> _list)
    {
        StringBuilder sb = new StringBuilder();

        for (int counter = 0; counter < _list.Count; counter++)
        {

            if (counter == 0)
            {
                sb.Append(_list[counter]);
            }
            else
            {
                sb.Append("," + _list[counter]);
            }
        }

        Debug.Log("SAVED DATA: " + sb.ToString());
        PlayerPrefs.SetString(_key, sb.ToString());
    }


    /// <summary>
    /// Parses "key,number;key,number", e.g. "gold,3;gems,7" gives gold=3 and gems=7; a repeated
    /// key, a pair without a comma or a non-numeric value throws.
    /// </summary>
    Dictionary<string, int> GetPlayerPrefsDataToDictionary(string _key)
    {
        Dictionary<string, int> returnList = new Dictionary<string, int>();
        string prefsString = PlayerPrefs.GetString(_key, string.Empty);

        Debug.Log("Get data from platerPrefs: " + prefsString);

        if (prefsString == string.Empty)
            return returnList;

        Debug.Log(prefsString);
        string[] dataArray = prefsString.Split(';');


        for (int counter = 0; counter < dataArray.Length; counter++)
        {
            string[] pairData = dataArray[counter].Split(',');
            returnList.Add(pairData[0], Convert.ToInt32(pairData[1]));
        }

        return returnList;
    }

    /// <summary>
    /// Every pair is written with a trailing semicolon and the last one is then cut, giving
    /// "gold,3;gems,7"; an empty dictionary stores an empty string.
    /// </summary>
    void SetDictionaryToPlayerPrefs(string _key, Dictionary<string, int> _dictionary)
    {
        StringBuilder sb = new StringBuilder();

		foreach (string value in _dictionary.Keys)
        {
            sb.Append(value + "," + _dictionary[value] + ";");
        }

        if (sb.Length > 0)
            sb.Remove(sb.Length - 1, 1);

        Debug.Log("SAVED DATA: " + sb.ToString());
        PlayerPrefs.SetString(_key, sb.ToString());
    }

    void SaveUserStats(HubPlayerData _userData)
    {
        PlayerPrefs.SetString("Hub player data", TypeToString<HubPlayerData>(_userData));
    }

    void LoadUserStats()
    {
        string serializedString = PlayerPrefs.GetString("Hub player data", string.Empty);
        if (serializedString != string.Empty)
        {
            userData = TypeFromString<HubPlayerData>(serializedString);
        }
        else
        {
            // When nothing has been saved yet, a fresh player starts with 100 silver and the
            // first-launch flag set.
            userData = new HubPlayerData();
            userData.firstLaunch = true;
            userData.useEverplay = true;
            userData.playerName = string.Empty;
            userData._silver = 100;
        }
    }

    string TypeToString<T>(T t)
    {
        Hashtable ht = new Hashtable();
        ht.Add("PlayerData", t);

        BinaryFormatter formater = new BinaryFormatter();
        using (MemoryStream memoryStream = new MemoryStream())
        {
            formater.Serialize(memoryStream, ht);
            byte[] bytesArray = memoryStream.ToArray();
            return System.Convert.ToBase64String(bytesArray);
        }
    }

    /// <summary>
    /// Invalid Base64 throws FormatException, a type outside UserDataBinder's list throws
    /// SerializationException, and a stored value that is not a T throws InvalidCastException; the
    /// single table entry written by TypeToString is returned as the first value.
    /// </summary>
    T TypeFromString<T>(string s)
    {
        if (s == string.Empty)
        {
            return default(T);
        }

        var bytesArray = System.Convert.FromBase64String(s);
        using (MemoryStream memoryStream = new MemoryStream(bytesArray))
        {
            BinaryFormatter formater = new BinaryFormatter();
            formater.Binder = new UserDataBinder();
            Hashtable ht = (Hashtable)formater.Deserialize(memoryStream);
            var items = ht.Values;
            if (items.Count > 0)
            {
                foreach (var item in items)
                {
                    return (T)item;
                }
            }
        }

        return default(T);
    }

    public void WriteDownResult(FinishLevelResults _results)
    {

		if (_results.victory)
        {
            // Uses the config for the tier held before this win, e.g. 10 points × 5 per element +
            // 20 time × 2 per unit = 90.
            int gainedPoints = _results.totalPoints * puzzleConfigs[userData._levelAchieved].pointsPerElement +
                _results.usedTime * puzzleConfigs[userData._levelAchieved].pointPerLeftTime;

            userData._pointsTotal += gainedPoints;

            // The tier is derived from the new running total rather than incremented, so one win
            // can move it several tiers.
            userData._levelAchieved = tierManager.GetTierNum(userData._pointsTotal);

            GameCenterManager.inst.SubmitScore(userData._pointsTotal);

            SaveUserData();
        }
    }

}
