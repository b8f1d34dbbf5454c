using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Polls the current room status and shows the matching text; unknown statuses fall back to
/// defaultText.
/// </summary>
public class GP_RTM_RoomState_Text : MonoBehaviour {

	//  connect this field with your text object to get known ablout room connecting/
	//  waiting/not active states.
	public Text infoText; 





	//  You can change default returning strings in this fields
	[Multiline]
	public string defaultText;

	[Multiline]
	public string connectingToRoomText;

	[Multiline]
	public string invitingText;

	[Multiline]
	public string automatchingText;

	[Multiline]
	public string activeText;



	//  This value defines how ofter plugin should refresh text state.
	public float updateRate = 1f;


	// Use this for initialization
	void OnEnable () {
		// Unity stops the coroutine when the object is disabled, so re-enabling starts a single
		// fresh loop.
		StartCoroutine ( RoomStateCheckRoutine() );
	}

	public IEnumerator RoomStateCheckRoutine() {
		while(true) {

			switch( GooglePlayRTM.Instance.currentRoom.status ) {

				case GP_RTM_RoomStatus.ROOM_STATUS_CONNECTING:
					infoText.text = connectingToRoomText;
					break;

				case GP_RTM_RoomStatus.ROOM_STATUS_INVITING:
					infoText.text = invitingText;
					break;

				case GP_RTM_RoomStatus.ROOM_STATUS_AUTO_MATCHING:
					infoText.text = automatchingText;
					break;

				case GP_RTM_RoomStatus.ROOM_STATUS_ACTIVE:
					infoText.text = activeText;
					break;

				default:
					infoText.text = defaultText;
					break;
			}
			yield return new WaitForSeconds (updateRate);
		}
	}
	// Update is called once per frame
	void Update () {
	
	}

}
