/// <summary>
/// The kinds of money in the game: SoftCurrency (earned in play), HardCurrency (gold, Account's
/// HardCurrencyProperty), IAPCurrency (gems, Account's IapCurrencyProperty) and Money (real money
/// paid through the store).
/// </summary>
public enum CurrencyType
{
    SoftCurrency,
    HardCurrency,
    IAPCurrency,
    Money
}
