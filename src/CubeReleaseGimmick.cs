/*
 * Tries to release the Around-type releasable gimmick on each of the four cubes orthogonally
 * adjacent to a given cube and returns the positions where the release succeeded. Off-board
 * positions, empty cells, and cubes with no gimmick or a gimmick of another type are skipped, so
 * the result may be empty but is never null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CubeReleaseGimmick : MonoBehaviour
{
	void Awake()
	{
	}

	void Start()
	{
	}

	public List<CubePosition> TryReleaseAround(CubeNormal parent)
	{
		List<CubePosition> addedList = new List<CubePosition>();

		CubePosition parentPos = parent.matrixPosition;

		List<CubePosition> checkList = new List<CubePosition>();
		checkList.Add(new CubePosition(parentPos.x - 1, parentPos.y)); // 左
		checkList.Add(new CubePosition(parentPos.x + 1, parentPos.y)); // 右
		checkList.Add(new CubePosition(parentPos.x, parentPos.y - 1)); // 下
		checkList.Add(new CubePosition(parentPos.x, parentPos.y + 1)); // 上

		foreach (CubePosition releasePosition in checkList) {
			CubeMatrix.Data cubeData = CubeMatrix.Get(releasePosition.x, releasePosition.y);
			if (cubeData == null) {
				continue;
			}

			if (cubeData.cube == null) {
				continue;
			}

			ReleasableGimmick releasableGimmick = cubeData.cube.releasableGimmick;
			if (releasableGimmick == null) {
				continue;
			}

			if (releasableGimmick.type != ReleasableGimmick.Type.Around) {
				continue;
			}

			// When TryRelease returns false, that position is left out of the returned list.
			if (cubeData.cube.releasableGimmick.TryRelease() == false) {
				continue;
			}

			addedList.Add(releasePosition);
		}

		return addedList;
	}
}
