/*
 * Connects to Google Play billing through AndroidInAppPurchaseManager and applies purchases to
 * HubUserInfoManager's user data. Start waits two seconds and then calls InitializeBilling, which
 * registers both product IDs, hooks the purchase, consume and setup events, and loads the store.
 * After setup succeeds, product details are requested, and once they arrive UpdateStoreData
 * replays owned items and _isInited becomes true. PurchaseItem starts a purchase, and
 * OnProductPurchased credits it and saves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HubGoogleBillingManager : MonoBehaviour, IHubBilling
{
	public const string coins_1000_ID = "1000_coins";
	public const string noAdsID = "hub_no_ads";


	public int coinsAmount = 1000;

	/// <summary>
	/// Becomes true only after both billing setup and product retrieval succeed.
	/// </summary>
	public bool _isInited;

	static Dictionary<string, int> di;

	public static HubGoogleBillingManager inst;

	private void Awake()
	{
		// The first instance to wake keeps the static reference, and later instances do not
		// replace it.
		if (inst == null) 
		{
			inst = this;
		}
	}

	public IEnumerator Start()
	{
		yield return new WaitForSeconds(2f);
		InitializeBilling (); 
	}

    public void InitializeBilling()
    {
		AndroidInAppPurchaseManager.instance.AddProduct(coins_1000_ID); 
		AndroidInAppPurchaseManager.instance.AddProduct(noAdsID); 

		// Calling this more than once would subscribe these handlers again, so each event would
		// then fire them twice.
		AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
		AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
		AndroidInAppPurchaseManager.Instance.LoadStore();

    }

    public void ShowShop()
    {
    }

    public void PurchaseItem(string _itemID)
    {
		Debug.Log ("Purchasing: " + _itemID);
		AndroidInAppPurchaseManager.Instance.Purchase (_itemID);
    }

    public void SuccsesPurchase()
    {
    }

    public void FailPurchase()
    {
    }

    public void ConsumeProduct(string _itemID)
    {
    }


	private void OnProductPurchased(BillingResult result) 
	{
		if (result.isSuccess) 
		{
			OnProcessingPurchasedProduct (result.purchase);

		} 
		else 
		{
			// A failed purchase shows a native dialog with the response code and message, and no
			// user data changes.
			AndroidMessage.Create ("Product Purchase Failed", result.response.ToString ()+ " " + result.message);
		}
	
		Debug.Log ("Purchased Responce: " + result.response.ToString () + " " + result.message);
	}

	void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase) 
	{
		switch (purchase.SKU) 
		{
		// Coins are consumable: the player gets coinsAmount silver, and the purchase is consumed
		// so it can be bought again.
		case coins_1000_ID:
			HubUserInfoManager.inst.userData._silver += coinsAmount; 
			AndroidInAppPurchaseManager.Instance.Consume (purchase.SKU);
			break;

		case noAdsID:
			HubUserInfoManager.inst.userData.noAds = true; 
			break;

		default:
			break;
		}

		// Runs after every successful purchase, including ones with an unrecognized SKU.
		HubUserInfoManager.inst.SaveUserData ();
	}

	static void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase) 
	{

	}

	void OnProductConsumed(BillingResult result) 
	{
		if (result.isSuccess) 
		{
			OnProcessingConsumeProduct (result.purchase);
		} 
		else 
		{
			AndroidMessage.Create ("Product Cousume Failed", result.response.ToString ()+ " " + result.message);
		}

		Debug.Log ("Cousume Responce: " + result.response.ToString () + " " + result.message);
	}

	private void OnBillingConnected(BillingResult result) 
	{
		// Unsubscribes first so that this handler runs only once per InitializeBilling call.
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
		if (result.isSuccess) 
		{
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
			AndroidInAppPurchaseManager.Instance.RetrieveProducDetails ();
		} 

		Debug.Log ("Billing Connection Responce: " + result.response.ToString () + " " + result.message + " isSuccess" + result.isSuccess);
	}

	private void OnRetrieveProductsFinised(BillingResult result) 
	{
		// Like the setup handler, this detaches itself before it handles the result.
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;

		if (result.isSuccess) 
		{
			UpdateStoreData();
			_isInited = true;

		} 
	}

	static void UpdateStoreData() 
	{
		foreach(GoogleProductTemplate tpl in AndroidInAppPurchaseManager.instance.Inventory.Products) 
		{

			Debug.Log ("Loaded product: " + tpl.Title);
		}

		// A coin purchase still owned from an earlier session is only consumed here; its silver is
		// credited only by OnProcessingPurchasedProduct.
		if (AndroidInAppPurchaseManager.instance.Inventory.IsProductPurchased (coins_1000_ID))
		{
			AndroidInAppPurchaseManager.Instance.Consume (coins_1000_ID);
		}

		// noAds is non-consumable, so if the inventory still shows it, the flag is restored and
		// saved.
		if ( AndroidInAppPurchaseManager.instance.Inventory.IsProductPurchased (noAdsID))
		{
			HubUserInfoManager.inst.userData.noAds = true;
			HubUserInfoManager.inst.SaveUserData ();
		}
	}

    // Update is called once per frame
    void Update()
    {
		
	}
}
