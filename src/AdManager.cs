/*
 * Manages ads as a MonoBehaviour that publishes itself through a static field in Awake, then in
 * Start requests an AdMob interstitial and shows an AdMob banner. Banner and interstitial calls
 * take an AdsNet value and branch on it per network. Showing an interstitial depends on a shared
 * readiness flag, which the loaded and opened/finished callbacks switch on and off. After an
 * interstitial is shown, the next load is scheduled with Invoke by method name. The (sender,
 * EventArgs) handlers only print which ad event arrived.
 */
using UnityEngine;
using UnityEngine.UI;



public class AdManager : MonoBehaviour
{
    private const string MY_BANNERS_AD_UNIT_ID = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
	private const string MY_INTERSTISIALS_AD_UNIT_ID = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX"; 
	
	/// <summary>
	/// Assigned in Awake, so when several AdManager instances exist, the last one to wake up is the
	/// one stored here.
	/// </summary>
	public static AdManager adManager;
	
	public string BannersUnityId;

	/// <summary>
	/// Joins the loaded scene's name and this object's name, e.g. scene "Menu" and object "Ads"
	/// give "Menu_Ads".
	/// </summary>
	public string sceneBannerId
	{
		get
		{
			return Application.loadedLevelName + "_" + gameObject.name;
		}
	}

    /// <summary>
    /// Only OnAdMobInterstisialsLoaded and OnInterstisialsLoaded set this to true, and only
    /// OnAdMobInterstisialsOpen and OnInterstisialsFinish set it to false; ShowInterstitial reads
    /// it.
    /// </summary>
    bool IsInterstisialsAdReady;
    
	public Text testLog;
	public bool test = false;
	public TextAnchor anchor = TextAnchor.LowerCenter;

    /// <summary>
    /// Awake runs before any Start, so other scripts can use adManager from their own Start.
    /// </summary>
    void Awake(){

        adManager = this;

         }
    
	void Start(){

        // The interstitial load is requested before the banner, so it has the most time to become
        // ready.
        LoadAdMobInterstitialAd();
        ShowBanner (AdsNet.AdMob);
		}

    public void ShowBanner(AdsNet adsNet)
    {
        switch (adsNet)
        {
            case AdsNet.AdMob:

                break;

            case AdsNet.Tapjoy:
              
                break;

            case AdsNet.iAd:
                break;
        }
    }

    
    public void RequestBanner(AdsNet adsNet)
    {
        switch (adsNet)
        {
            case AdsNet.AdMob:
                break;

            case AdsNet.Tapjoy:
               
                break;

            case AdsNet.iAd:
                break;
        }
        
    }
    
    public void RequestInterstitial(AdsNet adsNet)
    {
        switch (adsNet)
        {
            case AdsNet.iAd:
                break;
            case AdsNet.Tapjoy:
               
                break;
        }
    }

    public void HideBanner()
    {
    }

    public void HideBanner(AdsNet adsNet)
    {
        switch (adsNet)
        {
            case AdsNet.iAd:
                break;
            
            case AdsNet.Tapjoy:
              
                break;
        }
    }

    
    public void ShowBanner()
    {
    }

    
    public void ShowAdMobInterstitial()
    {
        ShowInterstitial(AdsNet.AdMob);
    }

    /// <summary>
    /// Each network gets its own branch; an unmatched AdsNet value falls through the switch and
    /// does nothing.
    /// </summary>
    public void ShowInterstitial(AdsNet adsNet)
    {
        switch (adsNet)
        {
            case AdsNet.iAd:
                Debug.Log("Show interstitial");
                if (IsInterstisialsAdReady)
                {
                    // Invoke looks the method up by its string name, so renaming
                    // LoadNewInterstitial also means updating this string, which the compiler does
                    // not check.
                    Invoke("LoadNewInterstitial", 10f);
                }
                else if (!IsInterstisialsAdReady)
                {
                }
                break;

            case AdsNet.AdMob:

                if (IsInterstisialsAdReady)
                {
                    ShowAdMobInterstitialAd();
                    // The flag stays true here until the open callback clears it; three seconds
                    // later the next AdMob interstitial is requested.
                    Invoke("LoadAdMobInterstitialAd", 3f);
                }
                else
                {
                }
                break;

			case AdsNet.Upsight:

                break;

            case AdsNet.Tapjoy:
               
                break;
        }
      
    }

    public void LoadAdMobInterstitialAd()
    {
     
    }

    void ShowAdMobInterstitialAd()
    {

    }

    void OnAdMobInterstisialsLoaded()
    {
        IsInterstisialsAdReady = true;
    }

    void OnAdMobInterstisialsOpen()
    {
        IsInterstisialsAdReady = false;
    }

    /// <summary>
    /// Runs from the 10-second Invoke in the iAd branch of ShowInterstitial and requests a fresh
    /// interstitial.
    /// </summary>
    public void LoadNewInterstitial()
    {
        RequestInterstitial(AdsNet.iAd);
    }
    
    /// <summary>
    /// These handlers match the (object, EventArgs) event signature, so they can be subscribed to
    /// events; each one only prints its event name.
    /// </summary>
    public void HandleAdLoaded(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdLoaded event received.");
    }
    
    public void HandleAdOpened(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdOpened event received");
    }
    
    void HandleAdClosing(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdClosing event received");
    }
    
    public void HandleAdClosed(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdClosed event received");
    }
    
    public void HandleAdLeftApplication(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdLeftApplication event received");
    }

    public void HandleInterstitialLoaded(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialLoaded event received.");
        
    }
    
    public void HandleInterstitialOpened(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialOpened event received");
    }
    
    void HandleInterstitialClosing(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialClosing event received");
    }
    
    public void HandleInterstitialClosed(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialClosed event received");
    }
    
    public void HandleInterstitialLeftApplication(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialLeftApplication event received");
    }

   /// <summary>
   /// Shares the readiness flag with the AdMob callbacks, so a load or finish reported by either
   /// path affects the next ShowInterstitial for every network.
   /// </summary>
   void OnInterstisialsLoaded()
    {
        MonoBehaviour.print("ist loaded");
        IsInterstisialsAdReady = true;
    }

    void OnInterstisialsFinish()
    {
		MonoBehaviour.print("is not loaded");
		IsInterstisialsAdReady = false;
    }



    
}
