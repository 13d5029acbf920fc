/// <summary>
/// States of a card menu: no card, one, two, or combining.
/// </summary>
public enum CardMenuState
{
    NoCard, OneCard, TwoCards, Combine
}
