/*
 * Sends two purchase requests to the billing service picked up in Start, and logs a custom
 * analytics event with its own action value before each request.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class BillingAdapter : MonoBehaviour
{
    public IHubBilling billingService;

    void Start()
    {
        // The purchase methods use this field, so they must not be called before Start has run.
        billingService = HubGoogleBillingManager.inst;
    }

    public void Buy1000Coins()
    {
        Analytics.CustomEvent("finishLevel", new Dictionary<string, object>{ {"action", "monrqst"} });
        Debug.Log("requesting 1000 coins");
        billingService.PurchaseItem("1000_coins");
    }

    public void BuyNoAds()
    {
        Analytics.CustomEvent("finishLevel", new Dictionary<string, object> { { "action", "noadrqst" } });
        billingService.PurchaseItem("hub_no_ads");
    }

    void Update()
    {
    }
}
