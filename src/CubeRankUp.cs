/*
 * Ranks up each of the four orthogonal neighbours of the owning cube that is a removable Normal
 * cube, is not flagged dontDestroy, and was not part of the match that triggered the effect.
 * Enable and Disable attach and detach Affect on the owning cube's onAffect, so Affect runs only
 * between those calls.
 */
using System.Collections.Generic;
using UnityEngine;

public class CubeRankUp : CubeSpecialBase
{
	void Awake()
	{
		base.Awake();
	}

	void Start()
	{
	}

	public void Enable()
	{
		cubeNormal.onAffect += Affect;
	}

	public void Disable()
	{
		cubeNormal.onAffect -= Affect;
	}

	public void Affect(List<CubeNormal> matchedCubeList)
	{
		CubePosition parentPos = cubeNormal.matrixPosition;

		List<CubePosition> checkList = new List<CubePosition>();
		checkList.Add(new CubePosition(parentPos.x - 1, parentPos.y)); // 左
		checkList.Add(new CubePosition(parentPos.x + 1, parentPos.y)); // 右
		checkList.Add(new CubePosition(parentPos.x, parentPos.y - 1)); // 下
		checkList.Add(new CubePosition(parentPos.x, parentPos.y + 1)); // 上

		foreach (CubePosition pos in checkList) {
			CubeMatrix.Data cubeData = CubeMatrix.Get(pos.x, pos.y);
			if (cubeData == null) {
				continue;
			}

			if (cubeData.cube == null) {
				continue;
			}

			// Neighbours are compared with the matched list by id, and any neighbour that took
			// part in the match is left unchanged.
			CubeNormal matchedCube = matchedCubeList.Find((CubeNormal data) => {
				return data.id == cubeData.cube.id;
			});
			if (matchedCube != null) {
				continue;
			}

			CubeNormal cubeNormal = cubeData.cube.GetComponent<CubeNormal>();
			if (cubeNormal.dontDestroy) {
				continue;
			}

			if (!cubeData.CanRemove()) {
				continue;
			}

			if (cubeNormal.type != CubeType.Normal) {
				continue;
			}

			cubeNormal.RankUp();
		}
	}
}
