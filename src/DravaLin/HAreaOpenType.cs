namespace DravaLin
{
	/// <summary>
	/// How a gate to the next area is opened; sent to open_area as its number.
	/// </summary>
	public enum HAreaOpenType
	{
		STAR = 0,
		RUBY = 1,
		FRIEND = 2,
	}
}
