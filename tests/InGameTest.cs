using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Starts a stage the way the world map does (StageData.CacheStageDetail, then "ingame") and drives
// it through the player's commands.
public sealed class InGameRun
{
	public readonly GameRun game;

	public InGameRun(string stageId, bool online = true)
	{
		game = new GameRun("title", online);
		game.Do("wait 2\n");
		EnsureStageData();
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

	/// <summary>Drags the cube at (x, y) by a cell in the given direction.</summary>
	public string Drag(int x, int y, int dx, int dy)
	{
		CubeNormal cube = Cube(x, y);
		cube.name = "Drag" + x + "_" + y;
		return Do("press " + PathOf(cube) + "\ndrag " + (dx * 60) + " " + (dy * 60) + "\nrelease\nwait 2\n");
	}

	/// <summary>The world map's stage list, or a list of its own while Resources has none.</summary>
	static void EnsureStageData()
	{
		if (StageData.Instance.stageList == null)
		{
			StageData.Instance.stageList = TestStageList();
		}
	}

	static StageList TestStageList()
	{
		StageList list = ScriptableObject.CreateInstance<StageList>();
		list.details = new List<StageList.Detail>();
		for (int i = 1; i <= 12; i++)
		{
			StageList.Detail stage = new StageList.Detail();
			stage.stageId = "ST" + i.ToString("000");
			stage.areaId = "AR0" + ((i - 1) / 6 + 1);
			stage.puzzlePattern = "PuzzlePattern/" + stage.stageId;
			stage.enemySet = stage.stageId;
			stage.existsBoss = true;
			stage.fieldSize = 1f;
			stage.star1 = 100;
			stage.star2 = 1000;
			stage.star3 = 3000;
			foreach (StageList.CubeRate rate in new[] { stage.cubeRate1st, stage.cubeRate2nd })
			{
				rate.red = rate.blue = rate.yellow = rate.green = rate.pink = 20f;
			}
			list.details.Add(stage);
		}
		return list;
	}
}

public class InGameTest
{
	[Fact]
	public void IntroRunsToStart()
	{
		var run = new InGameRun("ST001");
		run.WaitForInput();
		string output = run.Do("print\n");
		Assert.Contains("PuzzleBase", output);
	}
}
