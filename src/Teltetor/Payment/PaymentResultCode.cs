namespace Teltetor.Payment
{
	/// <summary>
	/// How a purchase request ended.
	/// </summary>
	public enum PaymentResultCode
	{
		/// <summary>
		/// 購入完了（サーバへの反映済み）
		/// </summary>
		Successful,
		/// <summary>
		/// ユーザーによるキャンセル
		/// </summary>
		Canceled,
		/// <summary>
		/// 購入失敗
		/// </summary>
		PurchaseFailed,
		/// <summary>
		/// 課金できない状態
		/// </summary>
		FailedMakePayment,
		/// <summary>
		/// プロダクト一覧の取得待ち
		/// </summary>
		WaitProductList,
		/// <summary>
		/// 別の購入リクエスト中
		/// </summary>
		InPurchaseRequest,
		/// <summary>
		/// パラメータエラー
		/// </summary>
		ParameterError,
	}
}
