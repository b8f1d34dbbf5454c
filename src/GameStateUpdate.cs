/*
 * Holds a player ID together with a count of connected nodes.
 */
using UnityEngine;

public class GameStateUpdate
{
    public string playerID;
    public int ConnectedNodes;
}
