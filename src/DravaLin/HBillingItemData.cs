using System;
using System.Collections.Generic;
using DravaLin;

/// <summary>
/// ２次元マスター課金アイテムヘルパー
/// </summary>
public class HBillingItem
{
	/// <summary>
	/// 商品ID
	/// </summary>
    public string productId;

	/// <summary>
	/// 回数
	/// </summary>
    public int amount;

	/// <summary>
	/// ボーナス回数
	/// </summary>
    public int bonusAmount;

	/// <summary>
	/// 日本円
	/// </summary>
    public decimal JPY;

	/// <summary>
	/// ドル
	/// </summary>
    public decimal USD;

	/// <summary>
	/// ユーロ
	/// </summary>
    public decimal EUR;

	/// <summary>
	/// タイトルメッセージID
	/// </summary>
    public string titleMessageId;

	/// <summary>
	/// 詳細メッセージID
	/// </summary>
    public string descriptionMessageId;

	/// <summary>
	/// アイコンファイル名
	/// </summary>
    public string iconFileName;

	/// <summary>
	/// 有効
	/// </summary>
    public bool enable;

	/// <summary>
	/// セール中
	/// </summary>
    public bool sale;

	/// <summary>
	/// お得
	/// </summary>
    public bool goodValue;

	/// <summary>
	/// 人気
	/// </summary>
    public bool popular;

	/// <summary>
	/// セール中のベース商品ID
	/// </summary>
    public string originalProductId;

	/// <summary>
	/// 一番人気
	/// </summary>
	public bool topSelling;

	/// <summary>
	/// セール割合
	/// </summary>
	public int percentage;

	/// <summary>
	/// 表示用文字列
	/// </summary>
	/// <returns>The string.</returns>
	public override string ToString ()
	{
		// amount is followed by "=" but the later fields are printed without one, and bonusAmount,
		// goodValue, popular, topSelling and percentage are not printed.
		return "productId=" + productId + "\n" +
			"amount=" + amount + "\n" +
			"JPY" + JPY + "\n" +
			"USD" + USD + "\n" +
			"EUR" + EUR + "\n" +
			"titleMessageId" + titleMessageId + "\n" +
			"descriptionMessageId" + descriptionMessageId + "\n" +
			"iconFileName" + iconFileName + "\n" +
			"enable" + enable + "\n" +
			"sale" + sale + "\n" +
			"originalProductId" + originalProductId + "\n"
			;
	}
}

namespace DravaLin
{
	/// <summary>
	/// ２次元マスター課金アイテムデータ
	/// </summary>
	public class HBillingItemData : Singleton<HBillingItemData>
	{
		/// <summary>
		/// リスト
		/// </summary>
		private List<HBillingItem> _list;

		/// <summary>
		/// Private constructor so the list is only reached through the static members.
		/// </summary>
		private HBillingItemData()
		{
		}

		/// <summary>
		/// リスト
		/// </summary>
		public static List<HBillingItem> list {
			// Null until Initialize has run.
			get {return Singleton<HBillingItemData>.Instance._list;}
		}

	    /// <summary>
	    /// 指定の商品IDの取得
	    /// </summary>
	    /// <returns>課金アイテム</returns>
	    public static HBillingItem Find(string productId)
	    {
	        return Singleton<HBillingItemData>.Instance._list.Find(data => data.productId == productId);
	    }

		/// <summary>
		/// 初期化
		/// </summary>
		public static void Initialize(List<HJsonWrapperBillingItem> jsonList)
		{
			// Replaced on every call, so a null jsonList leaves an empty list rather than the old
			// one.
			Singleton<HBillingItemData>.Instance._list = new List<HBillingItem>();
			
			if (jsonList == null)
				return;

			foreach(HJsonWrapperBillingItem d in jsonList)
			{
				HBillingItem item = new HBillingItem ();
				item.productId = d.product_id;
				item.amount = d.amount;
				item.bonusAmount = d.bonus_amount;
				item.JPY = d.JPY;
				item.USD = d.USD;
				item.EUR = d.EUR;
				item.titleMessageId = d.title_message_id;
				item.descriptionMessageId = d.description_message_id;
				item.iconFileName = d.icon_file_name;
				// The integer-like flags become true for any nonzero value.
				item.enable = Convert.ToBoolean(d.enable);
				item.sale = Convert.ToBoolean(d.sale);
				item.goodValue = Convert.ToBoolean(d.good_value);
				item.popular = Convert.ToBoolean(d.popular);
				item.originalProductId = d.original_product_id;

				//初期状態では一番人気は無し
				item.topSelling = false;

				Singleton<HBillingItemData>.Instance._list.Add (item);
			}

			//並び替え
			Singleton<HBillingItemData>.Instance._list.Sort((a, b) => a.amount - b.amount);

		}

	}
}
