/*
 * Decides in Start whether to show a friend-invite offer, using the offeredFriends preference as a
 * persisted flag.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class FriendsInviteOfferController : MonoBehaviour {
	public GameObject friendsInviteScreen;
	public GameObject OfferScreenGO;
	public int levelLimit;
	public bool alreadyOffered;

	void Start () {				
		// An absent key reads as 0, and a player at or above levelLimit then has about a
		// one-in-five chance of the offer. A value of 1 means invite was already pressed.
		int invitationValue = PlayerPrefs.GetInt ("offeredFriends", 0);
		if (invitationValue == 0) {
			if (HubUserInfoManager.inst.userData._levelAchieved >= levelLimit) {
				float a = Random.Range (0, 1f);
				alreadyOffered = false;
				if (a < 0.2f) {
					StartCoroutine (CheckConnectedStatus ());
				}
			}
		} else if(invitationValue == 1) {
			alreadyOffered = true;
		}
	}	

	public IEnumerator CheckConnectedStatus(){
		// Checks the connection once a second for up to ten tries and shows the offer on the first
		// connected check.
		for (int i = 0; i < 10; i++) {
				if (GameCenterManager.inst.connected) { 
					OfferScreenGO.SetActive (true);
					break;
			}
			yield return new WaitForSeconds (1f);
		}	
	}	

	public void CloseOfferGO(){
		OfferScreenGO.SetActive (false);
	}	

	public void PressedInvite(){
		PlayerPrefs.SetInt ("offeredFriends", 1);
		OfferScreenGO.SetActive (false);
	}

	void Update () {
	
	}
}
