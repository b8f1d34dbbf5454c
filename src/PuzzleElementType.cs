/// <summary>
/// Element type values: Underfined, None, the X, T, I, L and dead-end shapes, in and out ports,
/// Seed, and a set of s-prefixed kinds.
/// </summary>
public enum PuzzleElementType
{
    Underfined,
    None,
    X_type,
    T_type,
    I_type,
    L_type,
    DeadEnd_type,
    InPort_type,
    OutPort_type,
    Seed,
    s0,
    s1_0,
    s2_01,
    s2_02,
    s2_03,
    s3_012,
    s3_023,
    s3_024,
    s3_013,
    s4_0123,
    s4_0234,
    s4_0134,
    s5_01234,
    s6,
    s3_034,
    s3_035
}
