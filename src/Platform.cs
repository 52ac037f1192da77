/// <summary>
/// The store the app runs for; the game server is told it as a number when registering.
/// </summary>
public static class Platform
{
	public enum Type
	{
		Editor = 0,
		IPhone = 1,
		GooglePlay = 2,
		Amazon = 3,
	}

	public static Type type = Type.GooglePlay;
}
