/*
 * Holds one tier's upperExp, description and bonus as Unity-serializable data.
 */
using UnityEngine;

[System.Serializable]
public class TierData
{
    public int upperExp;
    public string description;
    public string bonus;

    /// <summary>
    /// Constructed directly, fields keep defaults: upperExp 0, strings null.
    /// </summary>
    public TierData()
    {

    }

}
