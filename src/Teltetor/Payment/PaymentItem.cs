using System;

namespace Teltetor.Payment
{
	/// <summary>
	/// A product of the ruby shop: the store's item, with the amounts, flags and texts of the
	/// billing master set by InAppPayment.GetAllProducts.
	/// </summary>
	public class PaymentItem
	{
		/// <summary>
		/// Product id
		/// </summary>
		public string productId;

		/// <summary>
		/// The store's price for display (e.g. $0.99)
		/// </summary>
		public string formattedPriceString;

		/// <summary>
		/// Rubies
		/// </summary>
		public int amount;

		/// <summary>
		/// Bonus rubies
		/// </summary>
		public int bonusAmount;

		public bool sale;
		public bool goodValue;
		public bool popular;

		/// <summary>
		/// Id of the base product of a sale item
		/// </summary>
		public string originalProductId;

		public string messageId;
		public string title;
		public string description;

		/// <summary>
		/// The store's item
		/// </summary>
		public PurchasableItem original;

		private PaymentItem originalProductCache;

		public PaymentItem(PurchasableItem item)
		{
			this.original = item;
			this.productId = item.Id;
			this.formattedPriceString = item.localizedPriceString;
			this.title = item.name;
			this.description = item.localizedDescription;
		}

		/// <summary>
		/// The product a sale item is based on, from the store's list with its amount from the
		/// billing master. Null when there is none; the base product may be hidden from the shop.
		/// </summary>
		public PaymentItem originalProduct
		{
			get
			{
				if (originalProductCache != null || string.IsNullOrEmpty(originalProductId))
				{
					return originalProductCache;
				}
				var item = Array.Find(Unibiller.AllPurchasableItems, (PurchasableItem one) => one.Id == originalProductId);
				if (item == null)
				{
					return null;
				}
				originalProductCache = new PaymentItem(item);
				if (DravaLin.HBillingItemData.list != null)
				{
					var billingItem = DravaLin.HBillingItemData.Find(originalProductId);
					if (billingItem != null)
					{
						originalProductCache.amount = billingItem.amount;
						originalProductCache.bonusAmount = billingItem.bonusAmount;
					}
				}
				return originalProductCache;
			}
		}

		/// <summary>
		/// How much less a ruby costs than in the original product, in percent: a lower price or
		/// more rubies for it. 0 when there is no original product to compare with.
		/// </summary>
		public int saleRate
		{
			get
			{
				var baseProduct = originalProduct;
				if (baseProduct == null || amount <= 0 || baseProduct.amount <= 0 || baseProduct.original.localizedPrice <= 0)
				{
					return 0;
				}
				decimal unitPrice = original.localizedPrice / amount;
				decimal baseUnitPrice = baseProduct.original.localizedPrice / baseProduct.amount;
				return (int)Math.Round((1m - unitPrice / baseUnitPrice) * 100m);
			}
		}

		public override string ToString()
		{
			return "PaymentItem productId:" + productId + " amount:" + amount + " bonusAmount:" + bonusAmount + " price:" + formattedPriceString
				+ " sale:" + sale + " originalProductId:" + originalProductId + " title:" + title;
		}
	}
}
