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
}
