/// <summary>
/// An item amount offered at a price in coins or gems; isSoldOut marks a bought sale.
/// </summary>
public class ShopEntry
{
	public int itemID;
	public int amount;
	public int price;
	public MoneyType moneyType;
	public bool isSoldOut;

	public ShopEntry (int itemID, int amount, int price, MoneyType moneyType)
	{
		this.itemID = itemID;
		this.amount = amount;
		this.price = price;
		this.moneyType = moneyType;
		isSoldOut = false;
	}
}
