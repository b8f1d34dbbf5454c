using UnityEngine;

/// <summary>
/// Attaching this component adds no behaviour, because both Unity callbacks are empty.
/// </summary>
public class PuzzleRandomManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
