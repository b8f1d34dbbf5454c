/// <summary>
/// Connection states for a side, with Underfined kept as a separate value from None, Connected and
/// Disconnected.
/// </summary>
public enum ConnectionType
{
    Underfined,
    None,
    Connected,
    Disconnected
}
