/*
 * Maps a march speed to a distance and a sprite option by loading the serialized entries into two
 * dictionaries keyed by that speed; Initialize must run before Get or GetSpriteOption.
 */
using UnityEngine;
using System.Collections.Generic;

public class CrisisDistanceList : ScriptableObject
{
	[SerializeField]
	public List<Detail> details;
	public Dictionary<float, float> dataDictionary;
	public Dictionary<float, string> spriteDictionary;

	public CrisisDistanceList()
	{

	}

	public void Initialize()
	{
		dataDictionary = new Dictionary<float, float>();
		spriteDictionary = new Dictionary<float, string>();
		foreach(Detail detail in details)
		{
			// Dictionary.Add throws on a duplicate key, so two entries with the same marchSpeed
			// stop Initialize partway.
			dataDictionary.Add(detail.marchSpeed, detail.distance);
			spriteDictionary.Add(detail.marchSpeed, detail.spriteOption);
		}
	}

	public float Get(float marchSpeed)
	{
		// Float keys are compared exactly; a miss logs an error and returns 0.
		if(dataDictionary.ContainsKey(marchSpeed) == false)
		{
			Debug.LogError("cannot find marchSpeed:" + marchSpeed);
			return 0;
		}
		return dataDictionary[marchSpeed];
	}

	public string GetSpriteOption(float marchSpeed)
	{
		if(spriteDictionary.ContainsKey(marchSpeed) == false)
		{
			Debug.LogError("cannot find marchSpeed:" + marchSpeed);
			return null;
		}
		return spriteDictionary[marchSpeed];
	}

	[System.Serializable]
	public class Detail
	{
		public float marchSpeed;
		public float distance;
		public string spriteOption;
	}


}
