using UnityEngine;

public class KeepUnderCameraBottom : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		// Screen point (0,0) is the bottom-left corner, so its world y is the bottom edge of the
		// view. This is read once, at Start.
		Vector3 worldPos = Camera.main.ScreenToWorldPoint(Vector3.zero);
		transform.position = new Vector3 (0f, worldPos.y, transform.position.z);
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

}
