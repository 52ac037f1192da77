using DravaLin;
using UnityEngine;
using Xunit;

// The boost monsters on the world map: the monster list, a monster's info with its recovery, and choosing the three
// taken into a stage on the prepare panel.
public class MonsterPanelsTest
{
	const string Info = "UI Root/Panels/Panel_MonsterInfo/Container/";
	const string Change = "UI Root/Panels/Panel_MonsterChange/Container/";

	static bool Active(string path)
	{
		return GameObject.Find(path) != null;
	}

	// The server keeps the sleep: a wake-up short of rubies is refused there even when the device thinks it has them.
	[Fact]
	public void ASleepingMonsterShowsItsTimeAndIsNotWokenShortOfRubies()
	{
		var game = new GameRun();
		game.Do("wait 3\ntap UI Root/Bottom/Monster\nwait 2\n");
		// A new player's BM_04 sleeps for its hour; BM_01 is awake.
		Assert.Contains("BG [sprite button_BM_ingame_ON]\n  Image [sprite icon_BM_01]", game.Do("print UI Root/Panels/Panel_Monster/Container/List/Monster1\n"));
		string shown = game.Do("tap UI Root/Panels/Panel_Monster/Container/List/Monster4\nwait 1\nprint " + Info + "\n");
		Assert.Contains("Name [label \"Cross Bomber\"]", shown);
		Assert.Contains("Time [label \"Wakes in 0 : 59 : 5", shown);
		Assert.Contains("Cost [label \"3\"]", shown);

		HUserData.detail.ruby = 2;
		game.Do("tap " + Info + "Wakeup\nwait 1\n");
		Assert.True(Active("UI Root/Common/Dialog_LackOfJewel"));
		game.Do("tap UI Root/Common/Dialog_LackOfJewel/Container/Cancel\nwait 1\n");

		HUserData.detail.ruby = 5;
		shown = game.Do("tap " + Info + "Wakeup\nwait 1\nprint " + Info + "\n");
		Assert.True(HMonsterData.Find("BM_04").remainingTime > 0);
		Assert.Contains("Time [label \"Wakes in 0 : 59 : 5", shown);
		Assert.Contains("BG [sprite button_BM_ingame_OFF]", game.Do("print UI Root/Panels/Panel_Monster/Container/List/Monster4\n"));
	}

	[Fact]
	public void PrepareTakesTheMonstersDroppedOnItsThreeSlots()
	{
		var game = GameRun.WithStagesCleared(13, 3);
		game.Do("wait 3\ntap UI Root/Map/Map01/Stages/Area01/14\nwait 3\n");
		Assert.Contains("Image [sprite icon_BM_01]", game.Do("print UI Root/Panels/Panel_Prepare/Top/ItemPanel/Item/Monster1\n"));

		game.Do("tap UI Root/Panels/Panel_Prepare/Top/ItemPanel/Change\nwait 2\n");
		// A monster already taken can't be dragged; one dropped outside the three slots stays where it was.
		game.Do("press " + Change + "All/Monster2\ndrag 0 200\nrelease " + Change + "Top3/1\n");
		game.Do("press " + Change + "All/Monster5\ndrag 0 200\nrelease " + Change + "All/Monster6\n");
		Assert.Contains("Image [sprite icon_BM_01]", game.Do("print " + Change + "Top3/1\n"));

		game.Do("press " + Change + "All/Monster3\ndrag 0 200\n");
		Assert.True(Active("UI Root/Panels/MonsterCursor"));
		string shown = game.Do("release " + Change + "Top3/1\nwait 1\nprint " + Change + "\n");
		Assert.False(Active("UI Root/Panels/MonsterCursor"));
		Assert.Contains("  Top3\n    1\n      BG [sprite button_BM_ingame_ON]\n      Image [sprite icon_BM_03]", shown);
		Assert.Contains("Monster1\n      BG [sprite button_BM_ingame_ON]\n      Image [sprite icon_BM_01]\n      Name [label \"Score Up\"]", shown);
		Assert.Contains("Monster3\n      BG [sprite button_BM_ingame_ON]\n      Image [sprite icon_BM_03]\n      Name [label \"In use\"]", shown);

		shown = game.Do("tap " + Change + "Close\nwait 2\nprint UI Root/Panels/Panel_Prepare/Top/ItemPanel/Item\n");
		Assert.Contains("Monster1\n    BG [sprite button_BM_ingame_ON]\n    Image [sprite icon_BM_03]", shown);
		Assert.Equal(new[] { "BM_03", "BM_02", "BM_04" }, HMonsterData.FindUnit().ConvertAll(m => m.monsterId).ToArray());
		game.Restart();
		Assert.Equal("BM_03", HMonsterData.FindUnit()[0].monsterId);
	}
}
