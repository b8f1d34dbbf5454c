/*
 * Tracks offline level progress by counting dead-end puzzle elements and how many of them are
 * charged, and times the level once a second. Initialize must get the level's elements before
 * PuzzleChangeState, which recounts charged dead ends on each change and finishes the level when
 * all are charged. Finishing clears the active flag, which ends the timer loop, and reports
 * through finishLevel.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class LevelStatistics : MonoBehaviour, ILevelStatistics<IPuzzleElement> {

    public int totalNodesNum;
    public int currentNodesNum;
    public float startTime;
    public float levelTime;


    IPuzzleElement[] puzzleElements;

    private Action<StatisticsUpdateData> _statisticsUpdateAction;
    public Action<StatisticsUpdateData> statisticsUpdateAction { 
        get { return _statisticsUpdateAction; } 
        set { _statisticsUpdateAction = value; } 
    }

    private Action<FinishLevelResults> _finishLevel;
    public Action<FinishLevelResults> finishLevel { 
        get { return _finishLevel;} 
        set { _finishLevel = value; } 
    }

    /// <summary>
    /// Set by Initialize and cleared by FinishLevel; it gates both the timer loop and finishing.
    /// </summary>
    private bool active = false;
	
    // Use this for initialization
	void Start () {
	
	}
	
    //required!
    public void Initialize(IPuzzleElement[] _puzzleElements)
    {
        active = true;
        puzzleElements = _puzzleElements;

        totalNodesNum = 0;
        if (_puzzleElements != null)
        {
            for (int i = 0; i < puzzleElements.Length; i++)
            {
                // Only elements whose type list includes the dead-end type count as nodes; for
                // example, 4 dead ends among 10 elements give a total of 4.
                if (puzzleElements[i].elementType.Contains(PuzzleElementType.DeadEnd_type))
                {
                    totalNodesNum++;
                }
            }

            currentNodesNum = 0;
            for (int i = 0; i < puzzleElements.Length; i++)
            {
                if (puzzleElements[i].charged && puzzleElements[i].elementType.Contains(PuzzleElementType.DeadEnd_type))
                {
                    currentNodesNum ++;
                }
            }
        }

        // Each Initialize call starts its own timer coroutine.
        StartCoroutine(TimeCounterRoutine());
    }

    public void PuzzleChangeState()
    {
        // A zero total is recounted from the stored elements before the charged ones are counted.
        if (totalNodesNum == 0)
        {
            for (int i = 0; i < puzzleElements.Length; i++)
            {
                if (puzzleElements[i].elementType.Contains(PuzzleElementType.DeadEnd_type))
                {
                    totalNodesNum++;
                }
            }
        }

        currentNodesNum = 0;
        for (int i = 0; i < puzzleElements.Length; i ++)
        {
            if (puzzleElements[i].charged && puzzleElements[i].elementType.Contains(PuzzleElementType.DeadEnd_type))
            {
                currentNodesNum ++;
            }
        }

        //send message to UI
        if (statisticsUpdateAction != null)
        {
            // Both node counts are sent as zero, so listeners receive only the elapsed seconds.
            statisticsUpdateAction(new StatisticsUpdateData(0, 0, Convert.ToInt32(levelTime)));
        }

        // If a level has no dead ends, both counts are 0 and the first state change finishes it.
        // A finished level is not finished again.
        if (active && currentNodesNum == totalNodesNum)
        {
            FinishLevel();
        }
    }

    void FinishLevel()
    {
        active = false;
        
        if(finishLevel != null)
            finishLevel(new FinishLevelResults(true, totalNodesNum, Convert.ToInt32(levelTime)));
        
    }

	//time counter
	public IEnumerator TimeCounterRoutine()
	{
		startTime = Time.time;
		// Starts at zero. The loop checks active only before each one-second wait, so one more
		// tick can still be sent after finishing.
		levelTime = Time.time - startTime;
		
		while(active)
		{
			yield return new WaitForSeconds(1);
            levelTime = Time.time - startTime;

            //send message to UI
            if (statisticsUpdateAction != null)
            {
                // Convert.ToInt32 rounds to the nearest value, so 59.6 seconds is reported as 60.
                statisticsUpdateAction(new StatisticsUpdateData(0, 0, Convert.ToInt32(levelTime)));
            }
		}
	}

    public void PauseGame() { }

    public void PauseGame(bool _pause) { }

	// Update is called once per frame
	void Update () {
	
	}
}


//Data structure
public struct StatisticsUpdateData
{
    public int totalNodesNum;       //total nodes number
    public int currentNodesNum;     //current number of connected nodes
    public float levelTime;         //passed time

    public StatisticsUpdateData(int _totNodes, int _connectedNodes, int _passedTime)
    {
        totalNodesNum = _totNodes;
        currentNodesNum = _connectedNodes;
        // The passed time arrives as whole seconds and is stored as a float.
        levelTime = _passedTime;
    }
}
