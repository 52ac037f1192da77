namespace DravaLin
{
	/// <summary>
	/// A stage id, its area and its stars, as HStageData.GetSumStar joins them.
	/// </summary>
	public class StageAreaStar
	{
		public string stageId;
		public string areaId;
		public int star;

		public StageAreaStar(string stageId, string areaId, int star)
		{
			this.stageId = stageId;
			this.areaId = areaId;
			this.star = star;
		}
	}
}
