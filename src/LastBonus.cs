using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// After a win, every special cube left on the board fires by itself, one after another, and
/// each one fired scores a bonus; withinLastBonus holds until the board is quiet again.
/// </summary>
public class LastBonus : SingletonMonoBehaviour<LastBonus>
{
	/// <summary>Bonus of one special cube.</summary>
	public const int PointSpecialCube = 1000;

	public float interval = 0.5f;

	private bool within;
	private bool started;

	public static bool withinLastBonus
	{
		get { return (Instance != null) && Instance.within; }
	}

	void Awake()
	{
		base.Awake();
		EventChannel.inGameEventReceiver += ReceiveInGameEvent;
	}

	void OnDestroy()
	{
		EventChannel.inGameEventReceiver -= ReceiveInGameEvent;
	}

	private void ReceiveInGameEvent(InGameEvent eventId, object data)
	{
		switch (eventId)
		{
		case InGameEvent.UserWin:
			if (!started)
			{
				started = true;
				within = true;
				StartCoroutine(LastBonusDirection());
			}
			break;
		}
	}

	public static void AddSpecialCubeBonus(CubeNormal cube)
	{
		InGameScore.Add(InGameScore.Type.LastBonus, PointSpecialCube);
	}

	private IEnumerator LastBonusDirection()
	{
		EventChannel.SendNotification(InGameEvent.LastBonusStart);
		yield return new WaitForSeconds(interval);
		while (true)
		{
			CubeNormal special = FindSpecialCube();
			if (special == null)
			{
				break;
			}
			if (!CubeManager.IsStable())
			{
				yield return null;
				continue;
			}
			PuzzleEventData.TouchSpecialCube touch = new PuzzleEventData.TouchSpecialCube();
			touch.cubeNormal = special;
			EventChannel.SendNotification(PuzzleEvent.TouchSpecialCube, touch);
			yield return new WaitForSeconds(interval);
		}
		while (!CubeManager.IsStable() || CubeManager.ExistsAffectingSpecialCube())
		{
			yield return null;
		}
		within = false;
	}

	/// <summary>
	/// A special cube that is resting on the board and not yet firing.
	/// </summary>
	private CubeNormal FindSpecialCube()
	{
		for (int y = 0; y < PuzzleSettings.CountRow; y++)
		{
			for (int x = 0; x < PuzzleSettings.CountColumn; x++)
			{
				CubeMatrix.Data data = CubeMatrix.Get(x, y);
				CubeNormal cube = data == null ? null : data.cube as CubeNormal;
				if (cube == null || cube.specialCubeComponent == null || cube.specialCubeComponent.affected)
				{
					continue;
				}
				if (cube.type != CubeType.Area && cube.type != CubeType.Cross && cube.type != CubeType.Color
					&& cube.type != CubeType.Horizontal && cube.type != CubeType.Vertical)
				{
					continue;
				}
				if (data.CanRemove() && !cube.withinFall)
				{
					return cube;
				}
			}
		}
		return null;
	}
}
