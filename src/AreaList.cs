using UnityEngine;
using System.Collections.Generic;

// The areas of the world map, in the order they open.
public class AreaList : ScriptableObject
{
	public List<Detail> details;

	[System.Serializable]
	public class Detail
	{
		public string areaId;
		public int starCriteria;	// stars needed to open the gate to this area
	}

	/// <summary>
	/// Returns null when no area has this id.
	/// </summary>
	public Detail Find(string areaId)
	{
		return details.Find((Detail detail)=>detail.areaId == areaId);
	}

	/// <summary>
	/// Returns -1 when no area has this id.
	/// </summary>
	public int FindIndex(string areaId)
	{
		return details.FindIndex((Detail detail)=>detail.areaId == areaId);
	}
}
