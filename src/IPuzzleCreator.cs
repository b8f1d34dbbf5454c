using System;
/// <summary>
/// The creation result comes back through the answer callback, not as a return value.
/// </summary>
public interface IPuzzleCreator
{
    /// <summary>
    /// Выход массива созданых элементов
    /// </summary>
    void CreatePuzzle (PuzzleData _puzzleData, Action<PuzzleData> _answer);
}
