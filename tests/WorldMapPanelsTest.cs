/*
 * Drives the world map's panels through GameRun scripts of tap, wait, print, type, press and drag
 * commands, then checks both the printed hierarchy text and the static data holders such as
 * HUserData, HMessageData, HBonusData and HMonsterData. Because that data is static and shared
 * across runs, tests clear or replace HMessageData.list before acting. Offline() gives a run first
 * started online and then restarted offline, while Restart() with no argument goes online again.
 * This lets a test compare what stays on the device with what the server keeps.
 */
using System.Collections.Generic;
using DravaLin;
using UnityEngine;
using Xunit;

// The world map's other panels (mail, daily bonus, settings, tutorials, stars, coins) driven through the player.
public class WorldMapPanelsTest
{
	/// <summary>
	/// Paths are built by concatenation, so the trailing slash is needed.
	/// </summary>
	const string Panels = "UI Root/Panels/";

	/// <summary>
	/// Goes through the parent's transform.Find because GameObject.Find returns only active
	/// objects, so an inactive panel could not be reached by its full path; UI Root/Panels itself
	/// must be active.
	/// </summary>
	static bool Active(string panel)
	{
		return GameObject.Find("UI Root/Panels").transform.Find(panel).gameObject.activeSelf;
	}

	/// <summary>
	/// The object must be active and carry a UILabel, or the lookup throws and fails the test.
	/// </summary>
	static string Label(string path)
	{
		return GameObject.Find(path).GetComponent<UILabel>().text;
	}

	// Registered online, then started again offline, where what the player takes stays on the device.
	static GameRun Offline()
	{
		var game = new GameRun();
		// The first wait lets the online start finish before the offline restart.
		game.Do("wait 3\n");
		game.Restart(online: false);
		game.Do("wait 3\n");
		return game;
	}

	[Fact]
	public void MailBoxListsMessagesAndReceivingAddsTheirItems()
	{
		var game = Offline();
		// Clearing the old list first also empties it for anything still holding that list object.
		HMessageData.list.Clear();
		HMessageData.list = new List<HMessage>
		{
			new HMessage { messageType = HMessageType.COMPENSATION_COIN, messageId = "Loc_Reward_Serial", number = 500 },
			new HMessage { messageType = HMessageType.COMPENSATION_RUBY, messageId = "Loc_Reward_Serial", number = 30 },
			new HMessage { messageType = HMessageType.COMPENSATION_HEART, messageId = "Loc_Reward_Serial", number = 2 },
		};
		// Starting amounts are kept so the asserts check differences, not absolute values.
		int coin = HUserData.detail.coin, ruby = HUserData.detail.ruby, heart = HUserData.detail.heart;
		string shown = game.Do("tap UI Root/Top/Mail\nwait 1\nprint " + Panels + "Panel_MailBox\n");
		Assert.Contains("Desc [label \"Coin x 500\nA gift for your serial code.\"]\n          Item [sprite icon_coin]", shown);
		Assert.Contains("Desc [label \"Ruby x 30\nA gift for your serial code.\"]\n          Item [sprite icon_ruby]", shown);
		// The badge under TabGet counts all three messages.
		Assert.Contains("TabGet [sprite tab_get]\n      Badge [label \"3\"]", shown);

		// Get on the first row found under Grid; the asserts show this was the coin message: coin
		// rises by 500, the list drops from 3 to 2, and the badge reads 2.
		string output = game.Do("tap " + Panels + "Panel_MailBox/Container/ScrollView/Grid/Container_Mail(Clone)/Get\nwait 2\n");
		Assert.Equal(coin + 500, HUserData.detail.coin);
		Assert.Equal((coin + 500).ToString(), Label("UI Root/Top/Coin/Count"));
		Assert.Equal(2, HMessageData.list.Count);
		Assert.Equal("2", Label(Panels + "Panel_MailBox/Container/TabGet/Badge"));

		// GetAll takes the two remaining messages, the ruby and the heart.
		output += game.Do("tap " + Panels + "Panel_MailBox/Container/GetAll\nwait 2\n");
		Assert.Equal(ruby + 30, HUserData.detail.ruby);
		Assert.Equal(heart + 2, HUserData.detail.heart);
		Assert.Empty(HMessageData.list);
		// With the list empty, the mail badge is no longer found.
		Assert.False(GameObject.Find("UI Root/Top/Mail/Badge") != null);
		output += game.Do("tap " + Panels + "Panel_MailBox/Container/Close\nwait 1\n");
		Assert.False(Active("Panel_MailBox"));
		// output gathers all three steps, so an error printed by any of them fails the test.
		Assert.DoesNotContain("error", output);
	}

	// Online the hearts of a message made on the device (as a share's) go to the server by the sync, so its next answers keep them.
	[Fact]
	public void OnlineHeartsTakenFromTheMailBoxStayAfterTheServerAnswers()
	{
		var game = Offline();
		// Two offline stage starts spend hearts on the device; after the online restart the count
		// is 3, so the server's answer reflects these spends.
		HUserData.offlineStageStart();
		HUserData.offlineStageStart();
		game.Restart();
		game.Do("wait 3\n");
		Assert.Equal(3, HUserData.detail.heart);
		HMessageData.list.Clear();
		// One heart gift of 2: 3 + 2 gives the 5 asserted below.
		HMessageData.list = new List<HMessage> { new HMessage { messageType = HMessageType.COMPENSATION_HEART, messageId = "Loc_Reward_Serial", number = 2 } };
		game.Do("tap UI Root/Top/Mail\nwait 1\ntap " + Panels + "Panel_MailBox/Container/ScrollView/Grid/Container_Mail(Clone)/Get\nwait 2\n");
		Assert.Equal(5, HUserData.detail.heart);
		// The second online start checks that the server's answer now holds 5.
		game.Restart();
		game.Do("wait 3\n");
		Assert.Equal(5, HUserData.detail.heart);
	}

	// Online the server keeps each gift until it is taken and credits it from its own record; coins bought and a
	// monster woken with the rubies are charged there. All stays after a relaunch; what the server refuses changes nothing.
	[Fact]
	public void OnlineMailCoinsAndAWakeUpGoThroughTheServerAndStayAfterARelaunch()
	{
		var game = new GameRun();
		game.Do("wait 3\n");
		// The device thinks it has rubies; the server knows the new player has none.
		HResult bought = null, woken = null, again = null;
		// Only the device's copy is raised; the server's record still has no rubies.
		HUserData.detail.ruby = 500;
		// Both callbacks run after the next wait, and both report failure because the server
		// charges from its own record.
		HUserData.BuyCoin(r => bought = r, "1");
		HMonsterData.WakeUpMonster(r => woken = r, "BM_04");
		HAdvancedRegistrationData.Initialize();
		// Each code sent becomes a gift on the server, giving the two messages counted below.
		HAdvancedRegistrationData.Send(null, "MAILCOIN");
		HAdvancedRegistrationData.Send(null, "MAILRUBY");
		game.Do("wait 2\n");
		Assert.False(bought.successful || woken.successful);
		// Kept for replay after the relaunch, once it has been taken.
		var taken = HMessageData.list.Find(m => m.messageType == HMessageType.COMPENSATION_COIN);
		Assert.Equal(2, HMessageData.list.Count);
		// Offline the server's gifts can't be taken: they stay for the next online start.
		game.Restart(online: false);
		// GetAll offline leaves both server gifts in the list and coin at 0.
		game.Do("wait 3\ntap UI Root/Top/Mail\nwait 1\ntap " + Panels + "Panel_MailBox/Container/GetAll\nwait 2\ntap " + Panels + "Panel_MailBox/Container/Close\nwait 1\n");
		Assert.Equal(2, HMessageData.list.Count);
		Assert.Equal(0, HUserData.detail.coin);
		game.Restart();
		game.Do("wait 3\n");
		game.Do("tap UI Root/Top/Mail\nwait 1\ntap " + Panels + "Panel_MailBox/Container/GetAll\nwait 2\ntap " + Panels + "Panel_MailBox/Container/Close\nwait 1\n");
		// The server credits 500 coins and leaves 300 rubies, not the device's 500 + 300, so the
		// device value was replaced by the server's record.
		Assert.Equal(500, HUserData.detail.coin);
		Assert.Equal(300, HUserData.detail.ruby);
		Assert.Empty(HMessageData.list);

		// Item1 sells 1 coin for 100 rubies: 300 − 100 = 200, and coin becomes 501.
		game.Do("tap UI Root/Top/Coin/Plus\nwait 1\ntap " + Panels + "Panel_Coin/Container/ScrollContent/Group/Item1\nwait 1\ntap " + Panels + "Panel_Buy_Coin/Container/OK\nwait 1\n");
		Assert.Equal("200", Label("UI Root/Top/Ruby/Count"));
		game.Do("tap " + Panels + "Panel_Coin/Container/Close\nwait 1\ntap UI Root/Bottom/Monster\nwait 2\ntap UI Root/Panels/Panel_Monster/Container/List/Monster4\nwait 1\ntap UI Root/Panels/Panel_MonsterInfo/Container/Wakeup\nwait 1\n");
		// The wake-up charges 3 more: 200 − 3 = 197.
		Assert.Equal(197, HUserData.detail.ruby);

		game.Restart();
		game.Do("wait 3\n");
		Assert.Equal(501, HUserData.detail.coin);
		Assert.Equal(197, HUserData.detail.ruby);
		// Replays the gift already taken; the server refuses, coin stays 501 and the message stays
		// in the list.
		HMessageData.list = new List<HMessage> { taken };
		HMessageData.Receive(r => again = r, taken);
		HMonsterData.RecoveryMonster(null);
		game.Do("wait 2\n");
		Assert.False(again.successful);
		Assert.Equal(501, HUserData.detail.coin);
		Assert.Single(HMessageData.list);
		// −1 is the same value the tutorial test expects right after a wake-up, so the recovery
		// call left the woken monster as it was.
		Assert.Equal(-1, HMonsterData.Find("BM_04").remainingTime);
	}

	// The day's slot and prize come from the server, which gives the prize once that day.
	[Fact]
	public void DailyBonusGivesTheServersPrizeOnceAndRefusesASecondTimeThatDay()
	{
		var game = new GameRun();
		// The opening story shows first; closing it brings the day's roulette.
		game.Do("wait 3\ntap " + Panels + "Panel_StartTut/Container/Skip\nwait 1\n");
		Assert.True(Active("Panel_Daily"));
		int coin = HUserData.detail.coin, ruby = HUserData.detail.ruby;
		// Read after the spin, the fields give the expected slot and amounts.
		HBonus prize = HBonusData.detail;
		game.Do("tap " + Panels + "Panel_Daily/Container/Start\nwait 1\ntap " + Panels + "Panel_Daily/Container/Stop\nwait 0.1\n");
		// Stopping ends the board's spin: only the eased stop turns it.
		Assert.Empty(GameObject.Find(Panels + "Panel_Daily/Container/BoardTexture").GetComponents<iTween>());
		string shown = game.Do("wait 2\nprint " + Panels + "Panel_Daily/Container\n");
		// SlotNum counts from 1, so slot 1 maps to list[0].
		Assert.Contains("Prize [sprite " + HBonusData.list[prize.SlotNum - 1].itemIcon + "]", shown);
		Assert.Contains("Desc [label \"You won Coin x " + prize.Coin + " and Ruby x " + prize.Ruby + "!\"]", shown);
		game.Do("tap " + Panels + "Panel_Daily/Container/Get\nwait 1\n");
		Assert.Equal(coin + prize.Coin, HUserData.detail.coin);
		Assert.Equal(ruby + prize.Ruby, HUserData.detail.ruby);
		Assert.Equal(HUserData.detail.coin.ToString(), Label("UI Root/Top/Coin/Count"));
		Assert.False(Active("Panel_Daily"));

		// Again the same day, from the bottom menu: no turn, nothing given.
		game.Do("tap UI Root/Bottom/Daily\nwait 1\n");
		Assert.True(Active("Panel_Daily"));
		// With no turn left, the Start button is not active.
		Assert.Null(GameObject.Find(Panels + "Panel_Daily/Container/Start"));
		Assert.Equal(MasterData.Message.Find("Loc_Menu214"), Label(Panels + "Panel_Daily/Container/Desc"));
		game.Do("tap " + Panels + "Panel_Daily/Container/Back\nwait 1\n");
		Assert.False(Active("Panel_Daily"));

		// After a relaunch the prize is kept and the roulette does not open; a claim all the same is refused.
		game.Restart();
		game.Do("wait 3\n");
		Assert.False(Active("Panel_Daily"));
		Assert.Equal(coin + prize.Coin, HUserData.detail.coin);
		HResult again = null;
		// Forges the device flags as if the prize were unclaimed; the server still refuses,
		// Received comes back true and coin does not change.
		HBonusData.detail.Received = false;
		HBonusData.detail.isTurn = true;
		HBonusData.Receive(r => again = r);
		game.Do("wait 1\n");
		Assert.False(again.successful);
		Assert.True(HBonusData.detail.Received);
		Assert.Equal(coin + prize.Coin, HUserData.detail.coin);
	}

	// Offline, as online, the settings close.
	[Fact]
	public void SettingsShowVersionDisplayCodeFacebookAndSetTheVolume()
	{
		var game = Offline();
		game.Do("tap UI Root/Bottom/Setting\nwait 1\n");
		Assert.True(Active("Panel_Setting"));
		Assert.Equal("Ver " + HariboSettings.Version, Label(Panels + "Panel_Setting/Container/Version"));
		// The display code is compared without trailing NUL characters, as a substring of the
		// label.
		Assert.Contains(HUserData.GetDispCode().TrimEnd('\0'), Label(Panels + "Panel_Setting/Container/UserID"));
		// Not signed in to Facebook: nothing to disconnect.
		Assert.False(GameObject.Find(Panels + "Panel_Setting/Container/FBDisconnect").GetComponent<UIButton>().isEnabled);
		float volume = Audio.GetVolume(Audio.Type.SE);
		// The slider starts at the stored sound-effect volume.
		Assert.Equal(volume, GameObject.Find(Panels + "Panel_Setting/Container/SE").GetComponent<UISlider>().value);
		// Dragging 100 units left lowers the volume, and afterwards the slider and Audio agree.
		game.Do("press " + Panels + "Panel_Setting/Container/SE\ndrag -100 0\nrelease\n");
		Assert.True(Audio.GetVolume(Audio.Type.SE) < volume);
		Assert.Equal(Audio.GetVolume(Audio.Type.SE), GameObject.Find(Panels + "Panel_Setting/Container/SE").GetComponent<UISlider>().value);
		game.Do("tap " + Panels + "Panel_Setting/Container/Close\nwait 1\n");
		Assert.False(Active("Panel_Setting"));
	}

	// A code of serials.json puts its gift in the mail box; the same code again, or an unknown one, is refused.
	[Fact]
	public void SerialCodeFromTheSettingsPutsItsGiftInTheMailBoxOnce()
	{
		// Prefix of the serial panel's controls.
		const string Serial = Panels + "Panel_Serial/Container/";
		var game = new GameRun();
		game.Do("wait 3\ntap UI Root/Bottom/Setting\nwait 1\n");
		// Cleared after the start, so only the serial's message is counted.
		HMessageData.list.Clear();
		// Tapping Code focuses the input, type fills it, OK submits, and the wait lets the answer
		// arrive.
		game.Do("tap " + Panels + "Panel_Setting/Container/Serial\nwait 1\ntap " + Serial + "Code\ntype COINGIFT\ntap " + Serial + "OK\nwait 2\n");
		Assert.False(Active("Panel_Serial"));
		Assert.Single(HMessageData.list, m => m.messageType == HMessageType.COMPENSATION_COIN && m.number == 500);
		Assert.Equal("1", Label("UI Root/Top/Mail/Badge/Count"));

		// Reused code: Panel_Confirm shows Loc_Serial_Used, and the serial panel stays open for
		// the next try.
		game.Do("tap " + Panels + "Panel_Setting/Container/Serial\nwait 1\ntap " + Serial + "Code\ntype COINGIFT\ntap " + Serial + "OK\nwait 2\n");
		Assert.Equal(MasterData.Message.Find("Loc_Serial_Used"), Label(Panels + "Panel_Confirm/Container/Desc"));
		game.Do("tap " + Panels + "Panel_Confirm/Container/OK\nwait 1\ntap " + Serial + "Code\ntype X\ntap " + Serial + "OK\nwait 2\n");
		Assert.Equal(MasterData.Message.Find("Loc_Serial_Unknown"), Label(Panels + "Panel_Confirm/Container/Desc"));
		// Neither refused code added a message.
		Assert.Single(HMessageData.list);
	}

	[Fact]
	public void OpeningStoryShowsItsPagesOnce()
	{
		var game = new GameRun();
		game.Do("wait 3\n");
		// Map number and the opening flag are already 1 while the first page is showing.
		Assert.Equal(1, PlayerPrefs.GetInt("Player_MapNumber"));
		Assert.Equal(1, PlayerPrefsUI.Player_SawOpening);
		Assert.Equal("Gather stars to open the gates. (1)", Label(Panels + "Panel_StartTut/Container/Title"));
		game.Do("tap " + Panels + "Panel_StartTut/Container/Next\nwait 1\n");
		Assert.Equal("Gather stars to open the gates. (2)", Label(Panels + "Panel_StartTut/Container/Title"));
		game.Do("tap " + Panels + "Panel_StartTut/Container/Next\nwait 1\n");
		Assert.Equal("Gather stars to open the gates. (3)", Label(Panels + "Panel_StartTut/Container/Title"));
		// Next on the third page closes the story.
		game.Do("tap " + Panels + "Panel_StartTut/Container/Next\nwait 1\n");
		Assert.False(Active("Panel_StartTut"));

		game.Restart();
		game.Do("wait 3\n");
		// The story stays closed after a relaunch, since it was already seen.
		Assert.False(Active("Panel_StartTut"));
	}

	[Fact]
	public void GateBeforeItsLastStageIsClearedAsksToGatherStars()
	{
		// Sixteen stages at two stars give the 32 shown against the 34 the gate needs.
		var game = GameRun.WithStagesCleared(16, 2);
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
		// With 150 to 199 rubies, one 100-ruby purchase fits and leaves 50 to 99, too few for a
		// second.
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

		// The second purchase is refused: rubies and coins stay the same, and the lack-of-jewel
		// dialog opens.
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
		var game = GameRun.WithStagesCleared(10, 3);
		// Stage 11 with the third monster asleep: its info, then the free wake-up.
		game.Do("wait 3\ntap UI Root/Map/Map01/Stages/Area01/11\nwait 4\ntap " + Panels + "Panel_Tutorial_Prepare/Tut120/button\nwait 3\n");
		Assert.True(Active("Panel_MonsterInfo"));
		Assert.Equal(MasterData.Message.Find("Loc_Tutorial_BoostMonster2"), Label(Panels + "Panel_Tutorial_Prepare/King/Dialog"));
		string output = game.Do("tap " + Panels + "Panel_Tutorial_Prepare/Tut121/button\nwait 3\n");
		// Tut121 finishes the tutorial and wakes BM_04 without charge.
		Assert.True(HTutorialData.detail.finishedSt12);
		Assert.Equal(-1, HMonsterData.Find("BM_04").remainingTime);
		Assert.False(Active("Panel_Tutorial_Prepare"));

		// Stage 13 until the change button is clicked: the step opens the monster change. The wake-up is kept, and
		// the server refuses the tutorial's a second time.
		HStageData.list.Add(new HStage { stageId = "ST11", areaId = "AR01", star = 3 });
		HStageData.list.Add(new HStage { stageId = "ST12", areaId = "AR01", star = 3 });
		HStageData.save();
		game.Restart();
		HResult again = null;
		// A second tutorial wake-up request; the server refuses it, and BM_04 keeps its value.
		HTutorialData.WakeUpMonster(r => again = r);
		game.Do("wait 1\n");
		Assert.False(again.successful);
		Assert.Equal(-1, HMonsterData.Find("BM_04").remainingTime);
		output += game.Do("wait 3\ntap UI Root/Map/Map01/Stages/Area01/13\nwait 4\ntap " + Panels + "Panel_Tutorial_Prepare/Tut130/button\nwait 3\n");
		Assert.True(Active("Panel_MonsterChange"));
		Assert.False(Active("Panel_Tutorial_Prepare"));
		// The change button click is recorded as 1.
		Assert.Equal(1, PlayerPrefsUI.Player_ClickedChangeButton);
		Assert.DoesNotContain("error", output);
	}

	// A refresh that the server doesn't answer ends its loading and keeps the rows; opened on its request tab after
	// closing on it, the box lists the requests.
	[Fact]
	public void MailBoxRefreshWithoutTheServerKeepsItsRowsAndItsRequestTabListsTheRequests()
	{
		var game = Offline();
		// Restart with no argument brings the run back online.
		game.Restart();
		game.Do("wait 3\n");
		HMessageData.list.Clear();
		HMessageData.list = new List<HMessage>
		{
			new HMessage { messageType = HMessageType.COMPENSATION_COIN, messageId = "Loc_Reward_Serial", number = 500 },
			new HMessage { messageType = HMessageType.GIVE_HEART },
		};
		const string Box = Panels + "Panel_MailBox/Container/";
		game.Do("tap UI Root/Top/Mail\nwait 1\n");
		// Pointing GAME_SERVER_PORT at port 1 leaves the refresh unanswered; the coin row remains
		// and panelBlack is inactive again.
		System.Environment.SetEnvironmentVariable("GAME_SERVER_PORT", "1");
		string shown = game.Do("tap " + Box + "Refresh\nwait 2\nprint " + Box + "ScrollView\n");
		Assert.Contains("Item [sprite icon_coin]", shown);
		Assert.False(PanelController.Instance.panelBlack.activeSelf);

		// The box closes while on the request tab; it is then reactivated and reopened there by
		// direct call, showing the GIVE_HEART row.
		game.Do("tap " + Box + "TabRequest\nwait 1\ntap " + Box + "Close\nwait 1\n");
		PanelController.Instance.panelMailbox.SetActive(true);
		Panel_MailBox.instance.OpenPanelRequestTab();
		Assert.Contains("Item [sprite icon_heart]", game.Do("wait 1\nprint " + Box + "ScrollView\n"));
	}

	// Offline the monsters can't be changed, on stage 11 after its tutorial too.
	[Fact]
	public void OfflineTheChangeButtonStaysOffOnStage11AfterItsTutorial()
	{
		var game = Offline();
		for (int i = 1; i <= 10; i++)
		{
			// The "00" format gives the ids ST01 through ST10.
			HStageData.list.Add(new HStage { stageId = "ST" + i.ToString("00"), areaId = "AR01", star = 3 });
		}
		HStageData.save();
		game.Restart(online: false);
		game.Do("wait 3\n");
		// Set in memory after the restart, so stage 11's tutorial counts as finished.
		HTutorialData.detail.finishedSt12 = true;
		game.Do("tap UI Root/Map/Map01/Stages/Area01/11\nwait 4\n");
		// Offline, the Change button stays disabled even so.
		Assert.False(GameObject.Find(Panels + "Panel_Prepare/Top/ItemPanel/Change").GetComponent<UIButton>().isEnabled);
	}
}
