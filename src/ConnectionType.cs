public enum ConnectionType
{
    /// <summary>
    /// Underfined is zero, the default, which keeps it distinct from an explicit None.
    /// </summary>
    Underfined,
    None,
    Connected,
    Disconnected,
    /// <summary>
    /// Other names of Underfined: the undecided sides that are turned into None before counting.
    /// </summary>
    Unconnected = Underfined,
    Regular = Underfined
}
