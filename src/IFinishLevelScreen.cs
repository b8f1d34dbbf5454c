/// <summary>
/// Contract for a finish-level screen that is set up from level statistics over puzzle elements.
/// </summary>
public interface IFinishLevelScreen
{
    void Initialize(ILevelStatistics<IPuzzleElement> _levelStatistics);
}
