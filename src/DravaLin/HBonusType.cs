namespace DravaLin
{
	/// <summary>
	/// Theme of the daily bonus roulette.
	/// </summary>
	public enum HBonusType
	{
		LUCKY = 0,
		ZOMBIE = 1,
	}
}
