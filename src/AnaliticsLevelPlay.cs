/*
 * Sends one Unity Analytics finishLevel event per finished offline level. Start subscribes to the
 * level statistics found under the assigned root, and each event pairs the player's achieved level
 * with the round's results.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;
using UnityEngine;

public class AnaliticsLevelPlay : MonoBehaviour
{
    public GameObject root;

    public void Start()
    {
        // GetComponentInChildren also searches root itself, and it returns null when nothing
        // implements the interface.
        var statistics = root.GetComponentInChildren<ILevelStatistics<IPuzzleElement>>();
        statistics.finishLevel += OnFinish;        
    }

    public void OnFinish(FinishLevelResults _results)
    {
        Debug.Log("SENDING ANALYTICS");
        
        Analytics.CustomEvent("finishLevel", new Dictionary<string, object>
        {
            { "level", HubUserInfoManager.inst.userData._levelAchieved},
            { "win", _results.victory},
            { "time", _results.usedTime},
            { "points", _results.totalPoints},
            { "offline", true}
        });
    }
}
