/*
 * Generic statistics contract that is initialized with the level's elements. It takes state-change
 * and pause calls and publishes updates and finish results through settable actions.
 */
using System;
using UnityEngine;

public interface ILevelStatistics<T>
{
    Action<StatisticsUpdateData> statisticsUpdateAction { get; set; }

    Action<FinishLevelResults> finishLevel { get; set; }

    void Initialize(T[] _puzzleElements);

    void PuzzleChangeState();

    void PauseGame();

    void PauseGame(Boolean _pause);
}
