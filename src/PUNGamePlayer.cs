/*
 * Reads the Photon player count on demand. Setting refreshState, from the inspector or from
 * another script, makes the next Update clear the flag and copy PhotonNetwork.countOfPlayers into
 * playersNum.
 */
using UnityEngine;
using System.Collections.Generic;



public class PUNGamePlayer : MonoBehaviour
{
    public int playersNum;

    public bool refreshState;


    public List<string> roomsList = new List<string>();


    public void Awake()
    {


    }

    private void Start()
    { 
    }


    public void ConnecttoPhoton(string _playerName)
    {
      
    }



    public void RefreshData()
    {
        playersNum = PhotonNetwork.countOfPlayers;
    }



    // Update is called once per frame
    void Update()
    {
        if (refreshState)
        {
            refreshState = false;
            RefreshData();
        }
    }
}
