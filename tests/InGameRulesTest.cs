using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The in-game rules driven through the player: gimmicks, shuffles and hints, the battle and the
// ends of a stage.
public class InGameRulesTest
{
	static T At<T>(int x, int y) where T : Component
	{
		CubeMatrix.Data cell = CubeMatrix.Get(x, y);
		return cell.cube == null ? null : cell.cube.GetComponent<T>();
	}

	[Fact]
	public void StonesBreakAfterTheirCountOfMatchesBesideThemAndTheWindowStays()
	{
		// ST03: stones 1..4 along the bottom row at x 0, 2, 4, 6; a window at (3,3).
		var run = new InGameRun("ST03");
		run.WaitForInput();
		Assert.NotNull(At<GimmickWindow>(3, 3));

		// Reds on row 1 at x 0..2: one cube beside stone 1 and one beside stone 2.
		InGameRun.Paint(0, 1, 1, 1, 2, 2);
		run.Drag(2, 2, 0, -1);
		Assert.Null(At<GimmickStone1>(0, 0));
		Assert.NotNull(At<GimmickStone2>(2, 0));

		// Another match beside stone 2 breaks it; stone 3 is only touched once.
		run.WaitForInput();
		InGameRun.Paint(1, 1, 2, 1, 3, 2);
		run.Drag(3, 2, 0, -1);
		Assert.Null(At<GimmickStone2>(2, 0));
		Assert.NotNull(At<GimmickStone3>(4, 0));
		Assert.NotNull(At<GimmickStone4>(6, 0));
		Assert.NotNull(At<GimmickWindow>(3, 3));
	}

	[Fact]
	public void TombsBreakBesideMatchesAndJailCellsOpenWhenTheirCubeMatches()
	{
		// ST04: tombs 1..4 at x 0, 2, 4, 6 of the bottom row; jail cells 1 and 2 at (1,2), (5,2).
		var run = new InGameRun("ST04");
		run.WaitForInput();
		InGameRun.Paint(0, 1, 1, 1, 2, 2);
		run.Drag(2, 2, 0, -1);
		Assert.Null(At<GimmickTomb1>(0, 0));
		Assert.NotNull(At<GimmickTomb2>(2, 0));

		// The cage's cube in a line of three: cage 1 opens and leaves its cube in the cell.
		run.WaitForInput();
		InGameRun.Paint(1, 2, 2, 2, 3, 3);
		run.Drag(3, 3, 0, -1);
		Assert.Null(At<GimmickJailCell1>(1, 2));
		Assert.NotNull(InGameRun.Cube(1, 2));

		// Cage 2 takes two matches.
		for (int i = 0; i < 2; i++)
		{
			run.WaitForInput();
			Assert.NotNull(At<GimmickJailCell2>(5, 2));
			InGameRun.Paint(5, 2, 4, 2, 3, 3);
			run.Drag(3, 3, 0, -1);
		}
		run.Do("wait 1\n");
		Assert.Null(At<GimmickJailCell2>(5, 2));
	}

	[Fact]
	public void ACurseGoesWithAMatchOnItsCell()
	{
		// ST05: curses under (1,1) and (5,1).
		var run = new InGameRun("ST05");
		run.WaitForInput();
		Assert.NotNull(CubeMatrix.Get(1, 1).backgroundGimmick);
		InGameRun.Paint(0, 1, 1, 1, 2, 2);
		run.Drag(2, 2, 0, -1);
		Assert.Null(CubeMatrix.Get(1, 1).backgroundGimmick);
		Assert.NotNull(CubeMatrix.Get(5, 1).backgroundGimmick);
	}
}
