using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Starts a stage the way the world map does (StageData.CacheStageDetail, then "ingame") and drives
// it through the player's commands.
public sealed class InGameRun
{
	public readonly GameRun game;

	public InGameRun(string stageId, bool online = true, System.Action<GameRun> onMap = null)
	{
		game = new GameRun("title", online);
		game.Do("wait 2\n");
		if (onMap != null)
		{
			onMap(game);
		}
		StageData.CacheStageDetail(stageId);
		Application.LoadLevel("ingame");
	}

	public string Do(string commands)
	{
		return game.Do(commands);
	}

	/// <summary>Lets the intro run until the player may move.</summary>
	public void WaitForInput(float seconds = 20f)
	{
		for (float waited = 0f; waited < seconds && TurnManager.GetState() != TurnManager.State.UserInput; waited += 0.5f)
		{
			game.Do("wait 0.5\n");
		}
		Assert.Equal(TurnManager.State.UserInput, TurnManager.GetState());
		// The cubes finish their drop.
		game.Do("wait 1.5\n");
	}

	public static CubeNormal Cube(int x, int y)
	{
		return CubeMatrix.Get(x, y).cube as CubeNormal;
	}

	public static string PathOf(Component component)
	{
		Transform t = component.transform;
		string path = t.name;
		for (t = t.parent; t != null; t = t.parent)
		{
			path = t.name + "/" + path;
		}
		return path;
	}

	/// <summary>The first cube of this type on the board, or null.</summary>
	public static CubeNormal Find(CubeType type)
	{
		foreach (CubeNormal cube in Object.FindObjectsOfType<CubeNormal>())
		{
			if (cube.type == type && cube.gameObject.activeInHierarchy)
			{
				return cube;
			}
		}
		return null;
	}

	/// <summary>
	/// Repaints the board without a run of three (no red), then the given cells red.
	/// </summary>
	public static void Paint(params int[] redCells)
	{
		CubeColor[] colors = { CubeColor.Green, CubeColor.Blue, CubeColor.Yellow, CubeColor.Pink };
		for (int y = 0; y < PuzzleSettings.CountRow; y++)
		{
			for (int x = 0; x < PuzzleSettings.CountColumn; x++)
			{
				CubeNormal cube = Cube(x, y);
				if (cube != null && cube.type == CubeType.Normal)
				{
					cube.SetSprite(colors[(x + 2 * y) % 4]);
				}
			}
		}
		for (int i = 0; i < redCells.Length; i += 2)
		{
			Cube(redCells[i], redCells[i + 1]).SetSprite(CubeColor.Red);
		}
	}

	/// <summary>Paints the given cells (x, y pairs) in one colour.</summary>
	public static void Paint(CubeColor color, params int[] cells)
	{
		for (int i = 0; i < cells.Length; i += 2)
		{
			Cube(cells[i], cells[i + 1]).SetSprite(color);
		}
	}

	/// <summary>Paints every plain cube on the board but the given cells (x, y pairs).</summary>
	public static void PaintAllBut(CubeColor color, params int[] keep)
	{
		for (int y = 0; y < PuzzleSettings.CountRow; y++)
		{
			for (int x = 0; x < PuzzleSettings.CountColumn; x++)
			{
				bool kept = false;
				for (int i = 0; i < keep.Length; i += 2)
				{
					kept |= keep[i] == x && keep[i + 1] == y;
				}
				CubeNormal cube = Cube(x, y);
				if (!kept && cube != null && cube.type == CubeType.Normal)
				{
					cube.SetSprite(color);
				}
			}
		}
	}

	/// <summary>A swap that makes a match (x, y, dx, dy), as the player would find it, or null.</summary>
	public static int[] FindMove()
	{
		int[][] directions = { new[] { 1, 0 }, new[] { -1, 0 }, new[] { 0, 1 }, new[] { 0, -1 } };
		for (int y = 0; y < PuzzleSettings.CountRow; y++)
		{
			for (int x = 0; x < PuzzleSettings.CountColumn; x++)
			{
				CubeMatrix.Data cell = CubeMatrix.Get(x, y);
				if (!cell.CanMove() || !(cell.cube is CubeNormal) || cell.cube.type != CubeType.Normal)
				{
					continue;
				}
				foreach (int[] d in directions)
				{
					CubeMatrix.Data other = CubeMatrix.Get(x + d[0], y + d[1]);
					if (other != null && other.CanMove() && CubeMatrix.FindMatch(cell.cube.GetCubeColor(), other.position, cell.position).Count > 0)
					{
						return new[] { x, y, d[0], d[1] };
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Plays found moves (letting each turn run out) until the stage ends or the moves run out;
	/// returns what the player printed.
	/// </summary>
	public string PlayUntilEnd(int moves = 60)
	{
		string output = "";
		for (int i = 0; i < moves && !InGameEnd.isEnd; i++)
		{
			int[] move = TurnManager.GetState() == TurnManager.State.UserInput ? FindMove() : null;
			output += move != null ? Drag(move[0], move[1], move[2], move[3]) : Do("wait 1\n");
		}
		return output;
	}

	// Each pressed cube gets a name of its own: a cube back from the pool keeps an old one.
	static int pressed;

	/// <summary>Touches a cube.</summary>
	public string Touch(CubeBase cube)
	{
		cube.name = "Touched" + ++pressed;
		return Do("press " + PathOf(cube) + "\nrelease\n");
	}

	/// <summary>Drags the cube at (x, y) by a cell in the given direction.</summary>
	public string Drag(int x, int y, int dx, int dy)
	{
		CubeNormal cube = Cube(x, y);
		cube.name = "Drag" + ++pressed;
		return Do("press " + PathOf(cube) + "\ndrag " + (dx * 70) + " " + (dy * 70) + "\nrelease\nwait 2\n");
	}
}

public class InGameTest
{
	[Fact]
	public void IntroRunsToStartOnTheStagesBoard()
	{
		var run = new InGameRun("ST01");
		run.WaitForInput();
		// ST01's board holds fixed colours.
		Assert.Equal(CubeColor.Red, InGameRun.Cube(0, 0).GetCubeColor());
		Assert.Equal(CubeColor.Blue, InGameRun.Cube(1, 0).GetCubeColor());
		Assert.Equal(CubeColor.Red, InGameRun.Cube(0, 1).GetCubeColor());
		string output = run.Do("print\n");
		Assert.Contains("LabelGo (inactive)", output);
		Assert.Contains("Ally(Clone)", run.Drag(0, 2, 0, 1) + run.Do("print Field\n"));
	}

	[Fact]
	public void SwapsMatchRemoveAndRefillOrGoBack()
	{
		var run = new InGameRun("ST01");
		run.WaitForInput();
		// (5,0) blue and (6,0) red: swapped they line up nothing, so they go back.
		run.Drag(5, 0, 1, 0);
		Assert.Equal(CubeColor.Blue, InGameRun.Cube(5, 0).GetCubeColor());
		Assert.Equal(CubeColor.Red, InGameRun.Cube(6, 0).GetCubeColor());
		Assert.Equal(0, InGameScore.scoreAll);
		Assert.Equal(TurnManager.State.UserInput, TurnManager.GetState());

		// (0,2) up: three reds at the bottom of column 0 go, the column refills.
		run.Drag(0, 2, 0, 1);
		Assert.True(InGameScore.scoreAll > 0);
		for (int x = 0; x < PuzzleSettings.CountColumn; x++)
		{
			for (int y = 0; y < PuzzleSettings.CountRow; y++)
			{
				Assert.NotNull(InGameRun.Cube(x, y));
			}
		}
	}

	[Theory]
	[InlineData(CubeType.Cross, new[] { 0, 0, 1, 0, 3, 0, 2, 1 }, 2, 1, 0, -1)]
	[InlineData(CubeType.Color, new[] { 0, 0, 1, 0, 3, 0, 4, 0, 2, 1 }, 2, 1, 0, -1)]
	[InlineData(CubeType.Area, new[] { 0, 0, 1, 0, 2, 1, 2, 2, 3, 0 }, 3, 0, -1, 0)]
	public void LongLinesAndCornersMakeSpecialCubes(CubeType special, int[] reds, int x, int y, int dx, int dy)
	{
		var run = new InGameRun("ST06");
		run.WaitForInput();
		InGameRun.Paint(reds);
		InGameRefills.Fix();
		run.Drag(x, y, dx, dy);
		CubeNormal made = InGameRun.Find(special);
		Assert.NotNull(made);

		// Touching it in the player's turn fires it: it goes with the cubes it reaches.
		run.WaitForInput();
		int score = InGameScore.scoreAll;
		run.Touch(made);
		run.Do("wait 3\n");
		Assert.True(InGameScore.scoreAll > score);
		Assert.NotEqual(made, InGameRun.Find(special));
	}

	[Fact]
	public void ASpecialCubeTouchedDuringTheFieldsTurnDoesNothingAndPlayGoesOn()
	{
		// ST06: the cross cube made by the first move is touched while the field moves.
		var run = new InGameRun("ST06");
		run.WaitForInput();
		InGameRun.Paint(0, 0, 1, 0, 3, 0, 2, 1);
		InGameRefills.Fix();
		run.Drag(2, 1, 0, -1);
		CubeNormal cross = InGameRun.Find(CubeType.Cross);
		Assert.NotEqual(TurnManager.State.UserInput, TurnManager.GetState());
		run.Touch(cross);
		run.WaitForInput();
		Assert.Same(cross, InGameRun.Find(CubeType.Cross));

		// In the player's turn the touch fires it, and the turn runs to the next input.
		run.Touch(cross);
		run.WaitForInput();
		Assert.NotEqual(cross, InGameRun.Find(CubeType.Cross));
	}

	[Fact]
	public void ALostStageOffersAContinueAndGoesBackToTheMap()
	{
		var run = new InGameRun("ST01");
		run.WaitForInput();
		EventChannel.SendNotification(InGameEvent.End);
		EventChannel.SendNotification(InGameEvent.UserLose);
		Assert.True(InGameEnd.isEnd);
		Assert.False(InGame.result.completed);
		Assert.Contains("ContinueWindow [", run.Do("wait 0.5\nprint UI Root\n"));
		run.Do("tap UI Root/ContinueWindow/BackToMap\nwait 1\n");
		Assert.Equal("ui", Application.loadedLevelName);
	}

	[Fact]
	public void AnAreaShapeFoundAlongARowClearsItsBranchAndAPooledCubeMovesOnce()
	{
		// ST06: reds at (0,1)..(2,1) and up from (2,1) to (2,3), as a cascade may leave them: the
		// chain match found from (0,1) holds the branch as well.
		var run = new InGameRun("ST06");
		run.WaitForInput();
		InGameRun.Paint(0, 1, 1, 1, 2, 1, 2, 2, 2, 3);
		List<CubeMatrix.Data> cells = CubeMatrix.DetectChainMatch(0, 1, true);
		Assert.Contains(CubeMatrix.Get(2, 2), cells);
		Assert.Contains(CubeMatrix.Get(2, 3), cells);

		// Three reds in column 0 go; the cubes that refill it come back from the pool, and a drag
		// of one of them is one move.
		InGameRun.Paint(0, 0, 0, 1, 1, 2);
		InGameRefills.Fix();
		run.Drag(1, 2, -1, 0);
		run.WaitForInput();
		int moves = 0;
		System.Action<PuzzleEvent, object> count = (eventId, data) => moves += eventId == PuzzleEvent.Move ? 1 : 0;
		EventChannel.puzzleEventReceiver += count;
		run.Drag(0, 6, 1, 0);
		EventChannel.puzzleEventReceiver -= count;
		Assert.Equal(1, moves);
	}

	[Fact]
	public void AfterTheEndEveryColourOfTheSecondPhaseRefillsOrangeToo()
	{
		// ST06 with an orange rate in its second phase beside the other five colours.
		var run = new InGameRun("ST06");
		StageData.cachedStageDetail.cubeRate2nd.orange = 20;
		try
		{
			run.WaitForInput();
			EventChannel.SendNotification(InGameEvent.End);
			InGameRefills.Fix();
			var rolled = new HashSet<CubeColor>();
			for (int i = 0; i < 200; i++)
			{
				rolled.Add(PuzzleCreator.Instance.GetRandomCubeColorByRate());
			}
			Assert.Contains(CubeColor.Orange, rolled);
			Assert.DoesNotContain(CubeColor.Invalid, rolled);
		}
		finally
		{
			StageData.cachedStageDetail.cubeRate2nd.orange = 0;
		}
	}
}

/// <summary>
/// The cubes that refill the board take their colours from UnityEngine.Random, which the game
/// seeds from the clock; a fixed seed before a move gives the same refills (and so the same
/// chains) every run.
/// </summary>
public static class InGameRefills
{
	public static void Fix(int seed = 1)
	{
		UnityEngine.Random.seed = seed;
	}
}

/// <summary>
/// Plays the battle without chance: before each move the board is painted so that the only run of
/// three is the one the move makes, in the colour of the enemy in front (an enemy is only hurt by
/// allies of its colour), and the refills are fixed.
/// </summary>
public static class InGameBattle
{
	public static void PlayUntilEnd(InGameRun run, int moves = 100)
	{
		CubeColor[] normal = { CubeColor.Red, CubeColor.Blue, CubeColor.Pink, CubeColor.Green, CubeColor.Yellow };
		for (int i = 0; i < moves && !InGameEnd.isEnd; i++)
		{
			FieldCharacter enemy = EnemyManager.GetCurrentEnemy();
			if (TurnManager.GetState() != TurnManager.State.UserInput || enemy == null)
			{
				run.Do("wait 1\n");
				continue;
			}
			CubeColor color = (CubeColor)(int)enemy.colors[0];
			if (System.Array.IndexOf(normal, color) < 0)
			{
				color = CubeColor.Red;
			}
			CubeColor[] others = System.Array.FindAll(normal, c => c != color);
			for (int y = 0; y < PuzzleSettings.CountRow; y++)
			{
				for (int x = 0; x < PuzzleSettings.CountColumn; x++)
				{
					CubeNormal cube = InGameRun.Cube(x, y);
					if (cube != null && cube.type == CubeType.Normal)
					{
						cube.SetSprite(others[(x + 2 * y) % 4]);
						// A cube dragged before may be back from the pool under the name Drag gives.
						cube.name = "Cube";
					}
				}
			}
			InGameRun.Paint(color, 0, 1, 1, 1, 2, 2);
			InGameRefills.Fix(i + 1);
			run.Drag(2, 2, 0, -1);
		}
	}
}
