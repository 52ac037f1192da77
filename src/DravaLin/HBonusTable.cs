using System.Collections.Generic;

namespace DravaLin
{
	/// <summary>
	/// The daily bonus roulette as Resources/MasterData/BonusRoulette.json holds it.
	/// </summary>
	public class HBonusTable
	{
		public HBonusType type;
		public List<HBonusRoulette> slots;
	}
}
