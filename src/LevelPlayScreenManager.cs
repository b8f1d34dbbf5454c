using UnityEngine;

public class LevelPlayScreenManager : MonoBehaviour {



	// Use this for initialization
	void Start () {
	
	}


	/// <summary>
	/// Loads the start scene when the menu button is used.
	/// </summary>
	public void GoToMenu(){

		ScenesManager.inst.LoadStartScene ();

	}



	// Update is called once per frame
	void Update () {
	
	}
}
