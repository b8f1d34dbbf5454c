/*
 * Shows the results screen after an online match. Start records the user's point total. After
 * Initialize subscribes to the level statistics, the level-end event picks a win or retry heading
 * and fades in the proceed button. ShowFinalResults fades to the finish screen after delayAfterEnd
 * while a parallel coroutine animates the experience bar and points counter, either within one
 * tier or across a tier rise in two stages. ToLobby and ReMatch leave the match by loading another
 * scene, with ToLobby leaving the network rooms first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using System.Collections;

/// <summary>
/// Show results of level, number of displays etc.
/// </summary>
public class FinishOnlineScreenManager : MonoBehaviour, IFinishLevelScreen{
	
	/// <summary>
	/// Null until the first screen switch; afterwards holds the screen that the next switch fades
	/// out and deactivates.
	/// </summary>
	GameObject currentScreen;
	
	public GameObject fifshScreenGO,nextLevelGO;
	
	public Text UpperLabelText;
	public Text pointsText;  // Label for displaying points total
	
	ILevelStatistics<IPuzzleElement> levelStatistics;
	
	public float delayAfterEnd;
	
	public Text levelNameText;
	public Image expLineImg;
	
	/// <summary>
	/// Although public, it is overwritten in Start with the stored point total, so a value set
	/// earlier is replaced.
	/// </summary>
	public int initialPoints;
	
    public GameObject proceedButton;

	void Start(){
		
		initialPoints = HubUserInfoManager.inst.userData._pointsTotal;
		
	}
	
	public void Initialize(ILevelStatistics<IPuzzleElement> _levelStatistics){
		
		levelStatistics = _levelStatistics;
		// Hooks the level-end event; every Initialize call adds another subscription.
		levelStatistics.finishLevel += OnLevelCompleted;
	}
	
	public void OnLevelCompleted(FinishLevelResults _results){ // callback of level end
		
		if (_results.victory) {
			
			UpperLabelText.text = "Smart Win!";
			
		} else {
			
			UpperLabelText.text = "Nevermind! Try again";
		}
		
		// Waits one second, then crossfades from the current screen to the proceed button with 0.5
		// fades.
		StartCoroutine( SwitchToNewScreen(1f,proceedButton,0.5f) );
		
	}
	
	
	// Show final results
	public void ShowFinalResults()
	{
		
		
		StartCoroutine ( EffectsCoroutine() );
		
		StartCoroutine( SwitchToNewScreen( delayAfterEnd, fifshScreenGO, 0.5f ) );
		
	}
	
	// Routine displays results effects
	public IEnumerator EffectsCoroutine(){
		
		yield return new WaitForSeconds ( delayAfterEnd );
		
		// Waits until the finish screen, started at the same delay by ShowFinalResults, has made
		// the points label active.
		while (!pointsText.gameObject.activeInHierarchy) {
			
			yield return new WaitForFixedUpdate ();
			
		}
		
		
		
		// Tier of the Start snapshot; if it is above the stored achieved tier, neither branch
		// below runs.
		int initTier = HubUserInfoManager.inst.tierManager.GetTierNum ( initialPoints );  // Init tier level number
		
		int curTier = HubUserInfoManager.inst.userData._levelAchieved; // Current tier level number
		
		int curLevelMax = HubUserInfoManager.inst.tierManager.GetTierMax (curTier);  // Maximal value of current tier level
		
		int levelMin = 0;
		
		
		
		GradualImageFiller _filler = expLineImg.gameObject.GetComponent<GradualImageFiller>();
		
		if (initTier == curTier) {  // If user stays on the same level
			
			string description = HubUserInfoManager.inst.tierManager.GetTierDescription(curTier);
			
			levelNameText.text = curTier.ToString () + " level: " + description;
			
			// The lower bound of tier 0 stays 0; higher tiers begin at the previous tier's
			// maximum.
			if (curTier > 0) {  // Minimal value in the tier level
				
				
				levelMin = HubUserInfoManager.inst.tierManager.GetTierMax (curTier-1);
				
				
			}
			
			
			// Positions inside the tier range: with levelMin 0, curLevelMax 50, initialPoints 10
			// and a total of 30, the bar goes from 0.2 to 0.6 and both animations get 4 as their
			// third argument.
			float fromFill = Convert.ToSingle( initialPoints - levelMin)/ (curLevelMax - levelMin);
			float toFill = (Convert.ToSingle(HubUserInfoManager.inst.userData._pointsTotal )- levelMin)/ (curLevelMax - levelMin);
			
			_filler.Fill ( fromFill, toFill, Mathf.Abs(toFill - fromFill)*10 );
			
			
			pointsText.GetComponent<GradualDigitCounter> ().Fill ( initialPoints, HubUserInfoManager.inst.userData._pointsTotal, Mathf.Abs(toFill - fromFill)*10 );
			
		} else if(curTier > initTier){
			
			
			// After a tier rise, the old tier is shown first: its bar fills to 1 and the counter
			// runs up to that tier's maximum.
			string description = HubUserInfoManager.inst.tierManager.GetTierDescription(initTier);
			
			levelNameText.text = initTier.ToString () + " level: " + description;
			
			if (initTier > 0) {  // Minimal value in the tier level
				
				
				levelMin = HubUserInfoManager.inst.tierManager.GetTierMax (initTier-1);
				
				
			}
			
			int initTierMax = HubUserInfoManager.inst.tierManager.GetTierMax (initTier);
			
			float fromFill = ( Convert.ToSingle(  initialPoints) - levelMin)/ ( initTierMax - levelMin);
			float toFill = 1f;
			
			_filler.Fill ( fromFill, toFill, Mathf.Abs(toFill - fromFill)*10 );
			
			
			pointsText.GetComponent<GradualDigitCounter> ().Fill ( initialPoints, initTierMax, Mathf.Abs(toFill - fromFill)*10 );
			
			
			// Checks every 0.05 s until the first fill ends before switching the label to the new
			// tier.
			while (_filler.processing) {
				
				yield return new WaitForSeconds (0.05f);
			}
			
			
			description = HubUserInfoManager.inst.tierManager.GetTierDescription(curTier);
			
			levelNameText.text = curTier.ToString () + " level: " + description;
			
			
			if (curTier > 0) {  // Minimal value in the tier level
				
				
				levelMin = HubUserInfoManager.inst.tierManager.GetTierMax (curTier-1);
				
				
			}
			
			
			// Second stage: the bar fills from empty within the new tier, and the counter resumes
			// at the old tier's maximum.
			fromFill =  0f;
			toFill = (Convert.ToSingle(HubUserInfoManager.inst.userData._pointsTotal )- levelMin)/ (curLevelMax - levelMin);
			
			_filler.Fill ( fromFill, toFill, Mathf.Abs(toFill - fromFill)*10 );
			
			
			pointsText.GetComponent<GradualDigitCounter> ().Fill ( initTierMax, HubUserInfoManager.inst.userData._pointsTotal, Mathf.Abs(toFill - fromFill)*10 );
		}
		
		
		
	}
	
	
	// Process switching between screens
	public IEnumerator SwitchToNewScreen ( float _delay, GameObject _go, float t){
		
		yield return new WaitForSeconds (_delay);
		
		if (currentScreen != null) {
			
			// Ends early when asked for the screen already shown, leaving it untouched.
			if (_go == currentScreen) {
				
				yield break;
				
				
			}
			
		}
		
		SceneElementShadow _shadow;
		
		if (currentScreen != null) {
			
			_shadow = currentScreen.GetComponent<SceneElementShadow> ();
			
			if (_shadow != null) {
				
				_shadow.ShowShadow (1f, 0f, t);
				
				// The old screen stays active until its fade-out completes, since deactivating it
				// would stop its FixedUpdate fade.
				while (_shadow.active) {
					
					yield return new WaitForFixedUpdate ();
				}
				
			}
			
			currentScreen.SetActive (false);
		}
		
		// Recorded before the fade-in, so a later switch fades this screen out.
		currentScreen = _go;
		
		_go.SetActive (true);
		
		_shadow = _go.GetComponent<SceneElementShadow> ();
		
		if (_shadow != null) {
			
			_shadow.ShowShadow (0f, 1f, t);
			
			while (_shadow.active) {
				
				yield return new WaitForFixedUpdate ();
			}
			
		}
		
	}
	
	public void ToLobby(){

        // Leaves the room on both network services before loading the room selection scene.
        GooglePlayRTM.Instance.LeaveRoom();
        PhotonNetwork.LeaveRoom();

		ScenesManager.inst.LoadRoomSelectionScene ();
		
	}
	
	public void ReMatch(){
		// Loads a random online scene for another match.
		ScenesManager.inst.LoadRandomOnlineScene ();
	}

	void Update(){
		
	}
	
}
