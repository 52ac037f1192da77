/*
 * Shows a hint when the player waits too long during input. A timer coroutine is started on
 * UserInputStart and stopped by input end, game end or any touch move. When the timer runs out, it
 * looks for a match in the enemy's first colour, plays a sound, highlights the matched cubes and
 * restarts itself, so hints repeat at each interval until stopped. CheckMatch scans the board for
 * swappable matches and can also be called without a colour.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class HintObserver : SingletonMonoBehaviour<HintObserver>
{
	// Use this for initialization
	void Start()
	{
		EventChannel.inGameEventReceiver += ReceiveInGameEvent;
	}

	// Update is called once per frame
	void Update()
	{

	}

	void OnDestroy()
	{
		EventChannel.inGameEventReceiver -= ReceiveInGameEvent;
	}

	private void ReceiveInGameEvent(InGameEvent eventId, object data)
	{
		switch (eventId)
		{
			case InGameEvent.UserInputStart:
				// Started by name so that StopCoroutine by the same name, here and in NotifyTouch,
				// can cancel it.
				StartCoroutine("WaitAndShowHint");
				break;
			case InGameEvent.UserInputEnd:
				StopCoroutine("WaitAndShowHint");
				break;
			case InGameEvent.End:
				StopCoroutine("WaitAndShowHint");
				break;
			default:
				break;
		}
	}

	public static void NotifyTouch()
	{
		SingletonMonoBehaviour<HintObserver>.Instance.StopCoroutine("WaitAndShowHint");
	}

	private IEnumerator WaitAndShowHint()
	{
		yield return new WaitForSeconds(PuzzleSettings.HintWaitTime);

		if (Tutorial.IsActive)
		{
			yield break;
		}

		if (InGameEnd.isEnd)
		{
			yield break;
		}

		FieldCharacter enemy = EnemyManager.GetCurrentEnemy();
		if (enemy == null)
		{
			yield break;
		}

		// The enemy's first colour is the preferred match; a null result means no move is
		// available, and no hint is shown.
		List<CubeMatrix.Data> matchList = CheckMatch((CubeColor)enemy.colors[0]);
		if (matchList == null)
		{
			Debug.Log("Not Match");
			yield break;
		}

		Audio.PlaySE(AudioClips.Find("SE_P_28"));
		foreach (CubeMatrix.Data matchCube in matchList)
		{
			CubeNormal cubeNormal = matchCube.cube as CubeNormal;
			cubeNormal.ShowHint();
		}

		// Restarting itself repeats the hint every HintWaitTime until something stops the
		// coroutine.
		SingletonMonoBehaviour<HintObserver>.Instance.StartCoroutine("WaitAndShowHint");
	}

	public List<CubeMatrix.Data> CheckMatch(CubeColor enemyColor = CubeColor.Invalid, bool first = false)
	{
		int rowLen = PuzzleSettings.CountRow;
		int columnLen = PuzzleSettings.CountColumn;
		List<List<CubeMatrix.Data>> matchLists = new List<List<CubeMatrix.Data>>();

		for (int rowIx = 0; rowIx < rowLen; ++rowIx)
		{
			for (int columnIx = 0; columnIx < columnLen; ++columnIx)
			{
				var cubeData = CubeMatrix.Get(columnIx, rowIx);
				if (cubeData.cube == null)
				{
					continue;
				}
				// Cells with no cube and settled cells are skipped.
				if (cubeData.settled)
				{
					continue;
				}

				// Area, Cross and Color cubes each count as a one-cube candidate without a
				// neighbour check.
				var cubeNormal = cubeData.cube as CubeNormal;
				switch (cubeNormal.type)
				{
					case CubeType.Area:
					case CubeType.Cross:
					case CubeType.Color:
						List<CubeMatrix.Data> item = new List<CubeMatrix.Data>();
						item.Add(cubeData);
						matchLists.Add(item);
						break;
					default:
						if (first)
						{
							if (GimmickDeath.ComparePosition(columnIx, rowIx))
							{
								// Inside the switch, continue moves on to the next column, which
								// skips this cell.
								continue;
							}
						}
						var cubeColor = cubeData.cube.GetCubeColor();
						List<CubePosition> surroundings = new List<CubePosition>()
						{
							new CubePosition(columnIx + 1, rowIx),
							new CubePosition(columnIx - 1, rowIx),
							new CubePosition(columnIx, rowIx - 1),
							new CubePosition(columnIx, rowIx + 1)
						};
						foreach (var position in surroundings)
						{
							var anotherCube = CubeMatrix.Get(position.x, position.y);
							if (anotherCube == null)
							{
								continue;
							}

							// Each of the four neighbours is tested with FindMatch for the cube's
							// colour; neighbours for which Get returns null are skipped.
							var match = CubeMatrix.FindMatch(cubeColor, position, cubeData.position, first);
							if (match.Count > 0)
							{
								// The scanned cube is appended last, so index 0 comes from
								// FindMatch's list.
								match.Add(cubeData);

								// Returns at once when no colour is asked for and the cube is not
								// a zombie, or when the colours agree. For example, with a Red
								// enemy a Blue match is only stored, and a later Red match is
								// returned immediately.
								if ((enemyColor == CubeColor.Invalid && !cubeNormal.isZombie)
									|| (enemyColor != CubeColor.Invalid && enemyColor == cubeColor))
								{
									return match;
								}

								matchLists.Add(match);

								Debug.Log("match:" + columnIx + " " + rowIx);
							}
						}

						break;
				}

			}
		}

		if (matchLists.Count <= 0)
		{
			return null;
		}

		// If no early return happened, the result is the first stored candidate whose first cube
		// is not a zombie, and otherwise the first candidate of all.
		List<CubeMatrix.Data> result = matchLists.Find(cubeList =>
		{
			var topCube = cubeList[0].cube as CubeNormal;
			if (!topCube.isZombie)
			{
				return true;
			}
			return false;
		});

		if (result != null)
		{
			return result;
		}

		return matchLists[0];
	}
}
