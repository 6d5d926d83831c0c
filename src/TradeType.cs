/// <summary>
/// Tells a buy from a sell.
/// </summary>
public enum TradeType
{
    Buy,
    Sell
}
