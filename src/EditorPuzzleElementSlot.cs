using UnityEngine;

//element for puzzle panel in editor
public class EditorPuzzleElementSlot : MonoBehaviour {

	// Use this for initialization
	void Start () {
	    
	}

	// Update is called once per frame
	void Update () {
	}
}
