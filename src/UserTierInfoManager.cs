/*
 * Maps point totals to tier numbers and returns each tier's description and point limit from an
 * Inspector-set TierData array, which it expects to be ordered by upperExp.
 */
using UnityEngine;

public class UserTierInfoManager : MonoBehaviour, IUserTiersInfoManager {

    public TierData[] tierDataArray;

	void Start () {
	
	}

    // Return tier of player based on his amount of points.
    public int GetTierNum(int _points)
    {
        // With upperExp [100, 250, 500]: 50 gives 0, 150 gives 1, 300 gives 2 and 600 gives 2.
        // Zero points, or an array with fewer than two entries, falls through to 0.
        for (int counter = 1; counter<tierDataArray.Length; counter ++)
        {
            if (_points < tierDataArray[counter].upperExp && _points >= tierDataArray[counter - 1].upperExp)
            {
                return counter;
            }
            else if (_points < tierDataArray[1].upperExp && _points > 0)
            {
                return 0;
            }
            else if (_points >= tierDataArray[tierDataArray.Length - 1].upperExp)
            {
                return tierDataArray.Length - 1;
            }
        }

        return 0;
    }

    // Return tier description
    public string GetTierDescription(int _tier)
    {
        if (_tier < tierDataArray.Length)
        {
            return tierDataArray[_tier].description;
        }

        return string.Empty;
    }

    // Return max tier points
    public int GetTierMax(int _tier)
    {
        if (_tier < tierDataArray.Length)
        {
            return tierDataArray[_tier].upperExp;
        }

        // Out-of-range tiers get the last tier's limit.
        return tierDataArray[tierDataArray.Length - 1].upperExp;
    }

	void Update () {
	
	}
}
