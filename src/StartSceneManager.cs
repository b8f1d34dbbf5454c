/*
 * Drives the start scene: a logo shown first, then the main menu after two seconds, plus buttons
 * that hand off to ScenesManager and other singletons. Screen changes go through
 * SwitchToNewScreen, which tracks the visible screen in currentScreen. It runs ShowShadow(1, 0, t)
 * on the current screen's SceneElementShadow and waits before deactivating that screen, then
 * activates the new one and runs ShowShadow(0, 1, t).
 */
using UnityEngine;
using System.Collections;

public class StartSceneManager : MonoBehaviour {
	public GameObject currentScreen;
	public GameObject logoGO;
	public GameObject startGO;
	public GameObject onlinePuzzleButton;

	public IEnumerator Start ()
	{
		startGO.SetActive (false);
		ChangeScreen (logoGO, 0.5f);
		yield return new WaitForSeconds (2f);
		ChangeScreen (startGO, 0.3f);

		// Any achieved level of zero or more enables the online puzzle button.
		if (HubUserInfoManager.inst.userData._levelAchieved >= 0) {
			onlinePuzzleButton.SetActive (true);
		} else {
			onlinePuzzleButton.SetActive (false);		
		}
	}	

	//--Buttons methods
	public void GoToLevelSelection(){
		// This path leaves firstLaunch set, whereas GoToRandomSingleGame clears and saves it
		// before opening the tutorial.
		if (HubUserInfoManager.inst.userData.firstLaunch) {
			LoadTutorial ();
		}
		else {
			ScenesManager.inst.LoadLevelSelectionScene();
		}	
	}

	public void LoadTutorial(){
		ScenesManager.inst.LoadTutorialScene();
	}

	public void GoToRoomSelection(){
		ScenesManager.inst.LoadRoomSelectionScene();
	}

	public void GoToRandomOnlineGame(){
		ScenesManager.inst.LoadRandomOnlineScene ();
	}

	public void GoToRandomSingleGame(){		

		if (HubUserInfoManager.inst.userData.firstLaunch) {
			HubUserInfoManager.inst.userData.firstLaunch = false;
			HubUserInfoManager.inst.SaveUserData ();
			LoadTutorial ();
		} else {
			ScenesManager.inst.LoadSinglePuzzleScene ();
		}

	}

	public void GoToSettings(){		
	}

	public void GoToCredits(){		
	}

	public void GoToGameCenter(){		
		if (GameCenterManager.inst != null) {
			GameCenterManager.inst.showLeaderBoard ();
		}
	}

	public void ShowMoreGames(){
		if (ChartboostManager.inst != null) {			
			ChartboostManager.inst.ShowMoreGames ();
		}
	}

	//-------------------------------------
	public void ChangeScreen(GameObject _go){
		StartCoroutine (SwitchToNewScreen (_go, 0.3f));
	}

	public void ChangeScreen(GameObject _go, float t){
		StartCoroutine (SwitchToNewScreen (_go, t));
	}

	public IEnumerator SwitchToNewScreen(GameObject _go, float t){
		// Switching to the screen already shown does nothing.
		if(currentScreen != null && _go == currentScreen){
			yield break;
		}

		if (currentScreen != null) {
			SceneElementShadow _shadow = currentScreen.GetComponent<SceneElementShadow> ();
			if (_shadow != null) {
				_shadow.ShowShadow (1, 0, t);
				// Waits fixed-update steps until the component's active flag clears, so the old
				// screen stays active through the whole ShowShadow run.
				while (_shadow.active) {
					yield return new WaitForFixedUpdate ();
				}
			}
			currentScreen.SetActive(false);
		}
		currentScreen = _go;
		_go.SetActive (true);
		SceneElementShadow shadow = _go.GetComponent<SceneElementShadow> ();
		if (shadow != null) {
			shadow.ShowShadow (0, 1, t);
			while (shadow.active) {
				yield return new WaitForFixedUpdate ();
			}
		}
	}		

	void Update(){
	
	}
}
