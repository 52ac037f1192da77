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
		// Paint leaves the cages' cubes in their random colours, which can line up with the painted
		// cells (a pink cage 2 between the pinks at (5,1) and (5,3)); orange, which no other cube has, cannot.
		InGameRun.Paint(CubeColor.Orange, 1, 2, 5, 2);
		InGameRefills.Fix();
		run.Drag(2, 2, 0, -1);
		Assert.Null(At<GimmickTomb1>(0, 0));
		Assert.NotNull(At<GimmickTomb4>(6, 0));

		// The cage's cube in a line of three: cage 1 opens and leaves its cube in the cell.
		run.WaitForInput();
		InGameRun.Paint(1, 2, 2, 2, 3, 3);
		InGameRun.Paint(CubeColor.Orange, 5, 2);
		InGameRefills.Fix();
		run.Drag(3, 3, 0, -1);
		Assert.Null(At<GimmickJailCell1>(1, 2));
		Assert.NotNull(InGameRun.Cube(1, 2));

		// Cage 2 takes two matches.
		for (int i = 0; i < 2; i++)
		{
			run.WaitForInput();
			Assert.NotNull(At<GimmickJailCell2>(5, 2));
			InGameRun.Paint(5, 2, 4, 2, 3, 3);
			InGameRefills.Fix();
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

	[Fact]
	public void TheDeathCorpseHopsEachTurnAndLeavesAZombieBehind()
	{
		// ST05: a grey death corpse at (3,4). A match on the bottom row, away from it, ends each turn.
		var run = new InGameRun("ST05");
		run.WaitForInput();
		GimmickDeath death = Object.FindObjectOfType<GimmickDeath>();
		for (int turn = 0; turn < 2; turn++)
		{
			CubePosition from = new CubePosition(death.matrixPosition);
			Assert.Same(death, CubeMatrix.Get(from.x, from.y).cube);
			InGameRun.Paint(CubeColor.Red, 4, 0, 5, 0, 6, 1);
			run.Drag(6, 1, 0, -1);
			run.WaitForInput();
			CubePosition to = death.matrixPosition;
			Assert.Equal(1, Mathf.Max(Mathf.Abs(to.x - from.x), Mathf.Abs(to.y - from.y)));
			Assert.Same(death, CubeMatrix.Get(to.x, to.y).cube);
			CubeNormal left = InGameRun.Cube(from.x, from.y);
			Assert.True(left.isZombie);
			Assert.Equal(death.zombieColor, left.color);
		}
	}

	static int GreyEnemies()
	{
		int count = 0;
		foreach (FieldEnemy enemy in Object.FindObjectsOfType<FieldEnemy>())
		{
			if (enemy.gameObject.activeInHierarchy && enemy.detail != null && enemy.detail.color == FieldCharacterColor.Invalid)
			{
				count++;
			}
		}
		return count;
	}

	[Fact]
	public void EachCurseSendsAZombieEnemyAtTheEndOfTheTurn()
	{
		// ST05: curses under (1,1) and (5,1); its waves hold no grey enemy.
		var run = new InGameRun("ST05");
		run.WaitForInput();
		Assert.Equal(0, GreyEnemies());
		InGameRun.Paint(CubeColor.Red, 4, 5, 5, 5, 6, 6);
		run.Drag(6, 6, 0, -1);
		run.WaitForInput();
		Assert.Equal(2, CubeMatrix.FindCurse().Count);
		Assert.Equal(2, GreyEnemies());
	}

	[Fact]
	public void AColourBombFiredWhileAGreyZombieLeadsTheEnemiesClearsAColourOfTheBoard()
	{
		// ST05: five blues in the bottom row make a colour bomb at (2,0); blue allies cannot hurt
		// the red enemies, and at the turn's end the curses send their grey zombies.
		var run = new InGameRun("ST05");
		run.WaitForInput();
		InGameRun.Paint();
		InGameRun.Paint(CubeColor.Blue, 0, 0, 1, 0, 3, 0, 4, 0, 2, 1);
		InGameRefills.Fix();
		run.Drag(2, 1, 0, -1);
		CubeNormal bomb = InGameRun.Find(CubeType.Color);
		run.WaitForInput();
		// The reds fall as red allies would fell them: a grey zombie is the current enemy.
		foreach (FieldEnemy enemy in Object.FindObjectsOfType<FieldEnemy>())
		{
			if (enemy.gameObject.activeInHierarchy && enemy.colors[0] == FieldCharacterColor.Red)
			{
				enemy.Hit(enemy.colors, enemy.health);
			}
		}
		// The bomb is touched in the player's turn: the game takes no touch outside it.
		run.WaitForInput();
		Assert.Equal("Zombie", ((FieldEnemy)EnemyManager.GetCurrentEnemy()).detail.enemyId);

		// With no enemy colour the bomb takes one of the board's, and allies of it go out. The pick
		// and the refills come from a fixed seed; with 5 a pick that counted the bomb's own Invalid took it.
		InGameRefills.Fix(5);
		run.Touch(bomb);
		// Read at once: a colour bomb made by the cascade that follows sets it back to Invalid.
		CubeColor removed = CubeSpecialColor.removeColor;
		run.Do("wait 4\n");
		Assert.Contains(removed, new[] { CubeColor.Red, CubeColor.Blue, CubeColor.Yellow, CubeColor.Green, CubeColor.Pink });
		bool deployed = false;
		foreach (FieldAlly ally in Object.FindObjectsOfType<FieldAlly>())
		{
			deployed |= ally.gameObject.activeInHierarchy && ally.colors[0] == removed.ConvertToCharactorColor();
		}
		Assert.True(deployed);
		run.WaitForInput();
	}

	/// <summary>
	/// Makes the red match at (0,1)..(2,1) by dragging (2,2) down, keeping the rest of the board
	/// (and the cubes that refill it) without a move while the board settles.
	/// </summary>
	static string MatchLeavingNoMove(InGameRun run, CubeColor rest)
	{
		InGameRun.PaintAllBut(rest);
		InGameRun.Paint();
		InGameRun.Paint(0, 1, 1, 1, 2, 2);
		if (rest == CubeColor.Random)
		{
			InGameRun.PaintAllBut(rest, 0, 1, 1, 1, 2, 2);
		}
		InGameRun.Cube(2, 2).name = "Moved";
		string output = run.Do("press " + InGameRun.PathOf(InGameRun.Cube(2, 2)) + "\ndrag 0 -70\nrelease\n");
		for (int i = 0; i < 20; i++)
		{
			output += run.Do("wait 0.05\n");
			if (rest == CubeColor.Random)
			{
				InGameRun.PaintAllBut(rest);
			}
			else
			{
				InGameRun.Paint();
			}
		}
		return output;
	}

	[Fact]
	public void ABoardWithNoMoveReshufflesAndPlayGoesOn()
	{
		var run = new InGameRun("ST06");
		run.WaitForInput();
		MatchLeavingNoMove(run, CubeColor.Green);
		Assert.Null(InGameRun.FindMove());
		Assert.True(CubeShuffle.withinShuffle || run.Do("wait 0.5\n") != null && CubeShuffle.withinShuffle);
		Assert.Contains("ShuffleMessage [", run.Do("print UI Root\n"));
		run.WaitForInput();
		Assert.NotNull(InGameRun.FindMove());
		Assert.False(InGameEnd.isEnd);
	}

	static bool HintShown(InGameRun run, float seconds)
	{
		for (float waited = 0f; waited < seconds; waited += 0.25f)
		{
			run.Do("wait 0.25\n");
			if (Object.FindObjectsOfType<EffectHint>().Length > 0)
			{
				return true;
			}
		}
		return false;
	}

	[Fact]
	public void AHintShowsAfterIdleTime()
	{
		var run = new InGameRun("ST06");
		run.WaitForInput();
		Assert.False(HintShown(run, 2f));
		Assert.True(HintShown(run, 3f));
	}

	[Fact]
	public void MatchesDefeatEveryWaveAndTheBossAndTheWinIsSavedAndShownOnTheMap()
	{
		var run = new InGameRun("ST01");
		run.WaitForInput();
		Assert.Equal(1, EnemyManager.GetCurrentWaveNumber());
		InGameBattle.PlayUntilEnd(run);
		Assert.True(EnemyManager.IsLastWave());
		for (int i = 0; i < 30 && InGame.result == null; i++)
		{
			run.Do("wait 1\n");
		}
		run.Do("wait 2\n");
		Assert.True(InGame.result.completed);
		int stars = InGame.result.starCount;
		Assert.InRange(stars, 1, 3);
		string window = run.Do("print UI Root/ResultWindow\n");
		Assert.Contains("Score [label \"" + InGame.result.scoreAll + "\"]", window);
		Assert.Contains("Star" + stars + " [sprite result_star]", window);
		Assert.Equal(stars, DravaLin.HStageData.Find("ST01").star);

		run.Do("tap UI Root/ResultWindow/BackToMap\nwait 3\n");
		Assert.Equal("ui", Application.loadedLevelName);
		Assert.Contains("1 [sprite button_stage_star" + stars + "]", run.Do("print UI Root/Map/Map01/Stages/Area01\n"));
	}

	static void BuyRubies(GameRun game)
	{
		game.Do("wait 3\n");
		Unibiller.SucceedNextPurchaseForTest();
		Panel_Buy_Ruby panel = GameObject.Find("UI Root/Panels").transform.Find("Panel_Buy_Ruby").GetComponent<Panel_Buy_Ruby>();
		panel.gameObject.SetActive(true);
		panel.productID = "ruby_006";
		game.Do("tap " + InGameRun.PathOf(panel.button_ok.transform) + "\nwait 2\n");
	}

	[Fact]
	public void NoMoveLeftLosesAndAContinueIsRefusedWithoutRubiesAndResumesWithThem()
	{
		var run = new InGameRun("ST06");
		run.WaitForInput();
		MatchLeavingNoMove(run, CubeColor.Random);
		run.Do("wait 3\n");
		Assert.True(InGameEnd.isEnd);
		Assert.False(InGame.result.completed);
		run.Do("tap UI Root/ContinueWindow/Continue\nwait 2\n");
		Assert.True(InGameEnd.isEnd);
		string ui = run.Do("print UI Root\n");
		Assert.Contains("ContinueWindow [", ui);
		// The lack-of-rubies dialog shows, and its OK opens the ruby shop.
		Assert.Contains("Dialog_LackOfJewel", ui);
		Assert.DoesNotContain("Dialog_LackOfJewel (inactive)", ui);
		run.Do("tap UI Root/Common/Dialog_LackOfJewel/Container/Submit\nwait 1\n");
		Assert.DoesNotContain("Panel_Ruby (inactive)", run.Do("print UI Root\n"));

		run = new InGameRun("ST06", true, BuyRubies);
		run.WaitForInput();
		MatchLeavingNoMove(run, CubeColor.Random);
		run.Do("wait 3\n");
		Assert.True(InGameEnd.isEnd);
		run.Do("tap UI Root/ContinueWindow/Continue\nwait 2\n");
		Assert.False(InGameEnd.isEnd);
		Assert.Null(InGame.result);
		Assert.Contains("ContinueWindow (inactive)", run.Do("print UI Root\n"));
		// The intro plays again and the player may move.
		run.WaitForInput();
		Assert.False(InGameEnd.isEnd);
	}

	/// <summary>The princess cube on the board, or null.</summary>
	static CubeNormal Princess()
	{
		foreach (CubeNormal cube in Object.FindObjectsOfType<CubeNormal>())
		{
			if (cube.color == CubeColor.Princess && cube.gameObject.activeInHierarchy)
			{
				return cube;
			}
		}
		return null;
	}

	[Fact]
	public void MatchesBeneathThePrincessBringHerToHerExitAndSendHerToTheField()
	{
		// ST05: the princess at (3,6) above her exit at (3,0); the death corpse stands in column 0.
		var run = new InGameRun("ST05");
		run.WaitForInput();
		CubeNormal princess = Princess();
		Assert.Same(princess, InGameRun.Cube(3, 6));
		Assert.NotNull(CubeMatrix.Get(3, 0).backgroundGimmick.go.GetComponent<GimmickPrincessExit>());

		// Repaint without a run of three, the princess kept; dragging (3,3) down then lines up reds
		// at (3,0)..(3,2) and blues at (3,3)..(3,5): all six cells beneath her go at once.
		InGameRun.Paint();
		// Paint recolours her too: she gets her colour back.
		princess.SetSprite(CubeColor.Princess);
		InGameRun.Paint(CubeColor.Red, 3, 0, 3, 1, 3, 3);
		InGameRun.Paint(CubeColor.Blue, 3, 2, 3, 4, 3, 5);
		run.Drag(3, 3, 0, -1);
		for (int i = 0; i < 10 && Princess() != null; i++)
		{
			run.Do("wait 0.5\n");
		}

		// She reached the exit and left the board for the field as a princess ally.
		Assert.Null(Princess());
		bool sent = false;
		foreach (FieldAllyPrincess ally in Object.FindObjectsOfType<FieldAllyPrincess>())
		{
			sent |= ally.gameObject.activeInHierarchy;
		}
		Assert.True(sent);
	}

	/// <summary>
	/// A swap whose matches are all in colours no enemy of the stage has, the highest on the board
	/// (the least likely to bring a run down in the cascade), or null.
	/// </summary>
	static int[] MoveAvoiding(params CubeColor[] enemyColours)
	{
		for (int y = PuzzleSettings.CountRow - 1; y >= 0; y--)
		{
			for (int x = 0; x < PuzzleSettings.CountColumn; x++)
			{
				foreach (int[] d in new[] { new[] { 1, 0 }, new[] { 0, 1 } })
				{
					CubeMatrix.Data a = CubeMatrix.Get(x, y);
					CubeMatrix.Data b = CubeMatrix.Get(x + d[0], y + d[1]);
					if (b == null || !a.CanMove() || !b.CanMove() || !(a.cube is CubeNormal) || !(b.cube is CubeNormal) || a.cube.type != CubeType.Normal || b.cube.type != CubeType.Normal)
					{
						continue;
					}
					bool aMatches = CubeMatrix.FindMatch(a.cube.GetCubeColor(), b.position, a.position).Count > 0;
					bool bMatches = CubeMatrix.FindMatch(b.cube.GetCubeColor(), a.position, b.position).Count > 0;
					if ((aMatches || bMatches) && !(aMatches && System.Array.IndexOf(enemyColours, a.cube.GetCubeColor()) >= 0)
						&& !(bMatches && System.Array.IndexOf(enemyColours, b.cube.GetCubeColor()) >= 0))
					{
						return new[] { x, y, d[0], d[1] };
					}
				}
			}
		}
		return null;
	}

	[Fact]
	public void EnemiesNotAnsweredWithTheirColourBreakTheBase()
	{
		// ST01 from its own board: the player matches only colours that none of the stage's enemies
		// has (its waves and boss in EnemySet.json) wherever the board allows, and any match only
		// where it doesn't. Allies of other colours fall to the enemies' blows, the enemies reach
		// the base, and its one health goes with the first blow.
		var run = new InGameRun("ST01");
		run.WaitForInput();
		Assert.Equal(1, FieldBaseAlly.GetInstance().GetHealth());
		CubeColor[] enemyColours = StageData.FindEnemySet("ST01").ConvertAll(enemy => (CubeColor)(int)enemy.color).ToArray();
		for (int move = 1; move <= 40 && !InGameEnd.isEnd; move++)
		{
			int[] swap = MoveAvoiding(enemyColours) ?? InGameRun.FindMove();
			InGameRefills.Fix(move);
			run.Drag(swap[0], swap[1], swap[2], swap[3]);
			for (int i = 0; i < 40 && TurnManager.GetState() != TurnManager.State.UserInput && !InGameEnd.isEnd; i++)
			{
				run.Do("wait 0.25\n");
			}
		}
		Assert.True(InGameEnd.isEnd);
		Assert.Equal(0, FieldBaseAlly.GetInstance().GetHealth());
		// The base's fall shows the continue window; the stage is not completed.
		run.Do("wait 3\n");
		Assert.Contains("ContinueWindow [", run.Do("print UI Root\n"));
		Assert.False(InGame.result.completed);
	}

	[Fact]
	public void ACorpseThatFindsNoCubeUnderItGoesAndTheTurnsGoOn()
	{
		// ST05: the corpse's appear step played on a cell that holds no normal cube (it holds the
		// corpse itself by then) despawns it; it takes no part in the next turn's hops.
		var run = new InGameRun("ST05");
		run.WaitForInput();
		GimmickDeath death = Object.FindObjectOfType<GimmickDeath>();
		death.SendMessage("OnStartedAppearDirection");
		Assert.False(death.gameObject.activeInHierarchy);
		Assert.False(GimmickDeath.Exists());
		InGameRun.Paint(CubeColor.Red, 4, 0, 5, 0, 6, 1);
		run.Drag(6, 1, 0, -1);
		run.WaitForInput();
	}

	static bool Near(Vector3 a, Vector3 b)
	{
		return Vector3.Distance(a, b) < 0.01f;
	}

	[Fact]
	public void EffectsAndCoinsShowWhereTheyAreMadeOnAFieldAwayFromTheOrigin()
	{
		var run = new InGameRun("ST01");
		run.WaitForInput();
		Field.Instance.transform.localPosition = new Vector3(0f, 100f, 0f);

		// A spawner and a mover on the field make their effect where they stand.
		GameObject at = InGamePrefabs.Child(Field.Instance.gameObject, "At", 50f, 20f);
		at.AddComponent<EffectSpawner>().effectPrefab = new GameObject("Spawned");
		at.AddComponent<EffectMover>().effectPrefab = new GameObject("Moved");
		at.GetComponent<EffectSpawner>().MakeEffectHere();
		at.GetComponent<EffectMover>().MakeEffectHere();
		Assert.True(Near(at.transform.position, GameObject.Find("Spawned(Clone)").transform.position));
		Assert.True(Near(at.transform.position, GameObject.Find("Moved(Clone)").transform.position));

		// A coin slides sideways on the field, keeping its height there.
		EffectCoinGenerator.Create(1, new Vector3(0f, 300f, 0f));
		run.Do("wait 0.5\n");
		EffectCoin coin = System.Array.Find(Object.FindObjectsOfType<EffectCoin>(), c => c.gameObject.activeInHierarchy);
		Assert.Equal(300f, coin.transform.localPosition.y, 1);
	}

	[Fact]
	public void TheDeployHandlerRunsOnceAndAUnitWithoutAnAttackColliderSpawns()
	{
		var run = new InGameRun("ST01");
		run.WaitForInput();
		FieldBaseAlly leader = FieldBaseAlly.GetInstance();
		int calls = 0;
		// Set while nothing deploys, it runs at once, and not again when an ally lands later.
		leader.SetDeployCompletedHandler(() => calls++);
		Assert.Equal(1, calls);
		leader.Deploy(new List<FieldEventData.DeployAlly> { new FieldEventData.DeployAlly(CubeColor.Red, 1, new CubePosition(0, 0)) });
		run.Do("wait 2\n");
		Assert.Equal(1, calls);
		// At the cap too it runs once.
		while (leader.deployCounter.GetDeployCount() < 99)
		{
			leader.deployCounter.Increment();
		}
		leader.SetDeployCompletedHandler(() => calls++);
		Assert.Equal(2, calls);

		GameObject unit = new GameObject("Unit");
		unit.AddComponent<HorizontalCollider>();
		FieldEnemy enemy = unit.AddComponent<FieldEnemy>();
		enemy.Spawn(Vector3.zero, Field.Instance.transform);
		Assert.True(unit.activeSelf);
		enemy.Despawn();
	}

	[Fact]
	public void TheLastBossTakenOffAfterALossDeclaresNoWin()
	{
		var run = new InGameRun("ST01");
		run.WaitForInput();
		EventChannel.SendNotification(InGameEvent.End);
		EventChannel.SendNotification(InGameEvent.UserLose);
		Field.Instance.transform.Find("Boss(Clone)").GetComponent<FieldBoss>().Despawn();
		run.Do("wait 3\n");
		Assert.False(InGame.result.completed);
		Assert.Contains("ContinueWindow [", run.Do("print UI Root\n"));
	}
}

public class InGameReleaseTest
{
	[Fact]
	public void TheWindowIsNotReleasedEvenByASpecialCubesLineAcrossIt()
	{
		// ST03: the window at (3,3). Four reds in column 2 from row 3 up make a cross cube where
		// the swapped cube lands, (2,3), in the window's row (nothing beneath it goes, so it stays).
		var run = new InGameRun("ST03");
		run.WaitForInput();
		GimmickWindow window = CubeMatrix.Get(3, 3).cube as GimmickWindow;
		Assert.NotNull(window);
		InGameRun.Paint(2, 4, 2, 5, 2, 6, 1, 3);
		InGameRefills.Fix();
		run.Drag(1, 3, 1, 0);
		run.WaitForInput();
		CubeNormal cross = InGameRun.Find(CubeType.Cross);
		Assert.Equal(2, cross.matrixPosition.x);
		Assert.Equal(3, cross.matrixPosition.y);

		// Touched, the cross clears its row on both sides of the window; the window has no
		// release and stays.
		string beyond = InGameRun.Cube(4, 3).id;
		run.Touch(cross);
		run.WaitForInput();
		Assert.NotEqual(beyond, InGameRun.Cube(4, 3).id);
		Assert.Same(window, CubeMatrix.Get(3, 3).cube);
		Assert.True(window.gameObject.activeInHierarchy);
	}

	[Fact]
	public void TheDeathCorpseIsReleasedByASpecialCubesBlast()
	{
		// ST05: the corpse at (0,4). A swap lines up four reds in column 1: a cross cube is made
		// there, and at the turn's end the corpse hops onto a diagonal, into column 1 as well.
		var run = new InGameRun("ST05");
		run.WaitForInput();
		GimmickDeath death = Object.FindObjectOfType<GimmickDeath>();
		InGameRun.Paint(1, 2, 1, 3, 1, 5, 2, 4);
		InGameRefills.Fix();
		run.Drag(2, 4, -1, 0);
		run.WaitForInput();
		CubeNormal cross = InGameRun.Find(CubeType.Cross);
		Assert.Equal(1, cross.matrixPosition.x);
		CubePosition at = new CubePosition(death.matrixPosition);
		Assert.Equal(1, at.x);
		Assert.Same(death, CubeMatrix.Get(at.x, at.y).cube);

		// Touched, the cross clears its column: the corpse is released, its cell holds a plain cube
		// again, and with no corpse left no cube turns zombie at the turn's end.
		int zombies = Zombies();
		run.Touch(cross);
		run.WaitForInput();
		Assert.False(GimmickDeath.Exists());
		Assert.False(death.gameObject.activeInHierarchy);
		Assert.IsType<CubeNormal>(CubeMatrix.Get(at.x, at.y).cube);
		Assert.Equal(zombies, Zombies());
	}

	static int Zombies()
	{
		int count = 0;
		foreach (CubeNormal cube in Object.FindObjectsOfType<CubeNormal>())
		{
			if (cube.isZombie && cube.gameObject.activeInHierarchy)
			{
				count++;
			}
		}
		return count;
	}
}
