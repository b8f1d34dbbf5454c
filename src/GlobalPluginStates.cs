/*
 * Tracks whether Everyplay recording is usable, keeping the first instance in a static field; once
 * the recorder signals readiness, it stores the support check and fires an optional callback.
 */
using UnityEngine;
using System;
public class GlobalPluginStates : MonoBehaviour {
	public bool useEveryPlay;
	public Action isEveryplaySupported;
	public static GlobalPluginStates inst;
	// Use this for initialization
	void Awake () {
		if (inst == null) {
			inst = this;
		}
	
	}

	void Start(){
		Everyplay.ReadyForRecording += ReadyorEverplay;
		Everyplay.SetDisableSingleCoreDevices(true);
		Everyplay.SetMaxRecordingMinutesLength(3);
	}

	void OnDestroy(){
		// Unsubscribing stops the static event from calling into a destroyed component.
		Everyplay.ReadyForRecording -= ReadyorEverplay;
	}

	public void ReadyorEverplay(bool _ready){
		Debug.Log("Ready for recording: " + _ready);
		if(_ready){
			// Only a true ready signal updates this flag.
			useEveryPlay = Everyplay.IsSupported();
			if(isEveryplaySupported!=null){
				isEveryplaySupported();
			}
		}
	}
	// Update is called once per frame
	void Update () {
	
	}
}
