/// <summary>
/// Editor contract for reading the current puzzle data and redefining one element from its data.
/// </summary>
public interface IPuzzleEditorMethods
{
    PuzzleData GetPuzzleData();
    void RedefineElement (PuzzleElementData _elementData);
}
