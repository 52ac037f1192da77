using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DravaLin;
using UnityEngine;
using Xunit;

// Facebook on the world map (connecting, friends, requests, mail, sharing) and the ruby shop.
public class FacebookShopTest : IDisposable
{
	/// <summary>
	/// Ends in "/" so a child's name can be appended directly.
	/// </summary>
	const string Request = "UI Root/Panels/Panel_FBRequest/Container/";
	/// <summary>
	/// Bea's Facebook id, which is also the name of her marker on the map.
	/// </summary>
	const string Bea = "100000000000002";

	// The Facebook session outlives a run like the SDK's token; each test starts logged out.
	public void Dispose()
	{
		Facebook.Unity.FB.LogOut();
	}

	/// <summary>
	/// Pass a prepared run, such as one from WithStagesCleared, to connect it instead of a fresh
	/// one. The first wait lets the map come up before Connect is tapped.
	/// </summary>
	internal static GameRun Connected(GameRun game = null)
	{
		game = game ?? new GameRun();
		game.Do("wait 3\ntap UI Root/Top/Facebook/Connect\nwait 1\ntap UI Root/Panels/Panel_ConnectFB/Container/Connect\nwait 5\n");
		Assert.True(FacebookManager.IsLoggedIn);
		return game;
	}

	// What the program logs while it carries out the commands.
	static string Logged(GameRun game, string commands)
	{
		TextWriter console = Console.Out;
		var log = new StringWriter();
		Console.SetOut(log);
		try
		{
			game.Do(commands);
		}
		finally
		{
			Console.SetOut(console);
		}
		return log.ToString();
	}

	/// <summary>
	/// GameObject.Find sees only active objects, so this is false both for a hidden object and for
	/// one that doesn't exist.
	/// </summary>
	static bool Active(string path)
	{
		return GameObject.Find(path) != null;
	}

	[Fact]
	public void ConnectingShowsFriendsOnTheMapAndInTheRequestPanelsAndTheGiftAsMail()
	{
		var game = Connected();
		Assert.False(Active("UI Root/Top/Facebook/Connect"));
		// Friends stand at their furthest stages (Bea ST04, Carl ST02); Dana has played none.
		string map = game.Do("print UI Root/Map/Map01/Stages/Area01\n");
		// The two-space indent and the newline match the id as a whole row of the print, not as
		// part of a longer name.
		Assert.Contains("  " + Bea + "\n", map);
		Assert.Contains("  100000000000003\n", map);
		Assert.DoesNotContain("100000000000004", map);

		// The server keeps the first login's gift for the mail box.
		Assert.Contains(HMessageData.list, m => m.messageType == HMessageType.COMPENSATION_RUBY && m.messageNo > 0);
		// Read after the login gift arrived, so the badge count includes it.
		int mail = HMessageData.list.Count;
		Assert.Contains("Count [label \"" + mail + "\"]", game.Do("print UI Root/Top/Mail\n"));
		Assert.Contains("Thanks for connecting to Facebook!", game.Do("tap UI Root/Top/Mail\nwait 2\nprint UI Root/Panels/Panel_MailBox\n"));
		game.Do("tap UI Root/Panels/Panel_MailBox/Container/Close\nwait 1\n");
		string hearts = game.Do("tap UI Root/Bottom/SendHeart\nwait 2\nprint " + Request + "ScrollContent\n");
		foreach (string name in new[] { "Bea", "Carl", "Dana", "Eli", "Fay", "Moreau" })
		{
			Assert.Contains("Name [label \"" + name + "\"]", hearts);
		}
		game.Do("tap " + Request + "Close\nwait 1\n");
		string invite = game.Do("tap UI Root/Bottom/Invite\nwait 2\nprint " + Request + "ScrollContent\n");
		Assert.Contains("Name [label \"Hana\"]", invite);
		Assert.Contains("Name [label \"Kim\"]", invite);
		Assert.DoesNotContain("Bea", invite);
	}

	[Fact]
	public void TheRequestPanelsSearchFindsFriendsByName()
	{
		var game = Connected();
		string rows = Request + "ScrollContent/Group";
		// "ca" matches Carl but not Bea; the rows printed are the filtered group.
		string found = game.Do("tap UI Root/Bottom/SendHeart\nwait 2\ntap " + Request + "Search\ntype ca\nwait 1\nprint " + rows + "\n");
		Assert.Contains("Name [label \"Carl\"]", found);
		Assert.DoesNotContain("Bea", found);
		Assert.DoesNotContain("Container_Invite", game.Do("type zzz\nwait 1\nprint " + rows + "\n"));
		// Tapping X clears the search, and the full list comes back.
		Assert.Contains("Name [label \"Moreau\"]", game.Do("tap " + Request + "Search/X\nwait 1\nprint " + rows + "\n"));
		game.Do("tap " + Request + "Close\nwait 1\n");

		found = game.Do("tap UI Root/Bottom/Invite\nwait 2\ntap " + Request + "Search\ntype sa\nwait 1\nprint " + rows + "\n");
		Assert.Contains("Name [label \"Hana\"]", found);
		Assert.DoesNotContain("Kim", found);
	}

	[Fact]
	public void SendingHeartsInvitingAndAskingForAGateKeySendRequests()
	{
		var game = GameRun.WithStagesCleared(17, 1);
		Connected(game);

		// Every friend starts checked; Bea is unchecked before sending.
		string log = Logged(game, "tap UI Root/Bottom/SendHeart\nwait 2\ntap " + Request + "ScrollContent/Group/Container_Invite(Clone)/Check\ntap " + Request + "SendHeart\nwait 4\n");
		// The trailing comma-less list holds every friend but Bea, whose row was unchecked.
		Assert.Contains("app request 9", log);
		Assert.Contains("to 100000000000003,100000000000004,100000000000005,100000000000006,100000000000007", log);
		// Only friends who were sent a heart lose canSendHeart.
		Assert.True(FacebookManager.FindFriend(Bea).canSendHeart);
		Assert.False(FacebookManager.FindFriend("100000000000003").canSendHeart);
		Assert.False(Active("UI Root/Panels/Panel_FBRequest"));

		log = Logged(game, "tap UI Root/Bottom/Invite\nwait 2\ntap " + Request + "Invite\nwait 2\n");
		Assert.Contains("to AVinvite0000000101,AVinvite0000000102,AVinvite0000000103,AVinvite0000000104", log);

		// The gate after area 1 lacks stars: its friends can bring a key.
		log = Logged(game, "tap UI Root/Map/Map01/Stages/Area01/Gate01\nwait 1\ntap UI Root/Panels/Panel_Gate_Require/Container/Request\nwait 2\ntap " + Request + "HelpGate\nwait 4\n");
		// The comma shows Bea is followed by other recipients, not the only one.
		Assert.Contains("to " + Bea + ",", log);
		Assert.False(FacebookManager.FindFriend(Bea).canRequestAreaKey);

		// The server's record of the day's sends keeps the flags after a restart.
		game.Restart();
		// Five seconds lets the automatic login and the friend list finish loading before the
		// flags are read.
		game.Do("wait 5\n");
		Assert.True(FacebookManager.IsLoggedIn);
		Assert.True(FacebookManager.FindFriend(Bea).canSendHeart);
		Assert.False(FacebookManager.FindFriend("100000000000003").canSendHeart);
		Assert.False(FacebookManager.FindFriend(Bea).canRequestAreaKey);
		// Sending hearts and keys leaves canRequestHeart untouched.
		Assert.True(FacebookManager.FindFriend(Bea).canRequestHeart);
	}

	[Fact]
	public void SharingPutsItsHeartInTheMailOnceADay()
	{
		var game = Connected();
		const string Share = "UI Root/Panels/Panel_Share/Container/";
		game.Do("tap UI Root/Map/Map01/Stages/Area01/" + Bea + "\nwait 1\n");
		Assert.Contains("You passed Bea Miller!", Logged(game, "tap " + Share + "FBShare\nwait 3\n"));
		Assert.False(Active("UI Root/Panels/Panel_Share"));
		Assert.Single(HMessageData.list, m => m.messageType == HMessageType.SHARE);

		// The same share a second time that day still leaves a single SHARE message.
		game.Do("tap UI Root/Map/Map01/Stages/Area01/" + Bea + "\nwait 1\ntap " + Share + "FBShare\nwait 3\n");
		Assert.Single(HMessageData.list, m => m.messageType == HMessageType.SHARE);
	}

	[Fact]
	public void ThePreparePanelRanksTheFriendsAndAWinPastOneOpensTheRankingShare()
	{
		// Friends' scores on stage 1 (friends-progress.json): Bea 6200, Fay 2700, Eli 1800, Carl 300.
		string ranking = null;
		var run = new InGameRun("ST01", true, game => {
			Connected(game);
			ranking = game.Do("tap UI Root/Map/Map01/Stages/Area01/1\nwait 3\nprint UI Root/Panels/Panel_Prepare/Bottom/RankingView\n");
		});
		// Rows run from the highest score down, with the player Alex last on "0".
		Assert.Matches("Bea[^\n]*\n[^\n]*6200(.|\n)*Fay(.|\n)*2700(.|\n)*Eli(.|\n)*1800(.|\n)*Carl(.|\n)*300(.|\n)*Alex[^\n]*\n[^\n]*\"0\"", ranking);

		run.WaitForInput();
		InGameBattle.PlayUntilEnd(run);
		// At most 30 one-second waits for the result window.
		for (int i = 0; i < 30 && InGame.result == null; i++)
		{
			run.Do("wait 1\n");
		}
		// The share names one of the friends the score passed, picked at random.
		int score = InGame.result.scoreAll;
		// The friends' stage 1 scores; only those below the player's score count as passed.
		var passed = new Dictionary<string, int> { { "Carl Jensen", 300 }, { "Eli Novak", 1800 }, { "Fay Lindqvist", 2700 }, { "Bea Miller", 6200 } }
			.Where(friend => friend.Value < score).Select(friend => friend.Key).ToList();
		// With no friend passed there is nothing for the share to name.
		Assert.NotEmpty(passed);
		run.Do("wait 2\ntap UI Root/ResultWindow/BackToMap\nwait 4\n");
		Assert.True(Active("UI Root/Panels/Panel_Share"));
		// Shared before the share's heart is due (2 seconds), which would stay in the mail box of later runs.
		string shared = Logged(run.game, "tap UI Root/Panels/Panel_Share/Container/FBShare\nwait 1\n");
		Assert.Contains(passed, name => shared.Contains("You beat " + name + "'s score on stage 1!"));
	}

	[Fact]
	public void TheRubyShopListsItsProductsAndAnUnpaidPurchaseGivesNothing()
	{
		var game = new GameRun();
		string shop = game.Do("wait 3\ntap UI Root/Top/Ruby/Plus\nwait 2\nprint UI Root/Panels/Panel_Ruby\n");
		// The first row: 5 rubies for $0.99.
		Assert.Contains("Amount [label \"5\"]\n          Price [label \"$0.99\"]", shop);
		// A row whose item has no badge shows none.
		Assert.Contains("Amount [label \"620\"]\n          Price [label \"$99.99\"]\n          Profit [label \"+120 bonus\"]\n          Buy [sprite button_buy]\n          RedLine (inactive) [sprite red_line]\n          Popular (inactive) [sprite icon_popular]\n          GoodValue (inactive) [sprite icon_good_value]\n          SaleRibbon (inactive)", shop);

		// The path picks the first row, which the price on the buy panel confirms.
		game.Do("tap UI Root/Panels/Panel_Ruby/Container/ScrollContent/Group/RubyContainer(Clone)/Buy\nwait 1\n");
		Assert.Contains("Price [label \"$0.99\"]", game.Do("print UI Root/Panels/Panel_Buy_Ruby/Container\n"));
		// With no SucceedNextPurchaseForTest call the purchase fails, so no rubies are added.
		game.Do("tap UI Root/Panels/Panel_Buy_Ruby/Container/OK\nwait 2\n");
		Assert.Equal(0, HUserData.detail.ruby);
		Assert.Contains("Message [label \"Payment Error\"]", game.Do("print UI Root/Common/Dialog\n"));
		Assert.Contains("Count [label \"0\"]", game.Do("print UI Root/Top/Ruby\n"));
	}

	// A receipt the store never issued, left as an unfinished purchase that the next start sends again, gets nothing.
	[Fact]
	public void AReceiptTheStoreDidNotIssueGetsNothing()
	{
		var run = new PlayRun();
		// The first run registers the user and writes the prefs file. Reset and prefsPath make the
		// test write into that same file, which the next Play reads.
		run.Play("wait 3\nquit\n");
		Engine.Reset();
		Engine.playerPrefsPath = run.prefsPath;
		var request = new Dictionary<string, object> {
			{ "product_id", "ruby_001" },
			{ "receipt", "{\"orderId\":\"made-up-order\",\"productId\":\"ruby_001\",\"purchaseToken\":\"made-up-token\"}" },
			{ "signature", "\"made-up\"" },
		};
		// Stored encrypted under requestData, the key a finished purchase removes (see the next
		// test), so the next start sends it again.
		HUtil.SetEncryptPlayerPrefs("requestData", MiniJSON.Json.Serialize(request));
		PlayerPrefs.Save();
		string output = run.Play("wait 3\nprint UI Root/Top/Ruby/Count\nquit\n");
		// The server's refusal of the receipt.
		Assert.Contains("\"code\":1", output);
		Assert.Contains("Count [label \"0\"]", output);
	}

	[Fact]
	public void APurchaseLetThroughAddsTheServersRubiesWhichBuyHeartsUntilShort()
	{
		var game = new GameRun();
		game.Do("wait 3\ntap UI Root/Top/Ruby/Plus\nwait 2\ntap UI Root/Panels/Panel_Ruby/Container/ScrollContent/Group/RubyContainer(Clone)/Buy\nwait 1\n");
		// Called after the buy panel opens and before OK; it affects only the next purchase.
		Unibiller.SucceedNextPurchaseForTest();
		string log = Logged(game, "tap UI Root/Panels/Panel_Buy_Ruby/Container/OK\nwait 2\n");
		Assert.Contains("update_in_app_payment.php", log);
		Assert.Contains("\"code\":0", log);
		Assert.Equal(5, HUserData.detail.ruby);
		Assert.False(PlayerPrefs.HasKey("requestData"));
		Assert.Contains("Count [label \"5\"]", game.Do("print UI Root/Top/Ruby\n"));

		// A stage spends a heart; back on the map the hearts fill for 3 rubies, the server's count.
		game.Do("tap UI Root/Panels/Panel_Ruby/Container/Close\nwait 1\ntap UI Root/Map/Map01/Stages/Area01/1\nwait 2\ntap UI Root/Panels/Panel_Prepare/Bottom/Start\nwait 4\n");
		game.Restart();
		game.Do("wait 3\ntap UI Root/Panels/Panel_Daily/Container/Back\nwait 1\n");
		// 5 hearts, less the one the stage start spent.
		Assert.Equal(4, HUserData.detail.heart);
		Assert.Equal(5, HUserData.detail.ruby);
		game.Do("tap UI Root/Top/Heart/Plus\nwait 1\ntap UI Root/Panels/Panel_Buy_Heart/Container/Recovery\nwait 2\n");
		Assert.Equal(5, HUserData.detail.heart);
		// Recovery costs 3 rubies: 5 - 3 = 2, and the hearts fill back to 5.
		Assert.Equal(2, HUserData.detail.ruby);

		game.Do("tap UI Root/Map/Map01/Stages/Area01/1\nwait 2\ntap UI Root/Panels/Panel_Prepare/Bottom/Start\nwait 4\n");
		game.Restart();
		game.Do("wait 3\ntap UI Root/Panels/Panel_Daily/Container/Back\nwait 1\ntap UI Root/Top/Heart/Plus\nwait 1\ntap UI Root/Panels/Panel_Buy_Heart/Container/Recovery\nwait 2\n");
		// 2 rubies are short of 3, so nothing changes and the lack-of-rubies dialog shows.
		Assert.Equal(4, HUserData.detail.heart);
		Assert.Equal(2, HUserData.detail.ruby);
		Assert.True(Active("UI Root/Common/Dialog_LackOfJewel"));
	}

	// The boss share names its area; a new ranking without the player passes no one.
	[Fact]
	public void TheBossShareNamesItsAreaAndARankingWithoutThePlayerPassesNoOne()
	{
		var game = Connected();
		// The panel is opened directly instead of by beating a boss.
		GameObject panel = PanelController.Instance.panelShare;
		panel.SetActive(true);
		panel.GetComponent<Panel_Share>().Set(Panel_Share.ShareType.Boss, StageData.GetAreaList()[1].areaId);
		// Shared before the share's heart is due, as in the ranking share's test.
		string shared = Logged(game, "wait 1\ntap UI Root/Panels/Panel_Share/Container/FBShare\nwait 1\n");
		Assert.Contains(": Area 3 boss beaten! / ", shared);
		Assert.Contains("art_share_area03.png", shared);

		RankingChecker checker = RankingChecker.GetInstance();
		checker.SaveRanking(new List<HRanking> { new HRanking { facebookId = FacebookManager.MyProfile.id }, new HRanking { facebookId = Bea } });
		// The player is missing from the new ranking, so no one counts as passed and the result is
		// null.
		Assert.Null(checker.CompareRanking(new List<HRanking> { new HRanking { facebookId = Bea } }));
	}
}
