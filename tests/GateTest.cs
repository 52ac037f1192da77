using DravaLin;
using UnityEngine;
using Xunit;

// The gate after area 1, from the saved results of its stages.
public class GateTest
{
	const string Gate = "UI Root/Map/Map01/Stages/Area01/Gate01";

	static GameRun ClearedArea1(int star)
	{
		var game = GameRun.WithStagesCleared(17, star);
		game.Do("wait 3\n");
		return game;
	}

	static bool Active(string panel)
	{
		return GameObject.Find("UI Root/Panels").transform.Find(panel).gameObject.activeSelf;
	}

	[Fact]
	public void StarGateOpensWithEnoughStarsAndRefusesWithout()
	{
		var game = ClearedArea1(3);
		Assert.Contains("18 [sprite button_stage_noplay]", game.Do("print UI Root/Map/Map01/Stages/Area03\n"));
		game.Do("tap " + Gate + "\nwait 1\n");
		Assert.True(Active("Panel_Gate"));
		game.Do("tap UI Root/Panels/Panel_Gate/Container/Open\nwait 12\n");
		Assert.NotNull(HAreaData.Find("AR01"));
		game.Restart();
		Assert.Contains("18 [sprite button_stage_star0]", game.Do("wait 3\nprint UI Root/Map/Map01/Stages/Area03\n"));

		game = ClearedArea1(1);
		game.Do("tap " + Gate + "\nwait 1\n");
		Assert.False(Active("Panel_Gate"));
		Assert.True(Active("Panel_Gate_Require"));
		Assert.Null(HAreaData.Find("AR01"));
	}

	[Fact]
	public void RubyGateRefusesWhenShortAndOpensWhenPaid()
	{
		var game = ClearedArea1(1);
		HUserData.detail.ruby = 0;
		game.Do("tap " + Gate + "\nwait 1\ntap UI Root/Panels/Panel_Gate_Require/Container/OpenUsingGem\nwait 1\n");
		game.Do("tap UI Root/Panels/Panel_GateConfirm/Container/OK\nwait 2\n");
		Assert.Null(HAreaData.Find("AR01"));
		Assert.NotNull(GameObject.Find("UI Root/Common/Dialog_LackOfJewel"));

		// Rubies bought in the shop (the store lets this one purchase through), then the gate paid.
		game.Do("tap UI Root/Common/Dialog_LackOfJewel/Container/Cancel\ntap UI Root/Panels/Panel_Gate_Require/Container/Close\nwait 1\ntap UI Root/Top/Ruby/Plus\nwait 2\n");
		Unibiller.SucceedNextPurchaseForTest();
		Transform pack = GameObject.Find("UI Root/Panels/Panel_Ruby/Container/ScrollContent/Group").transform.GetChild(1);
		Assert.Equal("26", pack.Find("Amount").GetComponent<UILabel>().text);
		UICamera.Tap(pack.Find("Buy").gameObject);
		game.Do("wait 1\ntap UI Root/Panels/Panel_Buy_Ruby/Container/OK\nwait 3\n");
		int ruby = HUserData.detail.ruby;
		Assert.True(ruby >= 26);
		Assert.Equal(ruby.ToString(), GameObject.Find("UI Root/Top/Ruby/Count").GetComponent<UILabel>().text);
		game.Do("tap UI Root/Panels/Panel_Ruby/Container/Close\nwait 1\ntap " + Gate + "\nwait 1\ntap UI Root/Panels/Panel_Gate_Require/Container/OpenUsingGem\nwait 1\n");
		game.Do("tap UI Root/Panels/Panel_GateConfirm/Container/OK\nwait 15\n");
		Assert.Equal(ruby - MasterData.ItemCost.Find("Cost_GateOpen").cost, HUserData.detail.ruby);
		Assert.NotNull(HAreaData.Find("AR01"));
		Assert.Contains("18 [sprite button_stage_star0]", game.Do("print UI Root/Map/Map01/Stages/Area03\n"));
		Assert.True(Active("Panel_Congratulations"));
		game.Do("tap UI Root/Panels/Panel_Congratulations/Container/Close\nwait 1\n");
		Assert.False(Active("Panel_Congratulations"));
	}

	// Map 1's stages cleared and its gates but the last opened.
	static GameRun Map1Cleared()
	{
		var game = new GameRun();
		game.Do("wait 3\n");
		HStageData.list.Clear();
		var stages = StageData.GetStageList();
		for (int i = 0; i < 174; i++)
		{
			HStageData.list.Add(new HStage { stageId = stages[i].stageId, areaId = stages[i].areaId, star = 3 });
		}
		HStageData.save();
		HAreaData.list.Clear();
		for (int a = 0; a < 9; a++)
		{
			HAreaData.list.Add(new HArea { areaId = StageData.GetAreaList()[a].areaId });
		}
		HAreaData.save();
		game.Restart();
		game.Do("wait 3\n");
		return game;
	}

	// After map 1's last gate: area 11 cleared and map 2 drawn again, as a warp there and back does.
	static void Area11Cleared(GameRun game)
	{
		var stages = StageData.GetStageList();
		for (int i = 174; i < 177; i++)
		{
			HStageData.list.Add(new HStage { stageId = stages[i].stageId, areaId = stages[i].areaId, star = 3 });
		}
		game.Do("tap UI Root/Map/Map02/Stages/WarpGate\nwait 7\ntap UI Root/Map/Map01/Stages/WarpGateIcon\nwait 7\n");
	}

	[Fact]
	public void OpeningMap1sLastGateWarpsToMap2()
	{
		var game = Map1Cleared();
		game.Do("tap UI Root/Map/Map01/Stages/Area11/Gate10\nwait 1\ntap UI Root/Panels/Panel_Gate/Container/Open\nwait 20\n");
		Assert.NotNull(HAreaData.Find("AR11"));
		Assert.Null(GameObject.Find("UI Root/Map/Map01"));
		Assert.NotNull(GameObject.Find("UI Root/Map/Map02/Stages/Area12/MyIcon(Clone)"));
		Assert.Null(GameObject.Find("UI Root/Panels/Panel_Warp/Mask"));

		// Area 11's gate opens area 12 with the same panel, with no second warp (the server, which had none of the areas
		// seeded, answered with AR11 alone).
		for (int a = 8; a >= 0; a--)
		{
			HAreaData.list.Insert(0, new HArea { areaId = StageData.GetAreaList()[a].areaId });
		}
		Area11Cleared(game);
		game.Do("tap UI Root/Map/Map02/Stages/Area12/Gate11\nwait 1\ntap UI Root/Panels/Panel_Gate/Container/Open\nwait 20\n");
		Assert.NotNull(HAreaData.Find("AR12"));
		Assert.Contains("178 [sprite button_stage_star0]", game.Do("print UI Root/Map/Map02/Stages/Area13\n"));
	}

	static GameRun As(string fbId, GameRun game = null)
	{
		System.Environment.SetEnvironmentVariable("FACEBOOK_PROFILE", fbId);
		if (game == null)
		{
			return FacebookShopTest.Connected();
		}
		game.Restart();
		game.Do("wait 5\n");
		return game;
	}

	[Fact]
	public void FriendsWhoTakeTheKeyRequestOpenTheGateByFriendsAndAFourthAddsNoHelper()
	{
		// Gus asks Alex, Dana, Eli and Fay, each on a device of their own, for the key to the gate after area 1.
		const string Gus = "100000000000007";
		string[] helpers = { "100000000000001", "100000000000004", "100000000000005", "100000000000006" };
		var devices = System.Array.ConvertAll(helpers, id => As(id));
		As(Gus);
		var asker = ClearedArea1(1);
		FacebookShopTest.Connected(asker);
		const string Request = "UI Root/Panels/Panel_FBRequest/Container/";
		asker.Do("tap " + Gate + "\nwait 1\ntap UI Root/Panels/Panel_Gate_Require/Container/Request\nwait 2\ntap " + Request + "HelpGate\nwait 4\n");

		for (int i = 0; i < helpers.Length; i++)
		{
			As(helpers[i], devices[i]);
			Assert.Contains(HMessageData.list, m => m.messageType == HMessageType.AREA && m.fromFbId == Gus && m.areaId == "AR01");
			devices[i].Do("tap UI Root/Top/Mail\nwait 1\ntap UI Root/Panels/Panel_MailBox/Container/TabRequest\nwait 1\ntap UI Root/Panels/Panel_MailBox/Container/RequestAll\nwait 2\n");
			Assert.DoesNotContain(HMessageData.list, m => m.messageType == HMessageType.AREA);
			// Logged out, so that the server ranks this friend by friends-progress.json again in later tests.
			FacebookManager.Logout();
		}

		// The launch shows the three helpers' faces, and Open opens the gate.
		As(Gus, asker);
		Assert.Equal(3, HAreaData.helper.helpList.Count);
		Assert.True(Active("Panel_Gate_Helper"));
		var faces = GameObject.Find("UI Root/Panels/Panel_Gate_Helper/Container").GetComponentsInChildren<UITexture>();
		Assert.Equal(3, System.Array.FindAll(faces, face => face.mainTexture != null).Length);
		asker.Do("tap UI Root/Panels/Panel_Gate_Helper/Container/Open\nwait 12\n");
		System.Environment.SetEnvironmentVariable("FACEBOOK_PROFILE", null);
		Assert.NotNull(HAreaData.Find("AR01"));
		Assert.Contains("18 [sprite button_stage_star0]", asker.Do("print UI Root/Map/Map01/Stages/Area03\n"));
	}

	// The friends' and the rubies' gate panels, once the server has opened the area: each used for map 1's last gate and
	// then for area 11's opens area 12, with no second warp.
	[Fact]
	public void HelperAndRubyGatePanelsOpenTheNextAreaAfterMap1sLastGate()
	{
		System.Action<System.Action<Gate>> gates10And11 = open =>
		{
			var game = Map1Cleared();
			open(StageLineManager.instance.gateList[9]);
			game.Do("wait 20\n");
			Assert.NotNull(GameObject.Find("UI Root/Map/Map02/Stages/Area12/MyIcon(Clone)"));
			HAreaData.list.Add(new HArea { areaId = "AR11" });
			Area11Cleared(game);
			open(StageLineManager.instance.gateList[10]);
			Assert.Contains("178 [sprite button_stage_star0]", game.Do("wait 20\nprint UI Root/Map/Map02/Stages/Area13\n"));
		};
		gates10And11(gate =>
		{
			PanelController.Instance.panelGate_Helper.SetActive(true);
			Panel_Gate_Helper.instance.SetPanel(gate);
			Panel_Gate_Helper.instance.OpenGate();
		});
		gates10And11(gate =>
		{
			gate.OpenRequirePanel(true);
			Panel_Gate_Require.instance.StartCoroutine("Open");
		});
	}

	// The story after a gate starts at its first page each time it is shown.
	[Fact]
	public void CongratulationsShownAgainStartAtTheFirstPage()
	{
		var game = new GameRun();
		game.Do("wait 3\n");
		const string Next = "tap UI Root/Panels/Panel_Congratulations/Container/Next\nwait 1\n";
		for (int shown = 0; shown < 2; shown++)
		{
			PanelController.Instance.panelCongratulations.SetActive(true);
			PanelController.Instance.panelCongratulations.GetComponent<Panel_Congratulations>().Set(1, false);
			game.Do("wait 2\n" + Next + Next);
			Assert.True(Active("Panel_Congratulations"));
			game.Do(Next);
			Assert.False(Active("Panel_Congratulations"));
		}
	}

	[Fact]
	public void AGateOpenTheServerRefusesIsReportedAsFailed()
	{
		var game = new GameRun();
		game.Do("wait 3\n");
		HResult opened = null;
		// The server's user has too few rubies (spent elsewhere since the map showed them).
		HAreaData.OpenArea(result => opened = result, HAreaOpenType.RUBY, "AR01");
		game.Do("wait 1\n");
		Assert.False(opened.successful);
		Assert.Null(HAreaData.Find("AR01"));
	}
}
