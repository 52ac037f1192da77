namespace DravaLin
{
	/// <summary>
	/// Kinds of mailbox messages. AREA and GIVE_HEART are friends' requests; the others are gifts.
	/// </summary>
	public enum HMessageType
	{
		HEART = 1,
		GIVE_HEART = 2,
		AREA = 3,
		COMPENSATION_RUBY = 4,
		COMPENSATION_COIN = 5,
		COMPENSATION_HEART = 6,
		SHARE = 7,
	}
}
