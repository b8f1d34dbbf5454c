/// <summary>
/// Тип состояния стороны: заряжена на вход, на выход и тд
/// </summary>
public enum ChargeType
{
    /// <summary>
    /// Underfined is zero, the default, which keeps it distinct from an explicit None.
    /// </summary>
    Underfined,
    None,
    In,
    Out
}
