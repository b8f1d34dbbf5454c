/*
 * Shows the tutorial's end-of-level screen. Initialize subscribes to the statistics object's
 * finishLevel event. A finished level then sets the heading by its victory flag and, after
 * delayAfterEnd seconds, cross-fades from the current screen to fifshScreenGO. NextLevel and
 * ReplayLevel hand off to the ScenesManager singleton.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FinishTutorialScreen : MonoBehaviour,IFinishLevelScreen {

	private GameObject currentScreen;
	public GameObject fifshScreenGO;

	public GameObject nextLevelGO;

	public Text UpperLabelText;

	public Text pointsText;

	private ILevelStatistics<IPuzzleElement> levelStatistics;
   
	public float delayAfterEnd;
	public Text levelNameText;

	public GameObject proceedButton;

	void Start(){
	}

	/// <summary>
	/// Must run before the level ends or OnLevelCompleted never fires; calling it twice subscribes
	/// twice, so the handler would then run twice per finish.
	/// </summary>
	public void Initialize(ILevelStatistics<IPuzzleElement> _levelStatistics){
		levelStatistics = _levelStatistics;
		levelStatistics.finishLevel += OnLevelCompleted;
	}

	public void OnLevelCompleted(FinishLevelResults _results){
		if (_results.victory) {
			UpperLabelText.text = "Smart Win!";
		} else {
			UpperLabelText.text = "Nevermind! Try again";
		}

		ShowFinalResults();
	}

	public void ShowFinalResults(){
		StartCoroutine(EffectsCoroutine());
		// Both coroutines start together, so the screen switch waits the same delayAfterEnd in
		// parallel, not after EffectsCoroutine.
		StartCoroutine(SwitchToNewScreen(delayAfterEnd, fifshScreenGO, 0.5f));

	}

	public IEnumerator EffectsCoroutine(){
		yield return new WaitForSeconds(delayAfterEnd);

		while(!pointsText.gameObject.activeInHierarchy){
			yield return new WaitForFixedUpdate();
		}
	}

	public IEnumerator SwitchToNewScreen(float _delay, GameObject _go, float t){
		yield return new WaitForSeconds(_delay);
		// Asking for the screen already shown does nothing; the null check lets the first call,
		// when nothing is shown yet, go through.
		if(currentScreen != null && _go == currentScreen){
			yield break;
		}

		if(currentScreen != null){	
			SceneElementShadow _shadow;
			
			_shadow  = currentScreen.GetComponent<SceneElementShadow>();
			
			if(_shadow != null){
				_shadow.ShowShadow(1f, 0f, t);
                // Polls each physics step until the fade-out reports done, so the old screen is
                // only deactivated once fully faded.
                while (_shadow.active)
				{
					yield return new WaitForFixedUpdate();	
				}
            }
			currentScreen.SetActive(false);
		}
		
		// currentScreen changes before the fade-in, so a call started during the fade already sees
		// the new screen as current.
		currentScreen = _go;
		_go.SetActive(true);

		SceneElementShadow _shadow1;
		
		_shadow1  = _go.GetComponent<SceneElementShadow>();
			
		if(_shadow1 != null){
			_shadow1.ShowShadow(0f, 1f, t);
            while (_shadow1.active)
			{
				yield return new WaitForFixedUpdate();	
			}
        }
    }
    
	public void NextLevel(){
        ScenesManager.inst.LoadSinglePuzzleScene();
	}

	public void ReplayLevel(){
        ScenesManager.inst.LoadTutorialScene();
    }

    // Update is called once per frame
    void Update () {
	
	}
}
