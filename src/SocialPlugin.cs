/*
 * Records an analytics custom event named ShareInfo whose shareType value tells which network the
 * player shared to.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;

  public class SocialPlugin : MonoBehaviour {
  	
		public void TwitterShare()
		{
		    Analytics.CustomEvent("ShareInfo", new Dictionary<string, object>
		    {
		      { "shareType", "twitter" }
		    });
		}
		public void FacebookShare()
		{
				Analytics.CustomEvent("ShareInfo", new Dictionary<string, object>
		    {
		      { "shareType", "facebook" }
		    });
		}

}
