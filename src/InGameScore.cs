using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The score of the stage being played, by kind. A running score-up boost raises every point
/// added by its value in percent.
/// </summary>
public class InGameScore : SingletonMonoBehaviour<InGameScore>
{
	public enum Type
	{
		/// <summary>Cubes cleared.</summary>
		RemovedCube,
		/// <summary>An enemy defeated.</summary>
		DefeatedEnemy,
		/// <summary>The last bonus.</summary>
		LastBonus,
	}

	/// <summary>Score of one cube.</summary>
	public const int PointRemovedCube = 10;

	private Dictionary<Type, int> scores = new Dictionary<Type, int>();

	public static int scoreAll
	{
		get
		{
			if (Instance == null)
			{
				return 0;
			}
			int sum = 0;
			foreach (int score in Instance.scores.Values)
			{
				sum += score;
			}
			return sum;
		}
	}

	public static int Get(Type type)
	{
		int score;
		if ((Instance == null) || !Instance.scores.TryGetValue(type, out score))
		{
			return 0;
		}
		return score;
	}

	public static void Add(Type type, int point)
	{
		if (Instance == null)
		{
			return;
		}
		if (BoostData.Instance != null && BoostData.HasKey(BoostData.Key.ScoreUp))
		{
			point += point * BoostData.GetDetail(BoostData.Key.ScoreUp).value / 100;
		}
		int score;
		Instance.scores.TryGetValue(type, out score);
		Instance.scores[type] = score + point;
	}
}
