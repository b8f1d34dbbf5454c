using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lists the stored levels as slots. Levels up to the achieved one are unlocked; choosing an unlocked
/// slot hands its level number to the action given in Initialize.
/// </summary>
public class LevelSelectionManager : MonoBehaviour
{
    public GameObject listGO;
    public GameObject slotPrefab;
    public int levelsCount;

    private Action<int> onLevelSelected;

    public void Initialize(Action<int> _onLevelSelected)
    {
        onLevelSelected = _onLevelSelected;

        ISlotsData<int> slotsData = new SlotsData<int>();
        slotsData.storedVals = new List<int>();
        slotsData.names = new List<string>();
        slotsData.accessList = new List<bool>();

        for (int i = 0; i < levelsCount; i++)
        {
            slotsData.storedVals.Add(i);
            slotsData.names.Add("Level " + (i + 1));
            slotsData.accessList.Add(i <= UserInfoManager.userInst.userData._levelAchieved);
        }
        slotsData.delegateAction = SelectLevel;
        slotsData.slotPrefab = slotPrefab;

        listGO.GetComponent<IUniversalListSingleData>().CreateSlots(slotsData);
    }

    /// <summary>
    /// Locked slots stay clickable, but only an unlocked level is played.
    /// </summary>
    private void SelectLevel(int _levelNum)
    {
        if (_levelNum <= UserInfoManager.userInst.userData._levelAchieved)
        {
            onLevelSelected(_levelNum);
        }
    }
}
