using System.Collections.Generic;

namespace DravaLin
{
	/// <summary>
	/// The common answer: each part is null when the endpoint does not send it.
	/// </summary>
	public class HJsonWrapperCommon : HJsonWrapperBase
	{
		public HUser user;
		public List<HStage> stage;
		public List<HArea> area;
		public HArea helper;
		public List<HMessage> message;
		public List<HMonster> monster;
		public HAdvancedRegistration serial;
		public HBonus bonus;
		public List<HBonusRoulette> roulette;
	}
}
