namespace DravaLin
{
	/// <summary>
	/// One shop product as the master data writes it; the flags are 0 or 1.
	/// </summary>
	public class HJsonWrapperBillingItem
	{
		public string product_id;
		public int amount;
		public int bonus_amount;
		public decimal JPY;
		public decimal USD;
		public decimal EUR;
		public string title_message_id;
		public string description_message_id;
		public string icon_file_name;
		public int enable;
		public int sale;
		public int good_value;
		public int popular;
		public string original_product_id;
	}
}
