namespace Teltetor.Payment
{
	/// <summary>
	/// The answer to a purchase request: its code, and a message or the product bought.
	/// </summary>
	public class PaymentResult
	{
		public PaymentResult(PaymentResultCode resultCode, string message)
		{
			this.ResultCode = resultCode;
			this.Message = message;
		}

		public PaymentResult(PaymentResultCode resultCode, PaymentItem product)
		{
			this.ResultCode = resultCode;
			this.Message = string.Empty;
			this.Product = product;
		}

		/// <summary>
		/// Result code
		/// </summary>
		public PaymentResultCode ResultCode { get; private set; }

		/// <summary>
		/// Message
		/// </summary>
		public string Message { get; private set; }

		/// <summary>
		/// The product bought; only when completed
		/// </summary>
		public PaymentItem Product { get; private set; }

		/// <summary>
		/// Whether the purchase completed
		/// </summary>
		public bool IsSuccessful
		{
			get { return this.ResultCode == PaymentResultCode.Successful; }
		}

		public override string ToString()
		{
			return "PaymentResult code:" + this.ResultCode + " message:" + this.Message;
		}
	}
}
