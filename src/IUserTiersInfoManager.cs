/*
 * Tier contract that maps points to a tier number and gives a tier's description and maximum.
 */
using UnityEngine;

public interface IUserTiersInfoManager
{
    int GetTierNum(int _points);
    string GetTierDescription(int _tier);

    int GetTierMax(int _tier);
}
