namespace DravaLin
{
	/// <summary>
	/// One mailbox message. messageId is the master message shown with a gift, number its amount.
	/// </summary>
	public class HMessage
	{
		public HMessageType messageType;
		public string messageId;
		public int number;
		public string fromFbId;
		public string toFbId;
		public string areaId;
	}
}
