using System;
using System.Collections.Generic;

namespace Teltetor.Payment
{
	/// <summary>
	/// アプリ内課金: the store's product list, a purchase, and resending an unreported one.
	/// </summary>
	public interface IAppPayment
	{
		/// <summary>
		/// プロダクト一覧を取得し、完了時にcompleteCallbackを呼ぶ
		/// </summary>
		void Initialize(Action completeCallback);

		/// <summary>
		/// 表示するプロダクト一覧（値段順）
		/// </summary>
		List<PaymentItem> GetAllProducts();

		PaymentItem GetProductDetail(string productIdentifier);

		void PurchaseProduct(string productIdentifier, Action<PaymentResult> completeCallback);

		/// <summary>
		/// サーバへ未反映の購入を送り直す
		/// </summary>
		void Recovery(Action onCompleted);
	}
}
