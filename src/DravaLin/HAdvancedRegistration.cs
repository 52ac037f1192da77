namespace DravaLin
{
	/// <summary>
	/// Result of a serial code sent to send_serial: resultStatus 0 accepted, 1 unknown code,
	/// 2 already used.
	/// </summary>
	public class HAdvancedRegistration
	{
		public string serialCode;
		public int resultStatus;
	}
}
