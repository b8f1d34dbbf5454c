/// <summary>
/// Solver contract that is initialized with the correct element array. It solves elements at once
/// or after a delay, checks whether an element is correct and exposes a solving flag.
/// </summary>
public interface IPuzzleSolver
{
    bool solving { get; }

    void Initialize(IPuzzleElement[] _correctElementArray);
    void SolveElement (IPuzzleElement _puzzleElement);
    void SolveElement(IPuzzleElement _puzzleElement, float _delay);
    bool IsElementCorrect(IPuzzleElement _puzzleElement);
}
