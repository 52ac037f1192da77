/// <summary>
/// Names of a currency in analytics events.
/// </summary>
public static class CurrencyExtension
{
	public static string ToName(this Currency currency)
	{
		return currency == Currency.Coin ? "Coin" : "Ruby";
	}

	public static string ToKPIName(this Currency currency)
	{
		return currency == Currency.Coin ? "Spent Coin" : "Spent Ruby";
	}
}
