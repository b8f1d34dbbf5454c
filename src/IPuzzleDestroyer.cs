/// <summary>
/// Contract that is given puzzle elements through Initialize and removes them through Destroy.
/// </summary>
public interface IPuzzleDestroyer
{
    void Initialize(IPuzzleElement[] _puzzleElements);
    void Destroy();
}
