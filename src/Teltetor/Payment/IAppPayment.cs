using System;
using System.Collections.Generic;

namespace Teltetor.Payment
{
	/// <summary>
	/// In-app payment: the store's product list, a purchase, and resending an unreported one.
	/// </summary>
	public interface IAppPayment
	{
		/// <summary>
		/// Gets the product list and calls completeCallback when done
		/// </summary>
		void Initialize(Action completeCallback);

		/// <summary>
		/// The products to show (in price order)
		/// </summary>
		List<PaymentItem> GetAllProducts();

		PaymentItem GetProductDetail(string productIdentifier);

		void PurchaseProduct(string productIdentifier, Action<PaymentResult> completeCallback);

		/// <summary>
		/// Sends again a purchase the server has not recorded
		/// </summary>
		void Recovery(Action onCompleted);
	}
}
