namespace DravaLin
{
	/// <summary>
	/// One slot of the daily bonus roulette and its prize.
	/// </summary>
	public class HBonusRoulette
	{
		public string itemIcon;
		public int coin;
		public int ruby;
		public string msgId;
	}
}
