using DravaLin;
using UnityEngine;
using Xunit;

// The world map ("ui" scene) driven through the player from the start.
public class WorldMapTest
{
	const string Stages = "UI Root/Map/Map01/Stages/";

	[Fact]
	public void MapShowsStarsAndLocksAndALockedStageCannotStart()
	{
		var game = new GameRun();
		string shown = game.Do("wait 3\nprint " + Stages + "Area01\n");
		Assert.Contains("  1 [sprite button_stage_star0]\n    Label [label \"1\"]", shown);
		Assert.Contains("  2 [sprite button_stage_noplay]\n    Label [label \"2\"]", shown);
		Assert.Contains("cannot tap", game.Do("tap " + Stages + "Area01/2\n"));
		Assert.False(GameObject.Find("UI Root/Panels").transform.Find("Panel_Prepare").gameObject.activeSelf);
	}

	[Fact]
	public void StartSpendsAHeartAndWithNoneTheNeedHeartPanelOpens()
	{
		var game = new GameRun();
		game.Do("wait 3\ntap " + Stages + "Area01/1\nwait 2\n");
		Assert.Contains("STAGE 1", game.Do("print UI Root/Panels/Panel_Prepare/Top/StageNumber\n"));
		HUserData.detail.heart = 0;
		game.Do("tap UI Root/Panels/Panel_Prepare/Bottom/Start\nwait 1\n");
		Assert.NotNull(GameObject.Find("UI Root/Panels/Panel_Need_Heart(Clone)"));

		game.Restart();
		game.Do("wait 3\ntap " + Stages + "Area01/1\nwait 2\n");
		int hearts = HUserData.detail.heart;
		Assert.True(hearts > 0);
		string output = game.Do("tap UI Root/Panels/Panel_Prepare/Bottom/Start\nwait 4\n");
		Assert.Equal(hearts - 1, HUserData.detail.heart);
		Assert.Equal("ingame", Application.loadedLevelName);
	}

	[Fact]
	public void PreparePanelShowsTheStageData()
	{
		var game = GameRun.WithStagesCleared(1, 1);
		string shown = game.Do("wait 3\ntap " + Stages + "Area01/1\nwait 2\nprint UI Root/Panels/Panel_Prepare/Top\n");
		Assert.Contains("StageNumber [label \"STAGE 1\"]", shown);
		// One star won, the score for the second shown.
		Assert.Contains("Star1 [sprite icon_star]\n    Score1", shown);
		Assert.Contains("Star2 (inactive) [sprite icon_star]\n    Score2 [sprite WIN_star_score]\n      Label [label \"3000\"]", shown);
		Assert.Equal(0.15f, GameObject.Find("UI Root/Panels/Panel_Prepare/Top/ProgressBar").GetComponent<UISlider>().value);
	}

	[Fact]
	public void WarpGatesMoveBetweenTheMaps()
	{
		var game = new GameRun();
		game.Do("wait 3\ntap " + Stages + "WarpGateIcon\nwait 1\n");
		Assert.NotNull(GameObject.Find("UI Root/Panels/Panel_Warp/Mask"));
		game.Do("wait 6\n");
		Assert.Null(GameObject.Find("UI Root/Map/Map01"));
		Assert.NotNull(GameObject.Find("UI Root/Map/Map02/Stages/Area13/180"));
		Assert.Null(GameObject.Find("UI Root/Panels/Panel_Warp/Mask"));
		game.Do("tap UI Root/Map/Map02/Stages/WarpGate\nwait 7\n");
		Assert.NotNull(GameObject.Find(Stages + "Area01/1"));
		Assert.Null(GameObject.Find("UI Root/Map/Map02"));

		// The world map panel warps to an area of the other map.
		game.Do("tap UI Root/Bottom/WorldMap\nwait 2\ntap UI Root/Panels/Panel_WorldMap/Container/ScrollView/Grid/88/Image\nwait 8\n");
		Assert.NotNull(GameObject.Find("UI Root/Map/Map02/Stages/Area13/180"));
	}

	[Fact]
	public void AfterAWinTheNewestLineTurnsOrangeAndTheNextStageOpensAndIsSelected()
	{
		var run = new InGameRun("ST01");
		run.WaitForInput();
		EventChannel.SendNotification(InGameEvent.End);
		EventChannel.SendNotification(InGameEvent.UserWin);
		for (int i = 0; i < 30 && InGame.result == null; i++)
		{
			run.Do("wait 1\n");
		}
		string map = run.Do("wait 2\ntap UI Root/ResultWindow/BackToMap\nwait 0.5\nprint " + Stages + "Area01\n");
		Assert.Contains("StagelinePrefab(Clone) [sprite map_line_OFF]\n  2 [sprite button_stage_noplay]", map);
		map = run.Do("wait 2\nprint " + Stages + "Area01\n");
		Assert.Contains("StagelinePrefab(Clone) [sprite map_line]\n  2 [sprite button_stage_star0]\n    Label [label \"2\"]\n    StagelinePrefab(Clone) [sprite map_line_OFF]\n    SelectedEffect", map);
		Assert.Contains("STAGE 2", run.Do("tap " + Stages + "Area01/2\nwait 2\nprint UI Root/Panels/Panel_Prepare/Top/StageNumber\n"));
	}

	// Saves the hearts and when the one now coming back started, secondsAgo before now.
	static void SaveHearts(int heart, int secondsAgo)
	{
		HUserData.detail.heart = heart;
		HUserData.detail.saved = false;
		HUserData.save();
		PlayerPrefs.SetString("recovered", HUtil.Encrypt(System.DateTime.Now.AddSeconds(-secondsAgo).ToBinary().ToString(), HUtil.sKy, HUtil.sIV));
	}

	// Online the server is told, and when the timer runs out the next heart comes.
	[Fact]
	public void HeartsRecoverOverTimeOnline()
	{
		var game = new GameRun();
		game.Do("wait 3\n");
		SaveHearts(2, 1797);
		game.Restart();
		Assert.Contains("Count [label \"2\"]", game.Do("wait 1\nprint UI Root/Top/Heart\n"));
		System.Threading.Thread.Sleep(3000);
		Assert.Contains("Count [label \"3\"]", game.Do("wait 6\nprint UI Root/Top/Heart\n"));
		Assert.Equal(3, HUserData.detail.heart);
	}

	// An area's picture on the world map takes the map to the player's next stage when it lies in that area, its last
	// stage too, and else to the area's first stage.
	[Fact]
	public void WorldMapAreaGoesToTheNextStageAtTheEndOfTheArea()
	{
		var game = GameRun.WithStagesCleared(16, 3);
		game.Do("wait 3\ntap UI Root/Bottom/WorldMap\nwait 2\ntap UI Root/Panels/Panel_WorldMap/Container/ScrollView/Grid/99/Image\nwait 6\n");
		Transform stage = StageManager.instance.stageList[16];
		Assert.Equal(-stage.localPosition.y - stage.parent.localPosition.y, Panel_Map.instance.map01_transformScrollView.localPosition.y);

		// The second area's picture goes to that area's first stage.
		game.Do("tap UI Root/Bottom/WorldMap\nwait 2\ntap UI Root/Panels/Panel_WorldMap/Container/ScrollView/Grid/98/Image\nwait 6\n");
		stage = StageManager.instance.stageList[17];
		Assert.Equal(-stage.localPosition.y - stage.parent.localPosition.y, Panel_Map.instance.map01_transformScrollView.localPosition.y);
	}

	// Logged in, each opening of the world map packs the friends' pictures into an atlas, which its closing lets go.
	[Fact]
	public void ClosingTheWorldMapLetsTheFriendsAtlasGo()
	{
		var game = FacebookShopTest.Connected();
		game.Do("tap UI Root/Bottom/WorldMap\nwait 2\n");
		UIAtlas atlas = Panel_WorldMap.instance.fbAtlas;
		Material material = atlas.spriteMaterial;
		Texture texture = material.mainTexture;
		game.Do("back\nwait 1\n");
		Assert.True(atlas == null && material == null && texture == null);
		Assert.Null(GameObject.Find("Atlas_fb"));
	}

	// The stages follow a map that scrolls over several frames at half its distance, the other way.
	[Fact]
	public void StagesFollowTheScrollAtHalfItsDistance()
	{
		Engine.Reset();
		var map = new GameObject("Map");
		var stages = new GameObject("Stages");
		stages.transform.localPosition = new Vector3(0f, 40f, 0f);
		stages.AddComponent<StagesMovement>().target = map.transform;
		Engine.Step();
		for (int frame = 1; frame <= 3; frame++)
		{
			map.transform.localPosition = new Vector3(0f, 100f * frame, 0f);
			Engine.Step();
		}
		Assert.Equal(-110f, stages.transform.localPosition.y);
	}
}
