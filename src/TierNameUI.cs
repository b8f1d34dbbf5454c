/*
 * Shows the player's achieved level and its tier description in a Text. Start waits briefly and
 * then calls ShowTierName. If the Text is inactive, ShowTierName polls every quarter second until
 * the Text is active and then tries again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TierNameUI : MonoBehaviour
{
	public Text levelText;

	public IEnumerator Start()
	{
		yield return new WaitForSeconds (0.1f);
		ShowTierName ();
	}

	public void ShowTierName()
	{
		if (!levelText.gameObject.activeInHierarchy) 
		{
			StartCoroutine (WaitTillLineActive ());
			return;
		}
		int levelAchieved = HubUserInfoManager.inst.userData._levelAchieved;
		string description = HubUserInfoManager.inst.tierManager.GetTierDescription (levelAchieved);
		// For example, level 4 shows as "4 level: " followed by the description.
		levelText.text = levelAchieved.ToString () + " level: " + description;

	}

	public IEnumerator WaitTillLineActive()
	{
		while (!levelText.gameObject.activeInHierarchy) {
			yield return new WaitForSeconds (0.25f);
		}
		ShowTierName ();
	}

	void Update()
	{
	}
}
