/// <summary>
/// Contract for mixing plates, given either live puzzle elements or their serialized element data.
/// </summary>
public interface IPuzzleMixer {
    void MixPlates(IPuzzleElement[] _elements);

    void MixPlates(PuzzleElementData[] _elements);
}
