using System.Collections.Generic;
using DravaLin;
using UnityEngine;
using Xunit;

// The world map's other panels (mail, daily bonus, settings, tutorials, stars, coins) driven through the player.
public class WorldMapPanelsTest
{
	const string Panels = "UI Root/Panels/";

	static bool Active(string panel)
	{
		return GameObject.Find("UI Root/Panels").transform.Find(panel).gameObject.activeSelf;
	}

	static string Label(string path)
	{
		return GameObject.Find(path).GetComponent<UILabel>().text;
	}

	// Registered online, then started again offline, where what the player takes stays on the device.
	static GameRun Offline()
	{
		var game = new GameRun();
		game.Do("wait 3\n");
		game.Restart(online: false);
		game.Do("wait 3\n");
		return game;
	}

	[Fact]
	public void MailBoxListsMessagesAndReceivingAddsTheirItems()
	{
		var game = Offline();
		HMessageData.list.Clear();
		HMessageData.list = new List<HMessage>
		{
			new HMessage { messageType = HMessageType.COMPENSATION_COIN, messageId = "Loc_Reward_Serial", number = 500 },
			new HMessage { messageType = HMessageType.COMPENSATION_RUBY, messageId = "Loc_Reward_Serial", number = 30 },
			new HMessage { messageType = HMessageType.COMPENSATION_HEART, messageId = "Loc_Reward_Serial", number = 2 },
		};
		int coin = HUserData.detail.coin, ruby = HUserData.detail.ruby, heart = HUserData.detail.heart;
		string shown = game.Do("tap UI Root/Top/Mail\nwait 1\nprint " + Panels + "Panel_MailBox\n");
		Assert.Contains("Desc [label \"Coin x 500\nA gift for your serial code.\"]\n          Item [sprite icon_coin]", shown);
		Assert.Contains("Desc [label \"Ruby x 30\nA gift for your serial code.\"]\n          Item [sprite icon_ruby]", shown);
		Assert.Contains("TabGet [sprite tab_get]\n      Badge [label \"3\"]", shown);

		string output = game.Do("tap " + Panels + "Panel_MailBox/Container/ScrollView/Grid/Container_Mail(Clone)/Get\nwait 2\n");
		Assert.Equal(coin + 500, HUserData.detail.coin);
		Assert.Equal((coin + 500).ToString(), Label("UI Root/Top/Coin/Count"));
		Assert.Equal(2, HMessageData.list.Count);
		Assert.Equal("2", Label(Panels + "Panel_MailBox/Container/TabGet/Badge"));

		output += game.Do("tap " + Panels + "Panel_MailBox/Container/GetAll\nwait 2\n");
		Assert.Equal(ruby + 30, HUserData.detail.ruby);
		Assert.Equal(heart + 2, HUserData.detail.heart);
		Assert.Empty(HMessageData.list);
		Assert.False(GameObject.Find("UI Root/Top/Mail/Badge") != null);
		output += game.Do("tap " + Panels + "Panel_MailBox/Container/Close\nwait 1\n");
		Assert.False(Active("Panel_MailBox"));
		Assert.DoesNotContain("error", output);
	}

	// Online the hearts taken go to the server, so its next answers keep them.
	[Fact]
	public void OnlineHeartsTakenFromTheMailBoxStayAfterTheServerAnswers()
	{
		var game = Offline();
		HUserData.offlineStageStart();
		HUserData.offlineStageStart();
		game.Restart();
		game.Do("wait 3\n");
		Assert.Equal(3, HUserData.detail.heart);
		HMessageData.list.Clear();
		HMessageData.list = new List<HMessage> { new HMessage { messageType = HMessageType.COMPENSATION_HEART, messageId = "Loc_Reward_Serial", number = 2 } };
		game.Do("tap UI Root/Top/Mail\nwait 1\ntap " + Panels + "Panel_MailBox/Container/ScrollView/Grid/Container_Mail(Clone)/Get\nwait 2\n");
		Assert.Equal(5, HUserData.detail.heart);
		game.Restart();
		game.Do("wait 3\n");
		Assert.Equal(5, HUserData.detail.heart);
	}

	// Online the server keeps each gift until it is taken, credits it from its own record, and refuses it again.
	[Fact]
	public void OnlineMailIsTakenOnTheServerKeptAfterARelaunchAndRefusedASecondTime()
	{
		var game = new GameRun();
		game.Do("wait 3\n");
		HAdvancedRegistrationData.Initialize();
		HAdvancedRegistrationData.Send(null, "MAILCOIN");
		HAdvancedRegistrationData.Send(null, "MAILRUBY");
		game.Do("wait 2\n");
		int coin = HUserData.detail.coin, ruby = HUserData.detail.ruby;
		var taken = HMessageData.list.Find(m => m.messageType == HMessageType.COMPENSATION_COIN);
		Assert.Equal(2, HMessageData.list.Count);
		game.Do("tap UI Root/Top/Mail\nwait 1\ntap " + Panels + "Panel_MailBox/Container/GetAll\nwait 2\n");
		Assert.Equal(coin + 500, HUserData.detail.coin);
		Assert.Equal(ruby + 300, HUserData.detail.ruby);
		Assert.Empty(HMessageData.list);

		game.Restart();
		game.Do("wait 3\n");
		Assert.Equal(coin + 500, HUserData.detail.coin);
		Assert.Equal(ruby + 300, HUserData.detail.ruby);
		HResult again = null;
		HMessageData.list = new List<HMessage> { taken };
		HMessageData.Receive(r => again = r, taken);
		game.Do("wait 2\n");
		Assert.False(again.successful);
		Assert.Equal(coin + 500, HUserData.detail.coin);
		Assert.Single(HMessageData.list);
	}

	[Fact]
	public void DailyBonusGivesItsPrizeOnceAndRefusesASecondTimeThatDay()
	{
		var game = new GameRun();
		HBonusData.Initialize();
		// The opening story shows first; closing it brings the day's roulette.
		game.Do("wait 3\ntap " + Panels + "Panel_StartTut/Container/Skip\nwait 1\n");
		Assert.True(Active("Panel_Daily"));
		int coin = HUserData.detail.coin, ruby = HUserData.detail.ruby;
		string prize = HBonusData.detail.itemIcon;
		string shown = game.Do("tap " + Panels + "Panel_Daily/Container/Start\nwait 1\ntap " + Panels + "Panel_Daily/Container/Stop\nwait 2\nprint " + Panels + "Panel_Daily/Container\n");
		Assert.Contains("Prize [sprite " + prize + "]", shown);
		Assert.Contains("Desc [label \"You won Coin x " + HBonusData.detail.Coin + " and Ruby x " + HBonusData.detail.Ruby + "!\"]", shown);
		game.Do("tap " + Panels + "Panel_Daily/Container/Get\nwait 1\n");
		Assert.Equal(coin + HBonusData.detail.Coin, HUserData.detail.coin);
		Assert.Equal(ruby + HBonusData.detail.Ruby, HUserData.detail.ruby);
		Assert.Equal(HUserData.detail.coin.ToString(), Label("UI Root/Top/Coin/Count"));
		Assert.False(Active("Panel_Daily"));

		// Again the same day, from the bottom menu: no turn, nothing given.
		game.Do("tap UI Root/Bottom/Daily\nwait 1\n");
		Assert.True(Active("Panel_Daily"));
		Assert.Null(GameObject.Find(Panels + "Panel_Daily/Container/Start"));
		Assert.Equal(MasterData.Message.Find("Loc_Menu214"), Label(Panels + "Panel_Daily/Container/Desc"));
		game.Do("tap " + Panels + "Panel_Daily/Container/Back\nwait 1\n");
		Assert.False(Active("Panel_Daily"));
		Assert.Equal(coin + HBonusData.detail.Coin, HUserData.detail.coin);

		game.Restart();
		HBonusData.Initialize();
		game.Do("wait 3\n");
		Assert.False(Active("Panel_Daily"));
	}

	[Fact]
	public void SettingsShowVersionDisplayCodeFacebookAndSetTheVolume()
	{
		var game = new GameRun();
		game.Do("wait 3\ntap UI Root/Bottom/Setting\nwait 1\n");
		Assert.True(Active("Panel_Setting"));
		Assert.Equal("Ver " + HariboSettings.Version, Label(Panels + "Panel_Setting/Container/Version"));
		Assert.Contains(HUserData.GetDispCode().TrimEnd('\0'), Label(Panels + "Panel_Setting/Container/UserID"));
		// Not signed in to Facebook: nothing to disconnect.
		Assert.False(GameObject.Find(Panels + "Panel_Setting/Container/FBDisconnect").GetComponent<UIButton>().isEnabled);
		float volume = Audio.GetVolume(Audio.Type.SE);
		Assert.Equal(volume, GameObject.Find(Panels + "Panel_Setting/Container/SE").GetComponent<UISlider>().value);
		game.Do("press " + Panels + "Panel_Setting/Container/SE\ndrag -100 0\nrelease\n");
		Assert.True(Audio.GetVolume(Audio.Type.SE) < volume);
		Assert.Equal(Audio.GetVolume(Audio.Type.SE), GameObject.Find(Panels + "Panel_Setting/Container/SE").GetComponent<UISlider>().value);
		game.Do("tap " + Panels + "Panel_Setting/Container/Close\nwait 1\n");
		Assert.False(Active("Panel_Setting"));
	}

	[Fact]
	public void OpeningStoryShowsItsPagesOnce()
	{
		var game = new GameRun();
		game.Do("wait 3\n");
		Assert.Equal(1, PlayerPrefs.GetInt("Player_MapNumber"));
		Assert.Equal(1, PlayerPrefsUI.Player_SawOpening);
		Assert.Equal("Gather stars to open the gates. (1)", Label(Panels + "Panel_StartTut/Container/Title"));
		game.Do("tap " + Panels + "Panel_StartTut/Container/Next\nwait 1\n");
		Assert.Equal("Gather stars to open the gates. (2)", Label(Panels + "Panel_StartTut/Container/Title"));
		game.Do("tap " + Panels + "Panel_StartTut/Container/Next\nwait 1\n");
		Assert.Equal("Gather stars to open the gates. (3)", Label(Panels + "Panel_StartTut/Container/Title"));
		game.Do("tap " + Panels + "Panel_StartTut/Container/Next\nwait 1\n");
		Assert.False(Active("Panel_StartTut"));

		game.Restart();
		game.Do("wait 3\n");
		Assert.False(Active("Panel_StartTut"));
	}

	[Fact]
	public void GateBeforeItsLastStageIsClearedAsksToGatherStars()
	{
		var game = new GameRun();
		game.Do("wait 3\n");
		HStageData.list.Clear();
		for (int i = 1; i <= 16; i++)
		{
			HStageData.list.Add(new HStage { stageId = "ST" + i.ToString("00"), areaId = "AR01", star = 2 });
		}
		HStageData.save();
		game.Restart();
		game.Do("wait 3\ntap UI Root/Map/Map01/Stages/Area01/Gate01\nwait 1\n");
		Assert.True(Active("Panel_GatherStar"));
		Assert.False(Active("Panel_Gate_Require"));
		Assert.Equal("32/34", Label(Panels + "Panel_GatherStar/Container/StarCount"));
		game.Do("tap " + Panels + "Panel_GatherStar/Container/Close\nwait 1\n");
		Assert.False(Active("Panel_GatherStar"));
	}

	[Fact]
	public void CoinShopSellsCoinsForRubiesAndRefusesWhenShort()
	{
		var game = Offline();
		HMessageData.list.Clear();
		HMessageData.list = new List<HMessage> { new HMessage { messageType = HMessageType.COMPENSATION_RUBY, messageId = "Loc_Reward_Serial", number = 150 } };
		game.Do("tap UI Root/Top/Mail\nwait 1\ntap " + Panels + "Panel_MailBox/Container/GetAll\nwait 1\ntap " + Panels + "Panel_MailBox/Container/Close\nwait 1\n");
		int coin = HUserData.detail.coin, ruby = HUserData.detail.ruby;
		Assert.True(ruby >= 150 && ruby < 200);

		string shown = game.Do("tap UI Root/Top/Coin/Plus\nwait 1\nprint " + Panels + "Panel_Coin/Container/ScrollContent/Group/Item1\n");
		Assert.Contains("Desc [label \"1\"]\n  Price [label \"100\"]", shown);
		shown = game.Do("tap " + Panels + "Panel_Coin/Container/ScrollContent/Group/Item1\nwait 1\nprint " + Panels + "Panel_Buy_Coin/Container/Price\n");
		Assert.Contains("Price [label \"100\"]", shown);
		game.Do("tap " + Panels + "Panel_Buy_Coin/Container/OK\nwait 1\n");
		Assert.Equal(ruby - 100, HUserData.detail.ruby);
		Assert.Equal(coin + 1, HUserData.detail.coin);
		Assert.Equal((ruby - 100).ToString(), Label("UI Root/Top/Ruby/Count"));
		Assert.False(Active("Panel_Buy_Coin"));

		game.Do("tap " + Panels + "Panel_Coin/Container/ScrollContent/Group/Item1\nwait 1\ntap " + Panels + "Panel_Buy_Coin/Container/OK\nwait 1\n");
		Assert.Equal(ruby - 100, HUserData.detail.ruby);
		Assert.Equal(coin + 1, HUserData.detail.coin);
		Assert.NotNull(GameObject.Find("UI Root/Common/Dialog_LackOfJewel"));
		game.Do("tap UI Root/Common/Dialog_LackOfJewel/Container/Cancel\nwait 1\ntap " + Panels + "Panel_Coin/Container/Close\nwait 1\n");
		Assert.False(Active("Panel_Coin"));
	}

	[Fact]
	public void PrepareTutorialWakesTheMonsterOnStage11AndOpensTheChangeOnStage13()
	{
		var game = new GameRun();
		game.Do("wait 3\n");
		HStageData.list.Clear();
		for (int i = 1; i <= 10; i++)
		{
			HStageData.list.Add(new HStage { stageId = "ST" + i.ToString("00"), areaId = "AR01", star = 3 });
		}
		HStageData.save();
		game.Restart();
		// Stage 11 with the third monster asleep: its info, then the free wake-up.
		game.Do("wait 3\ntap UI Root/Map/Map01/Stages/Area01/11\nwait 4\ntap " + Panels + "Panel_Tutorial_Prepare/Tut120/button\nwait 3\n");
		Assert.True(Active("Panel_MonsterInfo"));
		Assert.Equal(MasterData.Message.Find("Loc_Tutorial_BoostMonster2"), Label(Panels + "Panel_Tutorial_Prepare/King/Dialog"));
		string output = game.Do("tap " + Panels + "Panel_Tutorial_Prepare/Tut121/button\nwait 3\n");
		Assert.True(HTutorialData.detail.finishedSt12);
		Assert.Equal(-1, HMonsterData.Find("BM_04").remainingTime);
		Assert.False(Active("Panel_Tutorial_Prepare"));

		// Stage 13 until the change button is clicked: the step opens the monster change.
		HStageData.list.Add(new HStage { stageId = "ST11", areaId = "AR01", star = 3 });
		HStageData.list.Add(new HStage { stageId = "ST12", areaId = "AR01", star = 3 });
		HStageData.save();
		game.Restart();
		output += game.Do("wait 3\ntap UI Root/Map/Map01/Stages/Area01/13\nwait 4\ntap " + Panels + "Panel_Tutorial_Prepare/Tut130/button\nwait 3\n");
		Assert.True(Active("Panel_MonsterChange"));
		Assert.False(Active("Panel_Tutorial_Prepare"));
		Assert.Equal(1, PlayerPrefsUI.Player_ClickedChangeButton);
		Assert.DoesNotContain("error", output);
	}
}
