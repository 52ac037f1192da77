/// <summary>
/// Version of the app as the settings panel shows it.
/// </summary>
public static class HariboSettings
{
	public const string Version = TalvotorSettings.Version;
}
