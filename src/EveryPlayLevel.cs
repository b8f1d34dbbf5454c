/*
 * Records gameplay with Everyplay while the player opts in, and when the level finishes it tags
 * the video with time and points, captures a thumbnail, shows it on screen and stops recording
 * after a delay. Start subscribes OnFinish to the level statistics event; OnFinish starts
 * FinishLevelCoroutine only while recording.
 */
using UnityEngine;
using System.Collections;



public class EveryPlayLevel : MonoBehaviour {

	public float afterFinishDelay;
	public Texture2D _text;
	public UnityEngine.UI.RawImage thumbImage;
	bool tReady;
	// Use this for initialization
	void Start () {

		// The statistics component is found by going up two parents and searching everything below
		// that ancestor, so this object must sit two levels under the level's root.
		ILevelStatistics<IPuzzleElement> _levStats = gameObject.transform.parent.parent.gameObject.GetComponentInChildren<ILevelStatistics<IPuzzleElement>>();
		_levStats.finishLevel += OnFinish; 

		// Caps each recording at one minute.
		Everyplay.SetMaxRecordingMinutesLength(1);
		if(HubUserInfoManager.inst.userData.useEverplay)
		{
		    Debug.Log("Recording supported: " + Everyplay.IsRecordingSupported());
			Debug.Log("RUser opted everplay: " + HubUserInfoManager.inst.userData.useEverplay);
			Everyplay.StartRecording();
		}
	}
     
    void ReadyToRecord(bool _ready)
	{
		Debug.Log("Ready to record: " +_ready);
		Everyplay.StartRecording();
	}
	
	void OnFinish(FinishLevelResults _results)
	{
		Everyplay.SetMetadata(new System.Collections.Generic.Dictionary<string, object>
		{
			{ "time", _results.usedTime },
			{ "points", _results.totalPoints }
		});

		// When no recording is running, no thumbnail is taken and no stop is issued.
		if( Everyplay.IsRecording())
		StartCoroutine(FinishLevelCoroutine());
	}

	public IEnumerator FinishLevelCoroutine () {

		// Full-screen RGB24 texture without mipmaps, used as the thumbnail target.
		_text = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);

	    _text.name = "everplayTexture";
		Everyplay.SetThumbnailTargetTexture(_text);
		// The short waits give the thumbnail time to be written before the texture is shown.
		yield return new WaitForSeconds(0.1f);
		Everyplay.TakeThumbnail();

		yield return new WaitForSeconds(0.1f);

		AlternativeThumbnail();
		// Recording continues for afterFinishDelay seconds after the thumbnail is shown.
		yield return new WaitForSeconds(afterFinishDelay);
		Everyplay.StopRecording();
	}

	public void ShowEveryPlay()
	{
		Debug.Log("Showing everyplay");
		Everyplay.ShowSharingModal();
	}

	void ThumbnailIsReady(Texture2D _texture, bool _isPortrait)
	{
		tReady = true;
		Debug.Log("Thumbnail READY!");
        thumbImage.gameObject.SetActive(true);
		thumbImage.texture = _texture;
	}

	public void AlternativeThumbnail()
	{
		Debug.Log("Alternative Thumbnail READY!");
        thumbImage.gameObject.SetActive(true);
		thumbImage.texture = _text;
		var _rTrans= thumbImage.transform.parent.gameObject.GetComponent<RectTransform>();
		// Sizes the thumbnail's parent to a third of the screen, e.g. 1920x1080 gives 640x360.
		_rTrans.sizeDelta = new Vector2(Screen.width/3f,Screen.height/3f);
	}

    void Update () {
        	
	}

    void OnDestroy()
	{
	}
}
