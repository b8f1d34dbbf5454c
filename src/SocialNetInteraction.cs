/*
 * Holds data for social posts (two messages, a share image and a log label) and exposes one
 * instance through a static field. The posting methods come as overloads for each platform and
 * network, taking nothing, a message, or a message with an image.
 */
using UnityEngine;
using System.Collections.Generic;

  public class SocialNetInteraction : MonoBehaviour {
  	private Dictionary<string, string[]> FeedProperties = new Dictionary<string, string[]>();
  	public string message1;
  	public string message2;
  	public UnityEngine.UI.Text logLbl;
  	public Texture2D shareImg;

  	public static SocialNetInteraction si;

  	void Awake(){
  		
  	}

  	// Use this for initialization
  	void Start () {


  		// Set in Start, so the static instance is null until this object's Start has run.
  		si = this;
  	}

		public void PostToIOSFB()
		{	
		}

		public void PostToIOSTwitter()
		{	
		}

		public void PostToAndroidFB()
		{	
		}

		public void PostToAndroidTwitter()
		{	
		}




		public void PostToAndroidFB(string msg)
		{	
		}

		public void PostToIOSTwitter(string msg)
		{	
		}

		public void PostToIOSFB(string msg)
		{	
		}

		public void PostToAndroidFB(string msg, Texture2D imagetoshare)
		{	
		}

		public void PostToAndroidTwitter(string msg, Texture2D imagetoshare)
		{	
		}

		public void PostToIOSFB(string msg, Texture2D imagetoshare)
		{	

		}

		public void PostToIOSTwitter(string msg, Texture2D imagetoshare)
		{	

		}

		private void OnPostFailed()
		{
			
		}

		private void OnPostSuccses()
		{
		
		}
	// Update is called once per frame
  	void Update () {
  	
  	}


}
