/// <summary>
/// How the shop shows a sale.
/// </summary>
public static class HShopData
{
	public enum SaleType
	{
		Increase,
		DiscountType1,
		DiscountType2,
	}

	/// <summary>
	/// The current sale's kind.
	/// </summary>
	public static SaleType saleType = SaleType.Increase;
}
