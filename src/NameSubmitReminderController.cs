using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Name submit reminder controller.
/// </summary>
public class NameSubmitReminderController : MonoBehaviour {

	public GameObject offerScreen;
	public Text inputField;

	public IEnumerator Start(){

		// Delay lets user data finish loading and the scene settle before the prompt appears.
		yield return new WaitForSeconds (2.3f);

		if (HubUserInfoManager.inst.userData.playerName == string.Empty) {

			offerScreen.SetActive (true);

		} 

	}


	/// <summary>
	/// Submits the name.
	/// </summary>
	/// <param name="_name">New player name</param>
	public void SubmitName( string _name){

		if (_name == string.Empty) {  // if no name

			// An empty entry gets a random name from player_1 to player_9999, so the saved name is
			// never empty.
			_name = "player_" + Random.Range (1, 10000).ToString ();  // Random name of player

		}

		HubUserInfoManager.inst.userData.playerName = _name;  // Setting name into HubUserInfoManager

		// Saved at once so the prompt does not return in the next session.
		HubUserInfoManager.inst.SaveUserData ();  // save name

	}


		

	/// <summary>
	/// Submits written name.
	/// </summary>
	public void SubmitWrittenName(){

		SubmitName (inputField.text);
		
	}

	/// <summary>
	/// Hides the offer screen.
	/// </summary>
	public void HideOfferScreen(){

		offerScreen.SetActive (false);

	}


	// Update is called once per frame
	void Update () {
	
	}
}
