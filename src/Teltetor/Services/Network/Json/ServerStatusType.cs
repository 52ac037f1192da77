namespace Teltetor.Services.Network.Json
{
	/// <summary>
	/// The game server's status as the user data reads it; the same numbers as ServerStatus.
	/// </summary>
	public enum ServerStatusType
	{
		Normal = 0,
		Error = 1,
		CheckError = 2,
	}
}
