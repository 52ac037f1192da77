namespace Teltetor.Payment
{
	/// <summary>
	/// Where the in-app payment is: idle, waiting for the product list, or waiting for a purchase.
	/// </summary>
	public enum InAppPaymentProgress
	{
		/// <summary>
		/// 待機中
		/// </summary>
		Nop,
		/// <summary>
		/// プロダクト一覧の取得中
		/// </summary>
		Prepare,
		/// <summary>
		/// プロダクト一覧の取得完了
		/// </summary>
		Completed,
		/// <summary>
		/// 購入リクエスト中
		/// </summary>
		Request,
	}
}
