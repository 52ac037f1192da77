namespace DravaLin{
	public class HBonus{

		/// <summary>
		/// Decides whether the bonus is a one-off reward or one listed in a slot indexed by
		/// SlotNum.
		/// </summary>
		public bool isTurn;			//true=回転体的ボーナス（消え物 例：今日のログボ） false=スロットに入ってくるボーナス（列挙される物 例：全国ランキング報酬）
		public HBonusType Type;		//ボーナスタイプ
		public int Coin;			//コイン
		public int Ruby;			//ルビー
		public string MsgId;		//メッセージ
		public string itemIcon;	//アイコン画像
		public int SlotNum;		//第何スロットに入ってるアイテムか
		public bool Received;		//報酬受け取り済み

	    /// <summary>
	    /// Coin and Ruby start at zero and MsgId at null.
	    /// </summary>
	    public HBonus(){

			//初期化（バグ対策
			Coin = 0;
			Ruby = 0;
			MsgId = null;
	    }
	}
}
