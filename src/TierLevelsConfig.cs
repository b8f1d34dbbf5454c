/*
 * Holds the per-tier puzzle settings set in the Inspector; HubUserInfoManager reads the array at
 * Start and indexes it by the player's tier.
 */
using UnityEngine;

using System;


public class TierLevelsConfig : MonoBehaviour {

    public HubPuzzleConfig[] puzzleConfigs;
}


[Serializable]
public class HubPuzzleConfig
{
    public int tier;
    public int width;
    public int height;
    public int startHubsCount;
    public PuzzleElementType[] hubTypes;
    public int timePerElement;
    public int pointsPerElement;
    public int pointPerLeftTime;
    public bool lightMod;

}
