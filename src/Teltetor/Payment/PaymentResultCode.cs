namespace Teltetor.Payment
{
	/// <summary>
	/// How a purchase request ended.
	/// </summary>
	public enum PaymentResultCode
	{
		/// <summary>
		/// Completed (recorded by the server)
		/// </summary>
		Successful,
		/// <summary>
		/// Cancelled by the user
		/// </summary>
		Canceled,
		/// <summary>
		/// Purchase failed
		/// </summary>
		PurchaseFailed,
		/// <summary>
		/// Payments unavailable
		/// </summary>
		FailedMakePayment,
		/// <summary>
		/// Waiting for the product list
		/// </summary>
		WaitProductList,
		/// <summary>
		/// Another purchase is in progress
		/// </summary>
		InPurchaseRequest,
		/// <summary>
		/// Parameter error
		/// </summary>
		ParameterError,
	}
}
