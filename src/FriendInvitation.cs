/*
 * Opens a platform app-invite dialog and reports its outcome. SendInvitation builds the invite,
 * subscribes to the controller's static sent event and then starts the dialog. The handler logs
 * the result, records an analytics event on success, and then unsubscribes itself.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;
 
public class FriendInvitation : MonoBehaviour {

	void Start(){
				
	}	

	public void SendInvitation(){
		GP_AppInviteBuilder invite_builder = new GP_AppInviteBuilder("Invitation for the Hub");		
		invite_builder.SetMessage("Let's play Hub puzzles together");
		invite_builder.SetDeepLink("https://play.google.com/store/apps/details?id=com.melvavex.hub1");
		invite_builder.SetCallToActionText("Invite friend");
		GP_AppInvitesController.ActionAppInvitesSent += HandleActionAppInvitesSent;
		SA_Singleton<GP_AppInvitesController>.Instance.StartInvitationDialog(invite_builder);
	}

	private void HandleActionAppInvitesSent(GP_SendAppInvitesResult res) 
	{
		if(res.IsSucceeded)  {
			Debug.Log("Invitation was sent to " + res.InvitationIds.Length + " people");
			Analytics.CustomEvent("finishLevel", new Dictionary<string, object>
				{
					{ "action", "invitationSent" }			
				});
		} else {
			Debug.Log("App invite failed" + res.Message);
		}
		// Removing the handler on both outcomes keeps a later SendInvitation from adding a second
		// live subscription.
		GP_AppInvitesController.ActionAppInvitesSent -= HandleActionAppInvitesSent;
	}
	void Update () {
	}
}
