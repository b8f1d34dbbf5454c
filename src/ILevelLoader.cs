/*
 * Contract for loading a level's PuzzleData by number, either returned directly or passed to a
 * callback.
 */
using System;

public interface ILevelLoader
{
    PuzzleData LoadLevel (int _lvlNum);

    void LoadLevel(int _lvlNum, Action<PuzzleData> returnDelegate);
}
