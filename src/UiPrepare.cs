/*
 * Builds the object trees for the stage-start panels and stores each part its component needs in
 * that component's fields. Build fills three PanelController fields. The prepare and buy-heart
 * panels sit under the panels object. The need-heart panel is made through Engine.BuildAsset and
 * kept as needHeartPrefab, not placed in the scene. Many parts start inactive or scaled to zero on
 * x and y, and appear only once other code enables or scales them; the prepare panel itself starts
 * inactive.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The "ui" scene's stage-start panels: the prepare panel with its start button, the boost monster
/// slots and the friends' ranking, the need-heart panel (a prefab copied under the panels when hearts
/// are out) and the buy-heart panel.
/// </summary>
public static class UiPrepare
{
	public static void Build(GameObject panels, PanelController controller)
	{
		controller.panelPrepare = BuildPrepare(panels);
		// BuildNeedHeart is handed to Engine.BuildAsset as a method group rather than called here,
		// and what comes back is stored as the prefab.
		controller.needHeartPrefab = Engine.BuildAsset(BuildNeedHeart);
		controller.panelBuyHeart = BuildBuyHeart(panels);
	}

	static GameObject BuildPrepare(GameObject panels)
	{
		GameObject panel = UiKit.Go(panels, "Panel_Prepare");
		panel.SetActive(false);
		Panel_Prepare prepare = panel.AddComponent<Panel_Prepare>();
		UISprite black = UiKit.Sprite(panel, "BlackBG", "black");
		// The background is fully transparent yet has a BoxCollider, so it can still catch taps
		// while invisible.
		black.alpha = 0f;
		black.gameObject.AddComponent<BoxCollider>();
		prepare.blackBG = black.gameObject;

		// The top half: stage number, stars, score to reach, enemies to beat and the boost monsters.
		GameObject top = UiKit.Go(panel, "Top", new Vector3(0f, 1100f, 0f));
		prepare.topContainer = top;
		prepare.topBGImage = UiKit.Sprite(top, "BG", "WIN_stage");
		prepare.stageNumberLabel = UiKit.Label(top, "StageNumber");
		GameObject starGroup = UiKit.Go(top, "Stars");
		prepare.starGroup = starGroup;
		prepare.starList = new List<UISprite>();
		prepare.starScoreBGList = new List<GameObject>();
		prepare.starScoreLabelList = new List<UILabel>();
		// Stars are built in order, so index 0 of starList, starScoreBGList and starScoreLabelList
		// all belong to Star1 and Score1, and index 2 belongs to Star3 and Score3. The three lists
		// must keep the same length and order.
		for (int i = 1; i <= 3; i++)
		{
			prepare.starList.Add(UiKit.Sprite(starGroup, "Star" + i, "icon_star"));
			GameObject scoreBG = UiKit.Sprite(starGroup, "Score" + i, "WIN_star_score").gameObject;
			// Zero scale on x and y hides the score box while it stays active, with z kept at 1;
			// the target window, item panel and start button start the same way.
			scoreBG.transform.localScale = new Vector3(0f, 0f, 1f);
			prepare.starScoreBGList.Add(scoreBG);
			prepare.starScoreLabelList.Add(UiKit.Label(scoreBG, "Label"));
		}
		GameObject bar = UiKit.Go(top, "ProgressBar");
		bar.AddComponent<UISlider>();
		prepare.progressBar = bar.AddComponent<SliderAnimation>();

		GameObject target = UiKit.Go(top, "Target");
		target.transform.localScale = new Vector3(0f, 0f, 1f);
		prepare.targetWindow = target;
		prepare.targetBGImage = UiKit.Sprite(target, "BG", "WIN_BM_01");
		GameObject table = UiKit.Go(target, "Table");
		prepare.targetTable = table.AddComponent<UITable>();
		prepare.targetSpriteList = new List<GameObject>();
		// targetSpriteList follows this array: index 0 is ECap_A and index 7 is Boss. Each sprite
		// is named "target_" plus the entry, for example target_ECap_R, and all eight start hidden
		// under the UITable.
		foreach (string enemy in new string[] { "ECap_A", "ECap_R", "ECap_B", "ECap_Y", "ECap_P", "ECap_G", "ECap_OR", "Boss" })
		{
			GameObject enemySprite = UiKit.Sprite(table, enemy, "target_" + enemy).gameObject;
			enemySprite.SetActive(false);
			prepare.targetSpriteList.Add(enemySprite);
		}

		GameObject itemPanel = UiKit.Go(top, "ItemPanel");
		itemPanel.transform.localScale = new Vector3(0f, 0f, 1f);
		prepare.itemPanel = itemPanel;
		prepare.boostBGImage = UiKit.Sprite(itemPanel, "BG", "WIN_BM_01");
		GameObject item = UiKit.Go(itemPanel, "Item");
		item.SetActive(false);
		prepare.item = item;
		prepare.monsterList = new List<MyMonster>();
		// Slots get numbers 1 to 3 and top3 false, so none of them has Top3Name or Top3Desc
		// labels.
		for (int i = 1; i <= 3; i++)
		{
			prepare.monsterList.Add(BuildMonsterSlot(item, "Monster" + i, i, false));
		}
		// Opens the monster change panel through OpenMonsterChange below.
		prepare.changeButton = UiKit.Button(itemPanel, "Change", "button_change", OpenMonsterChange);
		prepare.noUse = UiKit.Label(itemPanel, "NoUse", "Boost monsters join from stage 11").gameObject;
		prepare.offlineLabels = UiKit.Label(itemPanel, "Offline", "Offline").gameObject;
		prepare.offlineLabels.SetActive(false);
		prepare.itemLeftArrow = UiKit.Sprite(itemPanel, "LeftArrow", "arrow_left").gameObject;
		prepare.itemRightArrow = UiKit.Sprite(itemPanel, "RightArrow", "arrow_right").gameObject;

		// The bottom half: the friends' ranking, the start and back buttons.
		GameObject bottom = UiKit.Go(panel, "Bottom", new Vector3(0f, -830f, 0f));
		prepare.bottomContainer = bottom;
		prepare.botBGImage = UiKit.Sprite(bottom, "BG", "WIN_ranking");
		GameObject rankingView = UiKit.Go(bottom, "RankingView");
		GameObject ranking = UiKit.Go(rankingView, "Ranking");
		ranking.SetActive(false);
		prepare.ranking = ranking;
		// ScrollViewPage gets the Content child and a page width of 600; the ranking arrow buttons
		// further down call its PrevPage and NextPage.
		ScrollViewPage page = ranking.AddComponent<ScrollViewPage>();
		page.content = UiKit.Go(ranking, "Content").transform;
		page.pageWidth = 600f;
		// Ranking_FB sits on the panel root, not on the ranking object, while its rows are built
		// under the page content.
		Ranking_FB rankingFB = panel.AddComponent<Ranking_FB>();
		rankingFB.rows = new List<GameObject>();
		rankingFB.rankLabels = new List<UILabel>();
		rankingFB.nameLabels = new List<UILabel>();
		rankingFB.scoreLabels = new List<UILabel>();
		// Five rows, each with rank, name and score labels. The four lists share indexes, with
		// index 0 being Row1, and every row starts hidden.
		for (int i = 1; i <= 5; i++)
		{
			GameObject row = UiKit.Go(page.content.gameObject, "Row" + i);
			rankingFB.rows.Add(row);
			rankingFB.rankLabels.Add(UiKit.Label(row, "Rank"));
			rankingFB.nameLabels.Add(UiKit.Label(row, "Name"));
			rankingFB.scoreLabels.Add(UiKit.Label(row, "Score"));
			row.SetActive(false);
		}
		rankingFB.connectGroup = UiKit.Go(rankingView, "Connect");
		UiKit.Button(rankingFB.connectGroup, "ConnectButton", "button_fb_connect", () => FBMethod.instance.RequestHeart());
		prepare.rankingLeftArrow = UiKit.Button(bottom, "RankingLeft", "arrow_left", page, "PrevPage").gameObject;
		prepare.rankingRightArrow = UiKit.Button(bottom, "RankingRight", "arrow_right", page, "NextPage").gameObject;
		// Both ranking arrows start off, as does the back button below.
		prepare.rankingLeftArrow.SetActive(false);
		prepare.rankingRightArrow.SetActive(false);

		// No handler is passed here; the start button's behaviour comes from the ChangeScene
		// component added next, which is what prepare.startButton holds.
		UIButton start = UiKit.Button(bottom, "Start", "button_start");
		start.transform.localScale = new Vector3(0f, 0f, 1f);
		prepare.startButton = start.gameObject.AddComponent<ChangeScene>();
		prepare.backButton = UiKit.Button(bottom, "Back", "button_back", prepare, "BackPanelAnimation").gameObject;
		prepare.backButton.SetActive(false);
		return panel;
	}

	static void OpenMonsterChange()
	{
		// The change panel is activated before Set is called on its static instance.
		PanelController.Instance.panelMonsterChange.SetActive(true);
		Panel_MonsterChange.instance.Set();
	}

	/// <summary>
	/// A boost monster slot: tapping it opens the monster's info panel.
	/// </summary>
	public static MyMonster BuildMonsterSlot(GameObject parent, string name, int number, bool top3)
	{
		GameObject go = UiKit.Go(parent, name);
		go.AddComponent<BoxCollider>();
		// The slot is itself a button: the BoxCollider lets it receive taps, and onClick calls
		// OpenInfo, named as a string, on the MyMonster added beside it.
		UIButton button = go.AddComponent<UIButton>();
		MyMonster monster = go.AddComponent<MyMonster>();
		EventDelegate.Add(button.onClick, new EventDelegate(monster, "OpenInfo"));
		monster.monsterNum = number;
		monster.isTop3 = top3;
		monster.imageBG = UiKit.Sprite(go, "BG", "button_BM_ingame_OFF");
		monster.image = UiKit.Sprite(go, "Image", "button_BM_soon");
		monster.monsterName = UiKit.Label(go, "Name");
		monster.gauge = UiKit.Sprite(go, "Gauge", "gauge_BM");
		monster.leftIcon = UiKit.Sprite(go, "LeftIcon", "badge_BM_coin");
		// The coin icon, badge and in-use icon start hidden; the count label is a child of the
		// badge, so it shows and hides with it.
		monster.leftIcon.gameObject.SetActive(false);
		monster.badge = UiKit.Sprite(go, "Badge", "badge").gameObject;
		monster.badgeCountLabel = UiKit.Label(monster.badge, "Count");
		monster.badge.SetActive(false);
		monster.usingIcon = UiKit.Sprite(go, "Using", "icon_using").gameObject;
		monster.usingIcon.SetActive(false);
		// Only top3 slots get these labels; for any other slot this method leaves monsterName_top3
		// and monsterDesc_top3 unassigned.
		if (top3)
		{
			monster.monsterName_top3 = UiKit.Label(go, "Top3Name");
			monster.monsterDesc_top3 = UiKit.Label(go, "Top3Desc");
		}
		return monster;
	}

	static GameObject BuildNeedHeart()
	{
		// Made with new GameObject rather than UiKit.Go, so it has no parent and is the root of
		// the prefab.
		GameObject panel = new GameObject("Panel_Need_Heart");
		Panel_Need_Heart needHeart = panel.AddComponent<Panel_Need_Heart>();
		UISprite black = UiKit.Sprite(panel, "BlackBG", "black");
		black.alpha = 0f;
		black.gameObject.AddComponent<BoxCollider>();
		needHeart.blackBG = black.gameObject;
		GameObject container = UiKit.Go(panel, "Container");
		// The container starts at zero scale on x and y, so it is invisible until something scales
		// it up.
		container.transform.localScale = new Vector3(0f, 0f, 1f);
		needHeart.container = container;
		UiKit.Label(container, "Title", "Out of hearts");
		needHeart.heartCountLabel = UiKit.Label(container, "HeartCount");
		needHeart.timeLabel = UiKit.Label(container, "Time");
		needHeart.rubyCountLabel = UiKit.Label(container, "RubyCount");
		needHeart.rubyPriceLabel = UiKit.Label(container, "RubyPrice");
		// Each button names its Panel_Need_Heart handler as a string, so those method names must
		// match.
		needHeart.recoveryButton = UiKit.Button(container, "Recovery", "button_recovery", needHeart, "RecoveryHeart").gameObject;
		needHeart.requestButton = UiKit.Button(container, "Request", "button_fb_request", needHeart, "RequestFb").gameObject;
		needHeart.connectFbButton = UiKit.Button(container, "ConnectFB", "button_fb_connect", needHeart, "ConnectFb").gameObject;
		needHeart.tapjoyButton = UiKit.Button(container, "Tapjoy", "button_movie", needHeart, "OnTapjoyButtonClicked").gameObject;
		needHeart.fbLoadingIcon = UiKit.Sprite(container, "Loading", "icon_loading").gameObject;
		needHeart.fbLoadingIcon.SetActive(false);
		UiKit.Button(container, "Close", "button_close", needHeart, "ClosePanel");
		return panel;
	}

	static GameObject BuildBuyHeart(GameObject panels)
	{
		GameObject blackBG;
		GameObject container;
		GameObject panel = UiKit.Panel(panels, "Panel_Buy_Heart", out blackBG, out container);
		Panel_Buy_Heart buyHeart = panel.AddComponent<Panel_Buy_Heart>();
		buyHeart.blackBG = blackBG;
		buyHeart.container = container;
		// This container gets its own BoxCollider, unlike the other containers built in this file.
		container.AddComponent<BoxCollider>();
		UiKit.Label(container, "Title", "Hearts");
		buyHeart.priceLabel = UiKit.Label(container, "Price");
		buyHeart.buttonRecovery = UiKit.Button(container, "Recovery", "button_recovery", buyHeart, "RecoveryHeart").gameObject;
		// Request calls FBMethod directly instead of a Panel_Buy_Heart method.
		buyHeart.buttonRequest = UiKit.Button(container, "Request", "button_fb_request", () => FBMethod.instance.RequestHeart()).gameObject;
		UiKit.Button(container, "Close", "button_close", buyHeart, "ClosePanel");
		return panel;
	}
}
