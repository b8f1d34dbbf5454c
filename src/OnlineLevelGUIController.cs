/*
 * Drives the waiting overlay of an online level. Start subscribes to the puzzle-received event of
 * the network adapter found under the grandparent object, then polls the Google Play room status
 * every 0.3 seconds to set the text and download progress. When the puzzle arrives the loop ends
 * and the overlay fades out, and RoomIsReady fades it too once the room is full. OnDestroy finds
 * the adapter the same way to unsubscribe.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OnlineLevelGUIController : MonoBehaviour {

    public Text waitingText;
    public GameObject waitingGO;
    public Image loadingProgressImage;
    public OnlineLevelManager_GP gp_Online;


    bool waitingStart = true;
	void Start () {
        // Assumes this object sits two levels below the object holding the adapter;
        // GetComponentInChildren takes the first match.
        var net = transform.parent.parent.gameObject.GetComponentInChildren<INetworkAdapter>();
        net.OnOnlineLevelPuzzleReceived += OnPuzzleTransmitted;

        StartCoroutine(CheckLevelPreparationState());
    }

    public void RoomIsReady(LevelRoomUpdateParams _params)
    {
        if(_params.currentPlayersCount == _params.maxPlayers)
        {
            waitingText.text = "loading puzzle";
            StartCoroutine(SwitchObjectOff(1f, waitingGO, 1f));
        }
    }

    public IEnumerator CheckLevelPreparationState()
    {
        waitingStart = true;
        while (waitingStart)
        {
            if(SA_Singleton<GooglePlayRTM>.Instance.currentRoom.status == GP_RTM_RoomStatus.ROOM_STATUS_INVITING)
            {
                waitingText.text = "Waiting for other player...";
            }

            if (SA_Singleton<GooglePlayRTM>.Instance.currentRoom.status == GP_RTM_RoomStatus.ROOM_STATUS_ACTIVE)
            {
                waitingText.text = "Downloading puzzle...";
                // Both counts are converted to float before dividing, e.g. packNum 3 of packMax 12
                // fills a quarter of the image.
                loadingProgressImage.fillAmount = System.Convert.ToSingle(gp_Online.packNum) / System.Convert.ToSingle(gp_Online.packMax);
            }

            yield return new WaitForSeconds(0.3f);
        }

        // Reached only after OnPuzzleTransmitted clears waitingStart, noticed up to 0.3 seconds
        // later.
        StartCoroutine(SwitchObjectOff(1f, waitingGO, 1f));
    }

    public void OnPuzzleTransmitted(byte[] _bData)
    {
        // The payload is not used here; only its arrival ends the polling loop.
        waitingStart = false;
    }

    public IEnumerator SwitchObjectOff(float _d, GameObject _GO,float _t)
    {
        yield return new WaitForSeconds(_d);
        // Alpha falls one step per physics tick, reaching 0 from 1 in about _t seconds; with
        // fixedDeltaTime 0.02 and _t 1, each step is 0.02 over 50 ticks. _GO needs a CanvasGroup.
        float _step = Time.fixedDeltaTime / _t;
        var _canvasGroup = _GO.GetComponent<CanvasGroup>();
        while (_canvasGroup.alpha > 0f)
        {
            _canvasGroup.alpha -= _step;
            yield return new WaitForFixedUpdate();
        }
        _GO.SetActive(false);
    }

    private void OnDestroy()
    {
        var net = transform.parent.parent.gameObject.GetComponentInChildren<INetworkAdapter>();
        net.OnOnlineLevelPuzzleReceived -= OnPuzzleTransmitted;

    }

    // Update is called once per frame
    void Update () {
		
	}
}
