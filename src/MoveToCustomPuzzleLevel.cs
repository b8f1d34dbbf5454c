using UnityEngine;

/// <summary>
/// Move to custom single puzzle scene
/// </summary>
public class MoveToCustomPuzzleLevel : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}



	/// <summary>
	/// Loads the custom single puzzle scene.
	/// </summary>
	public void NextCustomPuzzleLevel(){

		ScenesManager.inst.LoadCustomSinglePuzzleScene ();

	}


	

	// Update is called once per frame
	void Update () {
	
	}
}
