/// <summary>
/// Contract for saving puzzle data under a level number.
/// </summary>
public interface ILevelSaver
{
    void SaveLevel (PuzzleData _puzzleData, int _lvlNum);

}
