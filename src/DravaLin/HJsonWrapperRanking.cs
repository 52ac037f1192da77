using System.Collections.Generic;

namespace DravaLin
{
	/// <summary>
	/// Answer of get_stage_ranking: friends' scores on one stage.
	/// </summary>
	public class HJsonWrapperRanking : HJsonWrapperBase
	{
		public List<HRanking> ranking;
	}
}
