/// <summary>
/// Тип пазла
/// </summary>
public enum PuzzleType
{
    /// <summary>
    /// Квадратный, без транзита до противоположных экранных сторон
    /// </summary>
    SquareNoEdge,
    /// <summary>
    /// Квадратный, с транзитом до противоположных экранных сторон
    /// </summary>
    SquareThroughEdges,
    /// <summary>
    /// Квадратный, с телепортацией по диагоналям экрана
    /// </summary>
    Teleport
}
