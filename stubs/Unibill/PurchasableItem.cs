// Stand-in for Unibill's PurchasableItem: one product of the store, with its price in the player's currency and the receipt of its last purchase.
public class PurchasableItem
{
	public string Id { get; private set; }
	public string name { get; private set; }
	public string localizedDescription { get; private set; }
	public decimal localizedPrice { get; private set; }
	public string localizedPriceString { get; private set; }
	public string isoCurrencySymbol { get; private set; }
	public decimal priceInLocalCurrency { get; private set; }
	public string receipt { get; internal set; }

	internal PurchasableItem(string id, string name, string description, decimal price, string currency, string priceString)
	{
		Id = id;
		this.name = name;
		localizedDescription = description;
		localizedPrice = price;
		priceInLocalCurrency = price;
		isoCurrencySymbol = currency;
		localizedPriceString = priceString;
		receipt = string.Empty;
	}

	public override string ToString()
	{
		return Id + " (" + name + ", " + localizedPriceString + ")";
	}
}
