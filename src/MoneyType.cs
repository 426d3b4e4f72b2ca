/// <summary>
/// Currencies a price can be paid in; file columns store them as integers.
/// </summary>
public enum MoneyType
{
	Coin,
	Gem
}
