using UnityEngine;

/// <summary>
/// creates randoms patterns(a lot better than just random) for puzzle 
/// </summary>
public class PatternCreator : MonoBehaviour
{
}
