/*
 * Connects to Google Play services, tracks whether the player is connected and sends scores to one
 * leaderboard. Start subscribes to the connection and manager events, then waits a second and
 * calls Connect. Results arrive later through these event handlers, which log them or show popups
 * and dialogs. OnDestroy removes the same handlers, and the static inst lets other scripts reach
 * the first instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameCenterManager : MonoBehaviour {
	private const string LEADERBOARD_NAME = "leaderboard_best_solvers";
	private const string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";
	
	 public bool connected;

	public static GameCenterManager inst;

	void Awake () {
		// Only the first instance is stored; later instances keep running but do not replace it.
		if(inst == null) inst = this;
	}
	/// <summary>
	/// Unity runs Start as a coroutine here, so the one-second wait below does not block the frame.
	/// </summary>
	public  IEnumerator  Start () {


			GooglePlayConnection.ActionPlayerConnected += OnPlayerConnected; 
			GooglePlayConnection.ActionPlayerDisconnected += OnPlayerDisconnected;
			GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
			
			GooglePlayManager.ActionScoreSubmited += OnScoreSubmited; 
			GooglePlayManager.ActionScoresListLoaded += OnScoreUpdated;
			GooglePlayManager.ActionGameRequestsAccepted += OnGameRequestAccepted;
			GooglePlayManager.ActionOAuthTokenLoaded += ActionOAuthTokenLoaded;	
			GooglePlayManager.ActionAvailableDeviceAccountsLoaded +=  ActionAvailableDeviceAccountsLoaded;

			

			// If a connection already exists, the connected event may have fired before these
			// handlers were added, so the flag is set directly.
			if(GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED) {
				OnPlayerConnected();
			} 
		
		yield return new WaitForSeconds(1f);
		GooglePlayConnection.Instance.Connect();
		
	}

	void OnDestroy() {
		
		// Handlers are removed only while the owning object still exists.
		if(!GooglePlayConnection.IsDestroyed) {
			GooglePlayConnection.ActionPlayerConnected -= OnPlayerConnected; 
			GooglePlayConnection.ActionPlayerDisconnected -= OnPlayerDisconnected;
			GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;
		}

		if(!GooglePlayManager.IsDestroyed) {
			GooglePlayManager.ActionScoreSubmited -= OnScoreSubmited; 
			GooglePlayManager.ActionScoresListLoaded -= OnScoreUpdated;
			GooglePlayManager.ActionGameRequestsAccepted -= OnGameRequestAccepted;
			GooglePlayManager.ActionAvailableDeviceAccountsLoaded -=  ActionAvailableDeviceAccountsLoaded;
			GooglePlayManager.ActionOAuthTokenLoaded -= ActionOAuthTokenLoaded;	
		}
	}

	void OnPlayerDisconnected() {
		Debug.Log("Player Disconnected");
		// connected is the only state this class exposes; the connection events keep it in sync.
		connected = false;

	}

	void OnPlayerConnected() {

		Debug.Log("Player Connected");	
		connected = true;

	}

	void ActionConnectionResultReceived(GooglePlayConnectionResult result) {
		if(result.IsSuccess) {
			Debug.Log("Connected!");
		} else {
			Debug.Log("Cnnection failed with code: " + result.code.ToString());
		}
		
		Debug.Log("ConnectionResul:  " + result.code.ToString());
	}
	
	//--------------------------------------
	// SCORES RELATED
	//--------------------------------------

	void OnScoreSubmited(GP_LeaderboardResult result){
		if(result.isSuccess) {
			// Logs the current player's all-time global score as the leaderboard reports it.
			Debug.Log("Score Submited:  " +  result.message + " LeaderboardId: " + result.Leaderboard.Id + " LongScore: " + result.Leaderboard.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).LongScore);
		} else {
			Debug.Log("Score Submit Fail:  " +  result.message);
		}
	}

	/// <summary>
	/// The log only records that the request was sent; the outcome comes back through
	/// OnScoreSubmited.
	/// </summary>
	public void SubmitScore(int _score){
		GooglePlayManager.Instance.SubmitScore(LEADERBOARD_NAME, _score);
		
		Debug.Log("Score " + _score.ToString() + " Submited for leaderboard_best_solvers");
	}

	void OnScoreUpdated(GooglePlayResult res){
	}

	public void showLeaderBoard(){
		GooglePlayManager.Instance.ShowLeaderBoard(LEADERBOARD_NAME);
		Debug.Log("Shwoing Leader Board UI for leaderboard_best_solvers");
	}

	/// <summary>
	/// Does the same as SubmitScore but is private.
	/// </summary>
	void submitScore(int _score){
		GooglePlayManager.Instance.SubmitScore(LEADERBOARD_NAME, _score);
		
		Debug.Log("Score " + _score.ToString() + " Submited for leaderboard_best_solvers");
	}
	void OnGameRequestAccepted(List<GPGameRequest> gifts) {
		// Shows one popup for each accepted request.
		foreach(GPGameRequest gift in gifts) {
			AN_PoupsProxy.showMessage("Gfit Accepted", gift.playload + " is excepted");
		}
		
	}

	
	//--------------------------------------
	//  Get Accounts
	//--------------------------------------
	
	private void ActionAvailableDeviceAccountsLoaded(List<string> accounts) {
		string accs = "Device contains following google accounts:\n";
		// The text is built from the manager's deviceGoogleAccountList, not from the accounts
		// argument.
		foreach(string acc in GooglePlayManager.Instance.deviceGoogleAccountList ) {
			accs += acc + "\n";
		}
		
		// Picking the first button connects with the first listed account in SighDialogComplete.
		AndroidDialog dialog = AndroidDialog.Create("Accounts Loaded", accs, "Sign With Fitst one", "Do Nothing");
		dialog.ActionComplete += SighDialogComplete;
		
		
	}
	
	private void SighDialogComplete(AndroidDialogResult res) {
		if(res == AndroidDialogResult.YES) {
			GooglePlayConnection.Instance.Connect(GooglePlayManager.Instance.deviceGoogleAccountList[0]);
		}
		
	}
	
	private void ActionOAuthTokenLoaded(string token) {
		// Shows the manager's loadedAuthToken rather than the token argument.
		AN_PoupsProxy.showMessage("Token Loaded", GooglePlayManager.Instance.loadedAuthToken);
	}
	
	
	// Update is called once per frame
	void Update () {
	
	}
}
