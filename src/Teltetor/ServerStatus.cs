namespace Teltetor
{
	/// <summary>
	/// The game server's status in an answer.
	/// </summary>
	public enum ServerStatus
	{
		OK = 0,
		Error = 1,
		CheckError = 2,
	}
}
