/// <summary>
/// Version of the app as the game server is told it.
/// </summary>
public static class TalvotorSettings
{
	public const string Version = "1.0.0";
}
