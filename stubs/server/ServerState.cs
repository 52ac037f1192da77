// Stand-in for the game server: everything the server keeps, as it is written to its data file.
using System.Collections.Generic;

namespace GameServerStandIn
{
	/// <summary>
	/// A purchase the server credited, kept so the same receipt is never credited again.
	/// </summary>
	public class PaymentRecord
	{
		/// <summary>
		/// The platform and the store's transaction id, such as "Google:order-1".
		/// </summary>
		public string transaction;
		public int userId;
		public string productId;
		public int ruby;
		public string creditedAt;
	}

	/// <summary>
	/// A message a user sent to a friend on a day ("yyyy-MM-dd").
	/// </summary>
	public class SendRecord
	{
		public int userId;
		public string toFbId;
		public int messageType;
		public string day;
	}

	public class ServerState
	{
		public int nextUserId = 1;
		public int nextMessageNo = 1;
		public List<User> users = new List<User>();
		public List<string> usedSerials = new List<string>();
		public List<PaymentRecord> payments = new List<PaymentRecord>();
		public List<SendRecord> sends = new List<SendRecord>();
	}
}
