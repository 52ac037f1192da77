using System.Collections.Generic;

namespace DravaLin
{
	/// <summary>
	/// The player's best result on one cleared stage. saved is false until the server has it.
	/// </summary>
	public class HStage
	{
		public string stageId;
		public string areaId;
		public int star;
		public int score;
		public int coin;
		public bool completed = true;
		public bool saved = true;
		/// <summary>
		/// Friends' scores on this stage, filled by GetRanking.
		/// </summary>
		public List<HRanking> rankingList = new List<HRanking>();
	}
}
