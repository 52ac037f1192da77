using System.Collections.Generic;

/// <summary>
/// Prices of the things bought in the game: a continue, full hearts, opening a gate.
/// </summary>
public class MasterItemCost
{
	public List<Detail> details;

	public class Detail
	{
		public string id;
		public int cost;
		public Currency currency;
	}

	/// <summary>
	/// Returns null when no item has this id.
	/// </summary>
	public Detail Find(string id)
	{
		return details.Find((Detail detail) => detail.id == id);
	}
}
