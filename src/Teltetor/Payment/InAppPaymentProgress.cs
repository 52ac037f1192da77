namespace Teltetor.Payment
{
	/// <summary>
	/// Where the in-app payment is: idle, waiting for the product list, or waiting for a purchase.
	/// </summary>
	public enum InAppPaymentProgress
	{
		/// <summary>
		/// Idle
		/// </summary>
		Nop,
		/// <summary>
		/// Getting the product list
		/// </summary>
		Prepare,
		/// <summary>
		/// Product list received
		/// </summary>
		Completed,
		/// <summary>
		/// A purchase is in progress
		/// </summary>
		Request,
	}
}
