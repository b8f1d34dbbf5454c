/*
 * Reports each finished online level to Unity Analytics with the offline flag set to false. Start
 * finds the level statistics under the grandparent object and subscribes OnFinish to its finish
 * event.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;
using UnityEngine;

public class AnaliticsOnlineLevelPlay : MonoBehaviour
{
    public void Start()
    {
        // The object must sit at least two levels below the game root, because the grandparent is
        // taken as the object that holds the statistics component.
        GameObject gameRoot = transform.parent.parent.gameObject;
        var statistics = gameRoot.GetComponentInChildren<ILevelStatistics<IPuzzleElement>>();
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
            { "offline", false}
        });
    }
}
