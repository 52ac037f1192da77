/// <summary>
/// What a price is paid in: coins or jewels (rubies).
/// </summary>
public enum Currency
{
	Coin = 0,
	Jewel = 1,
}
