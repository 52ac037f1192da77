/*
 * Rearranges the movable cubes on the board at random, then animates them gathering at the board
 * centre and flying to their new cells. Shuffle and ShuffleByBoostMonster each collect every cell
 * that is not settled and holds a cube, shuffle that list in place, and write it back into the
 * same cells. They retry until the hint check finds an available move, up to RetryMax passes. The
 * static withinShuffle flag is set at the start and cleared when the matching effect coroutine
 * ends. Shuffle keeps its completion callback on the singleton instance and forces a loss if no
 * pass succeeds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class CubeShuffle : SingletonMonoBehaviour<CubeShuffle>
{
	const int RetryMax = 50;

	public static bool withinShuffle { get; private set; }

	public GameObject shuffleMessage;

	Action onCompleted;

	void Start()
	{
		withinShuffle = false;
	}

	void Update()
	{
	}

	public static void Shuffle(Action onCompleted)
	{
		withinShuffle = true;
		Instance.onCompleted = onCompleted;

		CubeMatrix.Data[,] allCubes = CubeMatrix.GetAll();

		List<CubeBase> allCubesList = new List<CubeBase>();

		int index;

		bool loop = true;
		int retryCount = 0;
		// Each pass rebuilds allCubesList from the board, which by then holds the previous pass's
		// arrangement, so every retry reshuffles the same set of cubes.
		while (loop && retryCount < RetryMax) {
			index = 0;

			for (int y = 0; y < PuzzleSettings.CountRow; y++) {
				for (int x = 0; x < PuzzleSettings.CountColumn; x++) {
					if (allCubes[y, x].settled || allCubes[y, x].cube == null) {
						continue;
					}

					allCubesList.Add(allCubes[y, x].cube);
				}
			}

			System.Random random = new System.Random();

			// Forward Fisher–Yates shuffle: element i swaps with a random index in 0..i, because
			// Next(i + 1) excludes i + 1. For example, at i = 2 the partner is 0, 1 or 2.
			for (int i = 0; i < allCubesList.Count; i++) {
				int randomIndex = random.Next(i + 1);
				CubeBase tmp = allCubesList[randomIndex];
				allCubesList[randomIndex] = allCubesList[i];
				allCubesList[i] = tmp;
			}

			index = 0;
			// The write-back walks the cells in the same order and with the same skip rule as the
			// collection loop, so every movable cell receives exactly one cube from the list.
			for (int y = 0; y < PuzzleSettings.CountRow; y++) {
				for (int x = 0; x < PuzzleSettings.CountColumn; x++) {
					if (allCubes[y, x].settled || allCubes[y, x].cube == null) {
						continue;
					}

					CubeMatrix.Set(x, y, allCubesList[index++], false);
				}
			}

			// A null result from the hint check means no move is available, so this arrangement is
			// rejected and the list is cleared for the next pass.
			if (SingletonMonoBehaviour<HintObserver>.Instance.CheckMatch(CubeColor.Invalid, false) == null) {
				Debug.Log("shuffle retry");
				allCubesList.Clear();
				retryCount++;
			}
			else {
				loop = false;
			}
		}

		// loop is still true only when all RetryMax passes failed. The game then ends as a forced
		// loss, and neither the effect nor onCompleted runs.
		if (loop == true) {
			EventChannel.SendNotification(InGameEvent.End, null);
			EventChannel.SendNotification(InGameEvent.UserForceLose, null);
		}
		else {
			Instance.StartCoroutine(StartShuffleEffect(allCubesList));
		}
	}

	public static IEnumerator StartShuffleEffect(List<CubeBase> shuffleCubes)
	{
		Instance.shuffleMessage.SetActive(true);

		Audio.PlaySE(AudioClips.Find("SE_P_23"));

		Vector2 startPos = PuzzleSettings.AreaStartPosition;
		// The centre is the midpoint between the first and last cell centres: start + (width ×
		// count)/2 − width/2. Example: start x 0, width 100 and 7 columns give 0 + 350 − 50 = 300,
		// the centre of the fourth cell.
		Vector3 centerPos = new Vector3(startPos.x + (PuzzleSettings.CubeWidth * PuzzleSettings.CountColumn) / 2.0f - (PuzzleSettings.CubeWidth / 2.0f), PuzzleSettings.AreaStartPosition.y + (PuzzleSettings.CubeHeight * PuzzleSettings.CountRow) / 2.0f - (PuzzleSettings.CubeHeight / 2.0f), 0);
		for (int i = 0; i < shuffleCubes.Count; i++) {
			int x = Random.Range(-30, 30);
			int y = Random.Range(-30, 30);
			TweenMoveCube tween = shuffleCubes[i].gameObject.GetComponent<TweenMoveCube>();
			tween.MoveShuffle(new Vector3(centerPos.x + x, centerPos.y + y, centerPos.z));
		}
		yield return new WaitForSeconds(0.6f);

		for (int i = 0; i < shuffleCubes.Count; i++) {
			TweenMoveCube tween = shuffleCubes[i].gameObject.GetComponent<TweenMoveCube>();
			tween.MoveShuffle(shuffleCubes[i].matrixPosition.ToLocalPosition());
			shuffleCubes[i].SetCurrentPosition(new CubePosition(shuffleCubes[i].matrixPosition));
		}
		yield return new WaitForSeconds(0.4f);

		Instance.shuffleMessage.SetActive(false);

		withinShuffle = false;
		if (Instance.onCompleted != null) {
			Instance.onCompleted();
			Instance.onCompleted = null;
		}
	}

	/// <summary>
	/// Unlike Shuffle, this also rejects boards that already contain a match; such retries count
	/// toward RetryMax as well.
	/// </summary>
	public static void ShuffleByBoostMonster()
	{
		withinShuffle = true;

		CubeMatrix.Data[,] allCubes = CubeMatrix.GetAll();

		List<CubeBase> allCubesList = new List<CubeBase>();

		int index;

		bool loop = true;
		int retryCount = 0;
		while (loop && retryCount < RetryMax) {
			index = 0;

			for (int y = 0; y < PuzzleSettings.CountRow; y++) {
				for (int x = 0; x < PuzzleSettings.CountColumn; x++) {
					if (allCubes[y, x].settled || allCubes[y, x].cube == null) {
						continue;
					}

					allCubesList.Add(allCubes[y, x].cube);
				}
			}

			System.Random random = new System.Random();

			for (int i = 0; i < allCubesList.Count; i++) {
				int randomIndex = random.Next(i + 1);
				CubeBase tmp = allCubesList[randomIndex];
				allCubesList[randomIndex] = allCubesList[i];
				allCubesList[i] = tmp;
			}

			index = 0;
			for (int y = 0; y < PuzzleSettings.CountRow; y++) {
				for (int x = 0; x < PuzzleSettings.CountColumn; x++) {
					if (allCubes[y, x].settled || allCubes[y, x].cube == null) {
						continue;
					}

					CubeMatrix.Set(x, y, allCubesList[index++], false);
				}
			}

			if (Instance.DetectMatchAll(allCubes) == true) {
				loop = true;
				allCubesList.Clear();
				retryCount++;
			}
			else if (SingletonMonoBehaviour<HintObserver>.Instance.CheckMatch(CubeColor.Invalid, false) == null) {
				Debug.Log("shuffle retry");
				allCubesList.Clear();
				retryCount++;
			}
			else {
				loop = false;
			}
		}

		// Unlike Shuffle, there is no loss path here, and the effect coroutine starts whether or
		// not any pass succeeded.
		Instance.StartCoroutine(StartShuffleEffectByBoostMonster(allCubesList));
	}

	/// <summary>
	/// Reports whether any coloured normal cube belongs to a chain of at least MatchMinCount cubes
	/// and stops at the first one found. Non-normal cubes and Invalid colours are skipped.
	/// </summary>
	bool DetectMatchAll(CubeMatrix.Data[,] allCubes)
	{
		for (int y = 0; y < PuzzleSettings.CountRow; y++) {
			for (int x = 0; x < PuzzleSettings.CountColumn; x++) {
				CubeNormal cube = allCubes[y, x].cube as CubeNormal;

				if (cube == null) {
					continue;
				}

				if (cube.color == CubeColor.Invalid) {
					continue;
				}

				List<CubeMatrix.Data> matchedList = CubeMatrix.DetectChainMatch(cube.matrixPosition.x, cube.matrixPosition.y, true);

				if (matchedList.Count >= PuzzleSettings.MatchMinCount) {
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Same animation as StartShuffleEffect, except that it never shows the shuffle message and
	/// runs no completion callback, though it still hides the message at the end.
	/// </summary>
	public static IEnumerator StartShuffleEffectByBoostMonster(List<CubeBase> shuffleCubes)
	{
		Audio.PlaySE(AudioClips.Find("SE_P_23"));

		Vector2 startPos = PuzzleSettings.AreaStartPosition;
		Vector3 centerPos = new Vector3(startPos.x + (PuzzleSettings.CubeWidth * PuzzleSettings.CountColumn) / 2.0f - (PuzzleSettings.CubeWidth / 2.0f), PuzzleSettings.AreaStartPosition.y + (PuzzleSettings.CubeHeight * PuzzleSettings.CountRow) / 2.0f - (PuzzleSettings.CubeHeight / 2.0f), 0);
		for (int i = 0; i < shuffleCubes.Count; i++) {
			int x = Random.Range(-30, 30);
			int y = Random.Range(-30, 30);
			TweenMoveCube tween = shuffleCubes[i].gameObject.GetComponent<TweenMoveCube>();
			tween.MoveShuffle(new Vector3(centerPos.x + x, centerPos.y + y, centerPos.z));
		}
		yield return new WaitForSeconds(0.6f);

		for (int i = 0; i < shuffleCubes.Count; i++) {
			TweenMoveCube tween = shuffleCubes[i].gameObject.GetComponent<TweenMoveCube>();
			tween.MoveShuffle(shuffleCubes[i].matrixPosition.ToLocalPosition());
			shuffleCubes[i].SetCurrentPosition(new CubePosition(shuffleCubes[i].matrixPosition));
		}
		yield return new WaitForSeconds(0.4f);

		Instance.shuffleMessage.SetActive(false);

		withinShuffle = false;
	}
}
