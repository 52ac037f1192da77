namespace DravaLin
{
	/// <summary>
	/// A flag as the server writes it: 0 or 1.
	/// </summary>
	public enum HFlg
	{
		FALSE = 0,
		TRUE = 1,
	}
}
