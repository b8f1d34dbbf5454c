/// <summary>
/// Silver currency contract to read the balance, check an amount, and buy, add or remove silver.
/// </summary>
public interface IHubShop {
    int GetSilver();
    bool IsAmountAvailable(int _amount);

    void BuySilver();
    void AddSilver(int _amount);

    void RemoveSilver(int _amount);
}
