namespace DravaLin
{
	/// <summary>
	/// A stage id, its area and its stars, as HStageData.GetSumStar joins them.
	/// </summary>
	public class tt<T1, T2, T3>
	{
		public T1 stageId;
		public T2 areaId;
		public T3 star;

		public tt(T1 stageId, T2 areaId, T3 star)
		{
			this.stageId = stageId;
			this.areaId = areaId;
			this.star = star;
		}
	}
}
