/// <summary>
/// Billing contract for showing the shop, buying and consuming items by ID, and reporting purchase
/// outcomes.
/// </summary>
public interface IHubBilling
{
    void ShowShop();
    void PurchaseItem(string _itemID);
    void SuccsesPurchase();
    void FailPurchase();
    void ConsumeProduct(string _itemID);
}
