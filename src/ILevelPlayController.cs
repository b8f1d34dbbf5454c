/*
 * Generic contract for running a level over an array of elements of type T. It is initialized and
 * then activated with puzzle data and a skin manager. It signals state changes through
 * puzzleChageState, handles element interactions and receives finish results.
 */
using System;

public interface ILevelPlayController <T>
{
    /// <summary>
    /// Рабочий массив с элементами поля
    /// </summary>
    T[] elements { get; set; }

    Action puzzleChageState { get; set; }

    void Initialize ();

    void ActivateController (PuzzleData _dataForCreation, ISkinManager _skinManager);

    PuzzleData GetPuzzleData();

    IPuzzleElement[] GetPuzzleElementsArray();

    void OnElementInteraction(T _element);

    void OnFinishLevel(FinishLevelResults _results);
}
