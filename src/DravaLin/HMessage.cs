namespace DravaLin
{
	/// <summary>
	/// One mailbox message. messageId is the master message shown with a gift, number its amount.
	/// messageNo is the server's number of a message it handed over; 0 for one made on the device.
	/// </summary>
	public class HMessage
	{
		public int messageNo;
		public HMessageType messageType;
		public string messageId;
		public int number;
		public string fromFbId;
		public string toFbId;
		public string areaId;
	}
}
