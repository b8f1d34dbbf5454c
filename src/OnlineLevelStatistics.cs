/*
 * Tracks a networked race over the dead-end nodes: the local charged count comes from the puzzle
 * elements, and the opponent's count comes from network game-state updates. Start subscribes to
 * the sibling network adapter, Initialize must then receive the elements, and PuzzleChangeState
 * recounts on each change. The level finishes when either side holds every node, and the result
 * tells whether the local player won.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class OnlineLevelStatistics : MonoBehaviour, ILevelStatistics<IPuzzleElement> {

    public int totalNodesNum;
    public int currentNodesNum;
    public float startTime;
    public float levelTime;
    /// <summary>
    /// The latest opponent node count from the network; it starts at 0.
    /// </summary>
    public int enemyConnects;

    IPuzzleElement[] puzzleElements;

    private Action<StatisticsUpdateData> _statisticsUpdateAction;
    public Action<StatisticsUpdateData> statisticsUpdateAction
    {
        get { return _statisticsUpdateAction; }
        set { _statisticsUpdateAction = value; }
    }

    private Action<FinishLevelResults> _finishLevel;
    public Action<FinishLevelResults> finishLevel
    {
        get { return _finishLevel; }
        set { _finishLevel = value; }
    }

    private bool active = false;

    //get INetworkAdapter from scene
    void Start()
    {
        INetworkAdapter netAdapter = transform.parent.gameObject.GetComponentInChildren<INetworkAdapter>();
        // Needs a network adapter among the children of this object's parent.
        netAdapter.OnGameStateUpdate += OnlineGameStateUpdate;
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
                    currentNodesNum++;
                }
            }
        }

        StartCoroutine(TimeCounterRoutine());
    }

    public void PuzzleChangeState()
    {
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
        for (int i = 0; i < puzzleElements.Length; i++)
        {
            if (puzzleElements[i].charged && puzzleElements[i].elementType.Contains(PuzzleElementType.DeadEnd_type))
            {
                currentNodesNum++;
            }
        }

        //send message to UI
        if (statisticsUpdateAction != null)
        {
            // Sends both counts with the rounded elapsed seconds.
            statisticsUpdateAction(new StatisticsUpdateData(totalNodesNum, currentNodesNum, Convert.ToInt32(levelTime)));
        }

        //check to finish level
        if (currentNodesNum == totalNodesNum || enemyConnects == totalNodesNum)
        {
            FinishLevel();
        }
    }

    void OnlineGameStateUpdate(GameStateUpdate _gameUpdate)
    {
        // Stores the opponent's count; once the opponent has every node, a level still in play
        // ends at once.
        enemyConnects = _gameUpdate.ConnectedNodes;
        // Only while active. For example, with 5 nodes, an update reporting 5 connected ends the
        // level as a loss unless the local count is also 5.
        if (active && enemyConnects == totalNodesNum)
        {
            FinishLevel();
        }
    }

    void FinishLevel()
    {
        active = false;

        // Victory starts true, the opponent holding all nodes turns it false, and the local player
        // holding all nodes turns it back to true. A tie therefore counts as a win: with a total
        // of 5, enemy 5 and local 5, victory is true.
        FinishLevelResults result = new FinishLevelResults(true, totalNodesNum, Convert.ToInt32(levelTime));
        if(enemyConnects == totalNodesNum)
            result.victory = false;

        if (currentNodesNum == totalNodesNum)
            result.victory = true;

        if (finishLevel != null)
            finishLevel(result);

    }

    //time counter
    public IEnumerator TimeCounterRoutine()
    {
        startTime = Time.time;
        levelTime = Time.time - startTime;

        // Active is checked before each one-second wait, so one more tick can follow finishing.
        while (active)
        {
            yield return new WaitForSeconds(1);
            levelTime = Time.time - startTime;

            //send message to UI
            if (statisticsUpdateAction != null)
            {
                statisticsUpdateAction(new StatisticsUpdateData(totalNodesNum, currentNodesNum, Convert.ToInt32(levelTime)));
            }
        }
    }
    public void PauseGame(){}

    public void PauseGame(bool _pause){}
	
	// Update is called once per frame
	void Update () {
	
	}
}
