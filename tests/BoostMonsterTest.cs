using System;
using System.Collections.Generic;
using System.Linq;
using DravaLin;
using UnityEngine;
using Xunit;

// The boost monsters of the unit taken into a stage: their buttons, the confirm and detail windows,
// each one's effect, and one use a stage.
public class BoostMonsterTest
{
	const string Menu = "UI Root/BoostMonsterMenu/";
	const string Detail = "UI Root/BoostMonsterDetail";

	/// <summary>A stage with these monsters (all awake) as the unit, run until the player may move.</summary>
	static InGameRun Stage(string stageId, params string[] unit)
	{
		var run = new InGameRun(stageId);
		foreach (HMonster monster in HMonsterData.list)
		{
			monster.recoveredDt = null;
		}
		HMonsterData.SaveUnit(null, unit.Select(HMonsterData.Find).ToList());
		run.WaitForInput();
		return run;
	}

	/// <summary>Taps a slot's button, confirms, and lets the monster do its work.</summary>
	static void Use(InGameRun run, int slot)
	{
		run.Do("tap " + Menu + "Button" + slot + "\nwait 1\ntap UI Root/BoostMonsterConfirm/OK\nwait 8\n");
	}

	static bool Active(string path)
	{
		return GameObject.Find(path) != null;
	}

	static string Count(int slot)
	{
		return GameObject.Find(Menu + "Button" + slot).transform.Find("Badge/Count").GetComponent<UILabel>().text;
	}

	static int Crosses()
	{
		return UnityEngine.Object.FindObjectsOfType<CubeNormal>().Count(cube => cube.type == CubeType.Cross && cube.gameObject.activeInHierarchy);
	}

	static List<CubeColor> Colours()
	{
		var colours = new List<CubeColor>();
		for (int y = 0; y < PuzzleSettings.CountRow; y++)
		{
			for (int x = 0; x < PuzzleSettings.CountColumn; x++)
			{
				colours.Add(InGameRun.Cube(x, y).GetCubeColor());
			}
		}
		return colours;
	}

	[Fact]
	public void TheUnitChosenOnTheMapAppearsInTheStageLockedBelowStage11AndOffline()
	{
		var game = new GameRun();
		game.Do("wait 3\n");
		for (int i = 1; i <= 12; i++)
		{
			HStageData.list.Add(new HStage { stageId = "ST" + i.ToString("00"), areaId = "AR01", star = 3 });
		}
		HStageData.save();
		// The unit as the prepare panel's change window saves it.
		HMonsterData.SaveUnit(null, new[] { "BM_05", "BM_01", "BM_04" }.Select(HMonsterData.Find).ToList());
		game.Restart();
		game.Do("wait 3\ntap UI Root/Map/Map01/Stages/Area01/13\nwait 2\ntap UI Root/Panels/Panel_Prepare/Bottom/Start\nwait 10\n");
		Assert.Equal("ingame", Application.loadedLevelName);
		// The colour bomb and score-up awake, the cross bomb asleep (a new player's, until stage 11's tutorial).
		string menu = game.Do("print UI Root/BoostMonsterMenu\n");
		Assert.Contains("Button1 [sprite frame_BM]\n    Icon [sprite icon_BM_05]", menu);
		Assert.Contains("Button2 [sprite frame_BM]\n    Icon [sprite icon_BM_01]", menu);
		Assert.Contains("Button3 [sprite frame_BM]\n    Icon [sprite icon_BM_04]\n    CurrencyBadge [sprite badge_BM_ruby]", menu);
		Assert.Equal("1", Count(1));
		Assert.Equal("0", Count(3));
		Assert.DoesNotContain("cannot tap", game.Do("tap " + Menu + "Button1\nwait 1\n"));
		Assert.True(Active("UI Root/BoostMonsterConfirm/OK"));

		// Below stage 11, and offline, the same slots show but can't be tapped.
		var locked = new InGameRun("ST05");
		locked.WaitForInput();
		Assert.Contains("Icon [sprite icon_BM_01]", locked.Do("print " + Menu + "Button1\n"));
		Assert.Contains("cannot tap", locked.Do("tap " + Menu + "Button1\n"));
		var offline = new InGameRun("ST12", false);
		offline.WaitForInput();
		Assert.Contains("cannot tap", offline.Do("tap " + Menu + "Button2\n"));
	}

	[Fact]
	public void ConfirmUsesAMonsterOnceAndItThenSleeps()
	{
		var run = Stage("ST12", "BM_01", "BM_03", "BM_02");
		// Closing the confirm window keeps the monster.
		run.Do("tap " + Menu + "Button1\nwait 1\n");
		Assert.Contains("Name [label \"Score Up\"]", run.Do("print UI Root/BoostMonsterConfirm\n"));
		run.Do("tap UI Root/BoostMonsterConfirm/Close\nwait 1\n");
		Assert.Equal("1", Count(1));
		Assert.False(BoostData.HasKey(BoostData.Key.ScoreUp));

		Use(run, 1);
		Assert.Equal("0", Count(1));
		Assert.True(BoostData.HasKey(BoostData.Key.ScoreUp));
		Assert.InRange(HMonsterData.Find("BM_01").remainingTime, 1790, 1800);
		// Tapped again in the same wave, the confirm window says it can't be used.
		run.Do("tap " + Menu + "Button1\nwait 1\n");
		Assert.True(Active("UI Root/BoostMonsterConfirm/CantUse"));
		Assert.False(Active("UI Root/BoostMonsterConfirm/OK"));
		run.Do("tap UI Root/BoostMonsterConfirm/Close\nwait 1\n");

		// A used bomb opens the sleeping monster's detail, with the wake-up button and no use.
		Use(run, 2);
		Assert.Equal("0", Count(2));
		run.Do("tap " + Menu + "Button2\nwait 1\n");
		Assert.True(Active(Detail + "/WakeUp"));
		Assert.False(Active(Detail + "/Use"));
		Assert.Contains("Monster [sprite BM_03_art]", run.Do("print " + Detail + "\n"));
		Assert.Contains("Time [label \"", run.Do("print " + Detail + "/Time\n"));
		run.Do("tap " + Detail + "/Close\nwait 1\n");
		Assert.False(Active(Detail));
		Assert.Equal("0", Count(2));
	}

	/// <summary>Where each cube (by its spawn id) is now.</summary>
	static Dictionary<string, CubePosition> Cubes()
	{
		var cubes = new Dictionary<string, CubePosition>();
		for (int y = 0; y < PuzzleSettings.CountRow; y++)
		{
			for (int x = 0; x < PuzzleSettings.CountColumn; x++)
			{
				CubeBase cube = CubeMatrix.Get(x, y).cube;
				if (cube != null)
				{
					cubes[cube.id] = new CubePosition(x, y);
				}
			}
		}
		return cubes;
	}

	[Theory]
	[InlineData("BM_03", CubeType.Area)]
	[InlineData("BM_04", CubeType.Cross)]
	[InlineData("BM_05", CubeType.Color)]
	public void BombsMakeASpecialCubeThatClearsItsCubes(string id, CubeType type)
	{
		var run = Stage("ST12", id, "BM_01", "BM_02");
		Assert.Null(InGameRun.Find(type));
		// A board of normal cubes with no run of three, so that nothing but the bomb clears.
		InGameRun.Paint();
		Use(run, 1);
		CubeNormal bomb = InGameRun.Find(type);
		Assert.NotNull(bomb);
		Assert.Equal(TurnManager.State.UserInput, TurnManager.GetState());

		// Set off, it clears its cubes: they leave the board (the bomb itself stays, recoloured).
		int bx = bomb.matrixPosition.x;
		int by = bomb.matrixPosition.y;
		Dictionary<string, CubePosition> before = Cubes();
		List<CubeColor> colours = Colours();
		run.Touch(bomb);
		run.Do("wait 4\n");
		Dictionary<string, CubePosition> after = Cubes();
		var cleared = new HashSet<int>(before.Where(cube => !after.ContainsKey(cube.Key)).Select(cube => cube.Value.x + 10 * cube.Value.y));
		for (int y = 0; y < PuzzleSettings.CountRow; y++)
		{
			for (int x = 0; x < PuzzleSettings.CountColumn; x++)
			{
				bool reached = type == CubeType.Area ? Math.Abs(x - bx) <= 1 && Math.Abs(y - by) <= 1
					: type == CubeType.Cross ? x == bx || y == by
					: colours[x + PuzzleSettings.CountColumn * y] == CubeSpecialColor.removeColor;
				if (reached && (x != bx || y != by))
				{
					Assert.Contains(x + 10 * y, cleared);
				}
			}
		}
	}

	[Fact]
	public void ShuffleReshufflesTheBoard()
	{
		var run = Stage("ST12", "BM_06", "BM_01", "BM_02");
		List<CubeColor> before = Colours();
		Use(run, 1);
		List<CubeColor> after = Colours();
		Assert.NotEqual(before, after);
		Assert.Equal(before.OrderBy(c => c), after.OrderBy(c => c));
	}

	[Fact]
	public void ScoreUpRaisesPointsAndCoinMakesEnemiesDropCoins()
	{
		var run = Stage("ST12", "BM_01", "BM_02", "BM_03");
		Use(run, 1);
		// 300% more: a cube's 10 points count 40, and a run of three at least 120.
		int score = InGameScore.scoreAll;
		InGameScore.Add(InGameScore.Type.RemovedCube, InGameScore.PointRemovedCube);
		Assert.Equal(score + 40, InGameScore.scoreAll);
		InGameRun.Paint(0, 0, 1, 0, 3, 0);
		score = InGameScore.scoreAll;
		run.Drag(3, 0, -1, 0);
		Assert.True(InGameScore.scoreAll - score >= 120);
		run.WaitForInput();

		Use(run, 2);
		Assert.Equal(10, BoostData.GetDetail(BoostData.Key.GenerateCoin).value);
		List<FieldCharacter> enemies = EnemyManager.GetCurrentWaveAllEnemies().Cast<FieldCharacter>().ToList();
		Assert.NotEmpty(enemies);
		Assert.All(enemies, enemy => Assert.NotNull(enemy.GetComponent<FieldEnemyCoinGenerator>()));
		// Both last for this wave only.
		EventChannel.SendNotification(InGameEvent.PrepareNextWave);
		Assert.False(BoostData.Exists());
	}

	[Fact]
	public void ShuffleOfABoardThatMatchesHoweverItLiesGivesUpAndPlayGoesOn()
	{
		// Every cube red: each shuffle holds a match, so the shuffle stops after its retries.
		var run = Stage("ST12", "BM_06", "BM_01", "BM_02");
		InGameRun.PaintAllBut(CubeColor.Red);
		Use(run, 1);
		Assert.False(CubeShuffle.withinShuffle);
		run.WaitForInput();
	}

	// The server keeps the sleep: the detail gives the use button for a monster the server has awake, and none for
	// a wake-up that the server refuses.
	[Fact]
	public void TheDetailGivesTheUseButtonOnlyForAMonsterTheServerHasAwake()
	{
		var run = new InGameRun("ST12");
		// The device thinks BM_01 asleep; the server has it awake.
		HMonsterData.Find("BM_01").Sleep(DateTime.Now, 1800);
		HMonsterData.SaveUnit(null, new[] { "BM_01", "BM_03", "BM_02" }.Select(HMonsterData.Find).ToList());
		run.WaitForInput();
		Assert.Equal("0", Count(1));
		run.Do("tap " + Menu + "Button1\nwait 1\n");
		Assert.True(Active(Detail + "/Use"));
		Assert.False(Active(Detail + "/WakeUp"));
		run.Do("tap " + Detail + "/Use\nwait 8\n");
		Assert.True(BoostData.HasKey(BoostData.Key.ScoreUp));

		// The device thinks it has the rubies; the server, which has none, refuses.
		Use(run, 2);
		run.Do("tap " + Menu + "Button2\nwait 1\n");
		HUserData.detail.ruby = 5;
		run.Do("tap " + Detail + "/WakeUp\nwait 1\n");
		Assert.True(Active(Detail + "/WakeUp"));
		Assert.False(Active(Detail + "/Use"));
		Assert.Equal("0", Count(2));
	}
}
