using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Shows level time as mm:ss and is driven only by statistics updates, never by its own Update.
/// </summary>
public class TimerUIController : MonoBehaviour {

	public Text timerLabel;

    private int min;
    private int sec;

	// Use this for initialization
	void Start () {

		// The subscription needs an object named "SCENE SCRIPTS" with the statistics component
		// under it; if either is missing, the label never changes.
		GameObject managerObj = GameObject.Find("SCENE SCRIPTS");

        if(managerObj != null)
        { 
            //subscribe to statistic manager
            ILevelStatistics<IPuzzleElement> levelStatistics = managerObj.GetComponentInChildren<ILevelStatistics<IPuzzleElement>>();
            if (levelStatistics != null)
            {
                levelStatistics.statisticsUpdateAction += UpdateTimer;
            }
        }
	}

    //update passed time using levelstatistics
    public void UpdateTimer(StatisticsUpdateData _updateData)
    {
        int time = Convert.ToInt32(_updateData.levelTime);
        // For example, 125 seconds gives min 2 and sec 5, shown as "02:05".
        min = time / 60;
        sec = time - min * 60;
        timerLabel.text = min.ToString("00") + ":" + sec.ToString("00");
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
