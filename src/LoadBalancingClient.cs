using UnityEngine;
using ExitGames.Client.Photon;

/// <summary>
/// Empty component; it has no effect at runtime.
/// </summary>
public class LoadBalancingClient : MonoBehaviour
{


    // Use this for initialization
	void Start ()
    {
	
	}
	

	// Update is called once per frame
	void Update ()
    {
	
	}

}
