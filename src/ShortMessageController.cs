using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Short message controller.
/// </summary>
public class ShortMessageController : MonoBehaviour {

	public float liveTime;  // Time of short message is showing

	public Text label;

	public static ShortMessageController inst;
	void Awake(){
	
		// Only the first instance becomes inst; later ones stay unregistered.
		if (inst == null) {  // If singletone is not initialized

			inst = this;

		}
	}

	// Use this for initialization
	void Start () {
	
	}			

	/// <summary>
	/// Shows the message.
	/// </summary>
	/// <param name="_message">New message.</param>
	public void ShowMessage( string _message){

		label.text = _message;  // Changing text message

		// A new message stops the earlier clear timer, so each message shows for its full liveTime.
		StopAllCoroutines ();
		StartCoroutine (ClearMessage ());
	}

	/// <summary>
	/// Clears the message.
	/// </summary>
	/// <returns>Coroutine interator.</returns>
	public IEnumerator ClearMessage(){
	
		yield return new WaitForSeconds (liveTime);

		label.text = string.Empty;
	}

	// Update is called once per frame
	void Update () {
	
	}
}
