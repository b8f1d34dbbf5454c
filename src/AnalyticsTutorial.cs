/*
 * Sends a tutorialPassed event with a times count of 1 whenever the level statistics under the
 * grandparent object report a finish. The results passed in are not read, so it makes no
 * difference whether the level was won.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;
using UnityEngine;

public class AnalyticsTutorial : MonoBehaviour
{
    // Use this for initialization 
    public void Start()
    {
        GameObject gameRoot = transform.parent.parent.gameObject;
        var statistics = gameRoot.GetComponentInChildren<ILevelStatistics<IPuzzleElement>>();
        statistics.finishLevel += OnFinish;
    }

    public void OnFinish(FinishLevelResults _results)
    {
        Debug.Log("SENDING ANALYTICS");

        Analytics.CustomEvent("tutorialPassed", new Dictionary<string, object>
        {
            { "times", 1}
        });
    }
}
