/*
 * Drives the Photon lobby screen: getting a player name, connecting, listing friends, and creating
 * or joining two-player rooms. Start connects at once when a name is stored and otherwise shows
 * the name screen; OnNameSubmitted saves the name and then connects. Photon then calls back in
 * turn: OnConnectedToMaster joins the lobby, OnJoinedLobby shows the lobby and asks about friends,
 * and OnUpdatedFriendList lists them as slots. Creating or joining any room ends in OnJoinedRoom,
 * which loads an online scene. Leaving the lobby disconnects and returns to the start scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;



public class RoomSelectionManager :Photon.PunBehaviour
{
    public Text infoLog;
    public Text numberOfRoomsText;
    public Text submitFormName;
    public Text playerNumText;


    /// <summary>
    /// List component fetched from ListGO in Start. ShowFriendGames fills it with one slot per
    /// friend.
    /// </summary>
    private IUniversalList<UniversalSlotComponent> uniList;
    public List<string> _roomNames;
    private RoomInfo[] _roomsInfo;


    public GameObject ListGO;
    public GameObject slotGO;
    public GameObject currentScreen;
    public GameObject settingGO;
    public GameObject lobbyGO;

    public string selectedRoomName = "defaultName";
    // Use this for initialization
    void Start()
    {

        // Only an exactly empty stored name counts as missing. A null name still goes on to
        // ConnectToPhoton, which then keeps the current Photon name or falls back to a guest name.
        if (CheckName())
        {
            //we have name
            submitFormName.text = HubUserInfoManager.inst.userData.playerName;
            ConnectToPhoton(HubUserInfoManager.inst.userData.playerName);
        }
        else
        {
            //enter name
            ShowNameInput();
        }

        uniList = ListGO.GetComponent<IUniversalList<UniversalSlotComponent>>();

    }

    public void ConnectToPhoton(string _playerName)
    {

        infoLog.text = "Connecting to server ... ";
        PhotonNetwork.automaticallySyncScene = true;

        if (_playerName != null)
        {
            PhotonNetwork.playerName = _playerName;
        }



        // Random.Range with int arguments excludes its upper bound, so the fallback runs from
        // "Guest1" to "Guest9998".
        if (string.IsNullOrEmpty(PhotonNetwork.playerName))
        {
            PhotonNetwork.playerName = "Guest" + Random.Range(1, 9999);
        }


        if (PhotonNetwork.connectionStateDetailed == PeerState.PeerCreated || PhotonNetwork.connectionStateDetailed == PeerState.Disconnected)
        {
            // The version must equal the one used in OnlineLevelManager.ConnectToPhoton.
            PhotonNetwork.ConnectUsingSettings("0.9");
        }
    }



    bool CheckName()
    {
        if (HubUserInfoManager.inst.userData.playerName == string.Empty)
        {
            return false;
        }
        return true;
    }




    public void ShowNameInput()
    {
        ChangeScreen(settingGO,0.3f);
        infoLog.text = "Please, choose name.";
    }


    public void ShowLobby()
    {
        ChangeScreen(lobbyGO, 0.3f);
    }








    public void OnNameSubmitted(string _playerName)
    {
        // An empty name is saved as given. ConnectToPhoton then assigns a guest name for this
        // session, and the next Start shows the name screen again.
        HubUserInfoManager.inst.userData.playerName = _playerName;
        HubUserInfoManager.inst.SaveUserData();
        submitFormName.text = HubUserInfoManager.inst.userData.playerName;

        ConnectToPhoton(HubUserInfoManager.inst.userData.playerName);
    }




    public void PrepareLobby()
    {
        RefreshRoomsInfo();
    }


    public void ShowAllRooms()
    {
    }


    public void ShowRomsWithWord(string _searchString)
    {
    }


    public void CreateNewOpenGame()
    {
        Debug.Log("CREATING NEW ROOM");
        // Only properties listed for the lobby can serve as JoinRandomRoom filters, which is how
        // JoinRandomGame finds rooms by "open". "ai" is listed but never set here.
        string[] roomPropsInLobby = { "open", "ai" };

        ExitGames.Client.Photon.Hashtable customRoomProperties = new ExitGames.Client.Photon.Hashtable() { { "open", true } };

        RoomOptions ro = new RoomOptions() { customRoomProperties = customRoomProperties, customRoomPropertiesForLobby = roomPropsInLobby, maxPlayers = 2 };
        // If the name is already taken, the call ends in OnPhotonCreateRoomFailed, which only
        // logs.
        PhotonNetwork.CreateRoom("opengame" + Random.Range(1, 9999), ro, null);
    }



    public void RefreshRoomsInfo()
    {
        Debug.Log("Player name: " + PhotonNetwork.lobby);

        Debug.Log(PhotonNetwork.playerName);
        Debug.Log(PhotonNetwork.insideLobby);
        // A guest name given at connect stays while no name is stored.
        if (!string.IsNullOrEmpty(HubUserInfoManager.inst.userData.playerName))
            PhotonNetwork.playerName = HubUserInfoManager.inst.userData.playerName;

        Debug.Log("REFRESHING ROOM LIST");

        _roomNames = new List<string>();
        _roomsInfo = PhotonNetwork.GetRoomList();

        // Starts an empty friend list when none was saved, so the count below works.
        if (HubUserInfoManager.inst.userData.userFriensd == null)
        {
            HubUserInfoManager.inst.userData.userFriensd = new List<string>();
        }
        Debug.Log("Sending friend request");

        string[] friendArr = new string[HubUserInfoManager.inst.userData.userFriensd.Count];

        // FindFriends is sent only for a non-empty list. Without friends, OnUpdatedFriendList
        // never fires and no slots are built.
        if (friendArr.Length > 0) {
            for (int i = 0; i < friendArr.Length; i++)
            {
                friendArr[i] = HubUserInfoManager.inst.userData.userFriensd[i];
            }
            PhotonNetwork.FindFriends(friendArr);
        }

    }

    public void ShowAvailableRooms()
    {
        _roomsInfo = PhotonNetwork.GetRoomList();
        for (int i = 0; i < _roomsInfo.Length; i++)
        {
            Debug.Log("roomName: " + _roomsInfo[i].name);
        }
    }


    public void ShowFriendGames()
    {
        // Names and actions are built as parallel lists. For a friend in a room, the action is
        // that room's name; "lobby" and "offline" mark entries that JoinFriendGame ignores.
        List<string> nameList = new List<string>();
        List<string> actionList = new List<string>();

        if (PhotonNetwork.Friends != null)
        {
            // Three passes set the order: friends waiting in a room first, then online friends in
            // the lobby, then offline ones. Example: A offline and B in "opengame12" give "B
            // waiting for opponent" and then "A offline", with actions "opengame12" and "offline".
            for (int i = 0; i < PhotonNetwork.Friends.Count; i++)
            {
                if (PhotonNetwork.Friends[i].IsOnline && PhotonNetwork.Friends[i].IsInRoom)
                {
                    nameList.Add(PhotonNetwork.Friends[i].Name + " waiting for opponent");
                    actionList.Add(PhotonNetwork.Friends[i].Room);
                }
            }




            for (int i = 0; i < PhotonNetwork.Friends.Count; i++)
            {
                if (PhotonNetwork.Friends[i].IsOnline && !PhotonNetwork.Friends[i].IsInRoom)
                {
                    nameList.Add(PhotonNetwork.Friends[i].Name + " in lobby");
                    actionList.Add("lobby");
                }
            }


            for (int i = 0; i < PhotonNetwork.Friends.Count; i++)
            {
                if(PhotonNetwork.Friends[i].IsOnline == false)
                {
                    nameList.Add(PhotonNetwork.Friends[i].Name + " offline");
                    actionList.Add("offline");
                }
            }

            // Nothing is built while Photon has no friend results.
            uniList.CreateSlots<string>(actionList, nameList, JoinFriendGame, slotGO);
        }

    }









    public void JoinFriendGame(string _roomName)
    {
        // Rooms created here start with "opengame" or "closegame", so their names never clash with
        // the two marker values.
        if (_roomName != "offline" && _roomName != "lobby") {
            selectedRoomName = _roomName;
            PhotonNetwork.JoinRoom(selectedRoomName);
        }
    }


    public void CreateFriendMatch()
    {
        string[] roomPropsInLobby = { "open", "ai" };

        // With "open" set to false, the room is never matched by JoinRandomGame. The other player
        // reaches it by name, for example from the friend list.
        ExitGames.Client.Photon.Hashtable customRoomProperties = new ExitGames.Client.Photon.Hashtable() { { "open", false } };

        RoomOptions ro = new RoomOptions() { customRoomProperties = customRoomProperties, customRoomPropertiesForLobby = roomPropsInLobby, maxPlayers = 2 };
        PhotonNetwork.CreateRoom("closegame" + Random.Range(1, 9999), ro, null);
    }




    public void JoinRandomGame()
    {
        ExitGames.Client.Photon.Hashtable expectedCustomRoomProperties = new ExitGames.Client.Photon.Hashtable() { { "open", true } };
        // Matches only rooms marked open that have a two-player limit. If none is found,
        // OnPhotonRandomJoinFailed opens a new room to wait in.
        PhotonNetwork.JoinRandomRoom(expectedCustomRoomProperties, 2);
    }




    public void RoomSelected(string _roomName)
    {
        selectedRoomName = _roomName;
    }


    public void JoinSelectedRoom()
    {
        PhotonNetwork.JoinRoom(selectedRoomName);
    }



    public void OnJoinedRoom()
    {
        Debug.Log("OnJoinedRoom");
        // Runs both after creating and after joining a room, so the creator loads a scene at once
        // without waiting for an opponent.
        ScenesManager.inst.LoadRandomOnlineScene();
    }


    public void OnPhotonCreateRoomFailed()
    {
        Debug.Log("OnPhotonCreateRoomFailed got called. This can happen if the room exists (even if not visible). Try another room name.");
    }

    public void OnPhotonJoinRoomFailed(object[] cause)
    {
        Debug.Log("OnPhotonJoinRoomFailed got called. This can happen if the room is not existing or full or closed.");
        infoLog.text = "Can't connect. try random gamet";
    }

    public void OnPhotonRandomJoinFailed()
    {
        Debug.Log("OnPhotonRandomJoinFailed got called. Happens if no room is available (or all full or invisible or closed). JoinrRandom filter-options can limit available rooms.");

        CreateNewOpenGame();
    }






    public void OnConnectedToPhoton()
    {
        Debug.Log("Connected to photon");
    }


    public void OnConnectedToMaster()
    {
        Debug.Log("Connected to master");
        infoLog.text = "Connected ";
        PhotonNetwork.JoinLobby();
    }

    public void OnJoinedLobby()
    {
        Debug.Log("Joined to lobby");

        // One is subtracted for the local player.
        playerNumText.text = "players online: " + (PhotonNetwork.countOfPlayers-1).ToString();

        ShowLobby();
        PrepareLobby();
    }

    public void OnFailedToConnectToPhoton(object parameters)
    {
        Debug.Log("OnFailedToConnectToPhoton. StatusCode: " + parameters + " ServerAddress: " + PhotonNetwork.ServerAddress);
    }


    public override void OnReceivedRoomListUpdate()
    {
        Debug.Log("ROOM LIST UPDATED RECEIVED");
        ShowAvailableRooms();
    }


    public override void OnUpdatedFriendList()
    {
        Debug.Log("FRIEND LIST UPDATED RECEIVED");
        ShowFriendGames();
    }



    public void ChangeScreen(GameObject _go)
    {
        StartCoroutine(SwitchToNewScreen(_go, 0.3f));
    }

    public void ChangeScreen(GameObject _go, float t)
    {
        StartCoroutine(SwitchToNewScreen(_go, t));
    }



    public IEnumerator SwitchToNewScreen(GameObject _go,float t)
    {
        // Switching to the screen already shown does nothing.
        if (currentScreen != null && _go == currentScreen)
        {
            yield break;
        }
        if (currentScreen != null)
        {
            // The current screen runs its shadow from 1 to 0 and is hidden once the shadow is no
            // longer active, polled every physics step. The new screen then runs its shadow from 0
            // to 1. Screens without a SceneElementShadow switch at once.
            SceneElementShadow shadow1 = currentScreen.GetComponent<SceneElementShadow>();

            if (shadow1 != null)
            {
                shadow1.ShowShadow(1, 0, t);
                while (shadow1.active)
                {
                    yield return new WaitForFixedUpdate();
                }
            }
            currentScreen.SetActive(false);
        }
        currentScreen = _go;
        _go.SetActive(true);

        SceneElementShadow shadow2 = _go.GetComponent<SceneElementShadow>();
        if(shadow2 != null)
        {
            shadow2.ShowShadow(0, 1, t);
            while (shadow2.active)
            {
                yield return new WaitForFixedUpdate();
            }
        }
    }



    public void AddNewFriend(string _friendName)
    {
        // Duplicate and empty names are skipped. The refresh runs either way, so Photon is asked
        // about friends again.
        if (HubUserInfoManager.inst.userData.userFriensd.Contains(_friendName) == false && _friendName != string.Empty)
        {
            HubUserInfoManager.inst.userData.userFriensd.Add(_friendName);
            HubUserInfoManager.inst.SaveUserData();
        }
        RefreshRoomsInfo();
    }


    public void LeaveLobby()
    {
        PhotonNetwork.LeaveLobby();
    }



    public void OnLeftLobby()
    {
        Debug.Log("Leaving lobby.");
        // Disconnecting leads to OnDisconnectedFromPhoton, which loads the start scene.
        PhotonNetwork.Disconnect();
    }


    public void OnDisconnectedFromPhoton()
    {
        Debug.Log("Disconnected from Photon.");
        ScenesManager.inst.LoadStartScene();
        //finally return to main menu
    }

    // Update is called once per frame
    void Update()
    {
    }
}
