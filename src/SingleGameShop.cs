/*
 * Keeps no balance of its own: every read and change goes to HubUserInfoManager.inst.userData, and
 * each change is saved right away.
 */
using UnityEngine;

// Stores player’s silver, allow adding or spending the amount.
public class SingleGameShop : MonoBehaviour, IHubShop {

    void Start()
    {

    }

    public int GetSilver()
    {
        return HubUserInfoManager.inst.userData._silver;
    }

    /// <summary>
    /// An amount equal to the balance counts as available; RemoveSilver does not check, so a
    /// balance can go below zero.
    /// </summary>
    public bool IsAmountAvailable(int _amount)
    {
        if (_amount > HubUserInfoManager.inst.userData._silver)
        {
            return false;
        }

        return true;
    }

    public void BuySilver()
    {
    }

    public void AddSilver(int _amount)
    {
        HubUserInfoManager.inst.userData._silver += _amount;
        HubUserInfoManager.inst.SaveUserData();
    }

    public void RemoveSilver(int _amount)
    {
        HubUserInfoManager.inst.userData._silver -= _amount;
        HubUserInfoManager.inst.SaveUserData();
    }

    void Update()
    {

    }
}
