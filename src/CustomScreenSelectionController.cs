/*
 * Lets the player start a custom puzzle at any size up to their achieved level.
 * ShowCustomPuzzleButtons builds labels and tier values, waits for the list object, then creates
 * one slot per size. Picking a slot stores the tier and loads the custom puzzle scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class CustomScreenSelectionController : MonoBehaviour {
	public GameObject customGameButton;
	public Transform grid;

	IUniversalList<UniversalSlotComponent> uniList;
	public GameObject slotGO;

	public GameObject ListGO;
	public Dictionary<string, int> optionsNameByFieldSize;
	public List<int> buttonValues;
	public List<string> buttonNames;

	void Start () {
		// DelayedButtonShow reads uniList, so ShowCustomPuzzleButtons must not run before this
		// Start.
		uniList = ListGO.GetComponent<IUniversalList<UniversalSlotComponent>>();
		if(HubUserInfoManager.inst.userData._levelAchieved > 0)customGameButton.SetActive(true);
		else customGameButton.SetActive(false);
	}

	public void ShowCustomPuzzleButtons() {
		PrepareButtons();
		StartCoroutine(DelayedButtonShow());
	}

	/// <summary>
	/// Slots are created only once ListGO is active in the hierarchy, so this polls every 0.1 s and
	/// keeps waiting for as long as the object stays inactive.
	/// </summary>
	public IEnumerator DelayedButtonShow() {
		while(!ListGO.activeInHierarchy) {
			yield return new WaitForSeconds(0.1f);
		}
		uniList.CreateSlots<int>(buttonValues, buttonNames, PlayCustomGame, slotGO);
	}

	public void PlayCustomGame(int _selectedTier) {
		MainGameManager.inst.selectedCustomTier = _selectedTier;
		ScenesManager.inst.LoadCustomSinglePuzzleScene();
	}

	private void PrepareButtons () {
		buttonNames = new List<string>();
		buttonValues = new List<int>();
		for(int i=0; i< HubUserInfoManager.inst.puzzleConfigs.Length; i++) {
			// With _levelAchieved 2 and five configs, the values are 0, 1 and 2, each labelled as
			// width x height.
			if(i <= HubUserInfoManager.inst.userData._levelAchieved) {
				buttonValues.Add(i);
				buttonNames.Add(HubUserInfoManager.inst.puzzleConfigs[i].width + " x " + HubUserInfoManager.inst.puzzleConfigs[i].height);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
