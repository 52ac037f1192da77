using UnityEngine;

/// <summary>
/// The boost monster menu of the in-game scene: a button for each of the team's monsters, the
/// confirm window and the detail window (recovery for rubies), with the dialogs and the ruby shop
/// that the detail window opens.
/// </summary>
public static class BoostMonsterUi
{
	/// <summary>One button a slot of the unit taken into the stage.</summary>
	const int SlotCount = 3;

	public static void Build(GameObject root, GameObject inGame)
	{
		inGame.GetComponent<InGame>().boostMonsterPrefabs.AddRange(BoostMonsterPrefabs.Monsters());

		GameObject go = UiKit.Go(root, "BoostMonsterMenu", new Vector3(0f, -520f, 0f));
		BoostMonsterMenu menu = go.AddComponent<BoostMonsterMenu>();
		menu.lightEffect = UiKit.Sprite(go, "LightEffect", "effect_BM_light").gameObject;
		menu.lightEffect.AddComponent<BoostMonsterLightEffect>();
		menu.lightEffect.SetActive(false);

		BoostMonsterDetail detail = BuildDetail(root);
		menu.buttonList = new System.Collections.Generic.List<BoostMonsterButton>();
		for (int i = 0; i < SlotCount; i++)
		{
			menu.buttonList.Add(BuildButton(go, i, detail));
		}
		BuildConfirm(root);
		BuildCommon(root);
	}

	/// <summary>
	/// A slot: the monster's icon, its coin or ruby badge, the count badge, and the dark frame and
	/// fill that show it unusable or sleeping.
	/// </summary>
	static BoostMonsterButton BuildButton(GameObject menu, int index, BoostMonsterDetail detailWindow)
	{
		UIButton uiButton = UiKit.Button(menu, "Button" + (index + 1), "frame_BM");
		uiButton.transform.localPosition = new Vector3(-160f + 160f * index, 0f, 0f);
		GameObject go = uiButton.gameObject;
		BoostMonsterButton button = go.AddComponent<BoostMonsterButton>();
		EventDelegate.Add(uiButton.onClick, new EventDelegate(button, "OnClickBoostMonster"));
		go.AddComponent<NGUIButtonTutorialControl>();
		button.index = index;
		button.detailWindow = detailWindow;
		button.sprite = UiKit.Sprite(go, "Icon", "");
		button.currencyBadge = UiKit.Sprite(go, "CurrencyBadge", "badge_BM_coin");
		button.disableBackground = UiKit.Sprite(go, "DisableBackground", "BM_disable");
		button.disableFrame = UiKit.Sprite(go, "DisableFrame", "frame_BM_disable").gameObject;
		button.badge = UiKit.Sprite(go, "Badge", "badge_BM_count").gameObject;
		button.count = UiKit.Label(button.badge, "Count", "0");
		return button;
	}

	/// <summary>
	/// The confirm window; it hides itself on Start and slides in from below when shown.
	/// </summary>
	static void BuildConfirm(GameObject root)
	{
		GameObject go = UiKit.Go(root, "BoostMonsterConfirm", new Vector3(0f, -1200f, 0f));
		UiKit.Sprite(go, "Window", "window_BM_confirm");
		BoostMonsterConfirm confirm = go.AddComponent<BoostMonsterConfirm>();
		confirm.boostMonsterName = UiKit.Label(go, "Name");
		confirm.icon = UiKit.Sprite(go, "Icon", "");
		confirm.badge = UiKit.Sprite(go, "Badge", "badge_BM_coin");
		confirm.cantUse = UiKit.Label(go, "CantUse", "Can't use now");
		confirm.okButton = UiKit.Button(go, "OK", "button_ok", confirm, "OnClickUseBoostMonster");
		confirm.closeButton = UiKit.Button(go, "Close", "button_close", confirm, "OnClickClose");
	}

	/// <summary>
	/// The detail window of a monster that can't be used now: its art darkened while it sleeps,
	/// the time until it wakes, the wake-up cost and button, and the use button once awake.
	/// </summary>
	static BoostMonsterDetail BuildDetail(GameObject root)
	{
		GameObject go = UiKit.Go(root, "BoostMonsterDetail");
		go.AddComponent<UIPanel>();
		go.AddComponent<WindowCommon>();
		BoostMonsterDetail detail = go.AddComponent<BoostMonsterDetail>();
		UiKit.Sprite(go, "Window", "window_BM_detail");
		detail.spriteMonster = UiKit.Sprite(go, "Monster", "");
		detail.blackScreen = UiKit.Sprite(go, "BlackScreen", "black").gameObject;
		detail.whiteEffect = UiKit.Sprite(go, "WhiteEffect", "white");
		detail.whiteEffect.alpha = 0f;
		detail.labelName = UiKit.Label(go, "Name");
		detail.labelDetail = UiKit.Label(go, "Detail");
		detail.labelDescription = UiKit.Label(go, "Description");
		detail.labelTime = UiKit.Label(go, "Time");
		detail.spriteCurrency = UiKit.Sprite(go, "Currency", "icon_ruby_L");
		detail.labelCost = UiKit.Label(go, "Cost");
		detail.wakeupButton = UiKit.Button(go, "WakeUp", "button_wakeup", detail, "OnClickWakupButton");
		detail.useButton = UiKit.Button(go, "Use", "button_use", detail, "OnClickUse");
		UiKit.Button(go, "Close", "button_close", detail, "OnClose");
		detail.shopWindow = BuildShop(root);
		go.SetActive(false);
		return detail;
	}

	/// <summary>The ruby shop that the lack-of-rubies dialog leads to.</summary>
	static Panel_Ruby BuildShop(GameObject root)
	{
		GameObject blackBG;
		GameObject container;
		GameObject panel = UiKit.Panel(root, "Panel_Ruby", out blackBG, out container);
		Panel_Ruby ruby = panel.AddComponent<Panel_Ruby>();
		ruby.blackBG = blackBG;
		ruby.container = container;
		ruby.titleLabel = UiKit.Label(container, "Title");
		ruby.scrollContent = UiKit.Go(container, "ScrollContent");
		ruby.scrollContent.AddComponent<UIScrollView>();
		ruby.containerGroup = UiKit.Go(ruby.scrollContent, "Group");
		ruby.containerGroup.AddComponent<UIGrid>();
		ruby.rubyContainerPrefab = Engine.BuildAsset(BuildRubyRow);
		UiKit.Button(container, "Close", "button_close", ruby, "ClosePanel");

		GameObject buyBlack;
		GameObject buyContainer;
		GameObject buyPanel = UiKit.Panel(root, "Panel_Buy_Ruby", out buyBlack, out buyContainer);
		Panel_Buy_Ruby buy = buyPanel.AddComponent<Panel_Buy_Ruby>();
		buy.blackBG = buyBlack;
		buy.container = buyContainer;
		buy.titleLabel = UiKit.Label(buyContainer, "Title");
		buy.countLabel = UiKit.Label(buyContainer, "Count");
		buy.priceLabel = UiKit.Label(buyContainer, "Price");
		buy.descLabel = UiKit.Label(buyContainer, "Desc");
		buy.button_ok = UiKit.Button(buyContainer, "OK", "button_ok", buy, "BuyRuby").gameObject;
		buy.button_cancel = UiKit.Button(buyContainer, "Cancel", "button_cancel", buy, "ClosePanel").gameObject;
		ruby.panel_buy_ruby = buy;
		return ruby;
	}

	static GameObject BuildRubyRow()
	{
		GameObject row = new GameObject("RubyContainer");
		RubyContainer item = row.AddComponent<RubyContainer>();
		item.bg = UiKit.Sprite(row, "BG", "ruby_container");
		item.amountLabel = UiKit.Label(row, "Amount");
		item.priceLabel = UiKit.Label(row, "Price");
		item.profitLabel = UiKit.Label(row, "Profit");
		item.button = UiKit.Button(row, "Buy", "button_buy", item, "OpenBuyRubyPanel");
		item.redLine = UiKit.Sprite(row, "RedLine", "red_line").gameObject;
		item.iconPopular = UiKit.Sprite(row, "Popular", "icon_popular").gameObject;
		item.iconGoodValue = UiKit.Sprite(row, "GoodValue", "icon_good_value").gameObject;
		item.iconSaleRibbon = UiKit.Sprite(row, "SaleRibbon", "ribbon_sale").gameObject;
		item.ribbonLabel = UiKit.Label(item.iconSaleRibbon, "Label");
		item.salePercentLabel = UiKit.Label(item.iconSaleRibbon, "Percent");
		return row;
	}

	/// <summary>
	/// The scene's Common dialogs (short of coins, short of rubies) and the store they buy from;
	/// the dialogs pop in with PanelController's tweens.
	/// </summary>
	static void BuildCommon(GameObject root)
	{
		GameObject go = UiKit.Go(root, "Common");
		go.AddComponent<PanelController>();
		Common common = go.AddComponent<Common>();
		common.dialog = BuildDialog(go, "Dialog");
		common.lackOfJewelDialog = BuildDialog(go, "Dialog_LackOfJewel");
		common.lackOfJewelDialog.titleLabel.text = "Not enough rubies";
		common.lackOfJewelDialog.messageLabel.text = "Buy rubies in the shop?";
		go.AddComponent<StoreManager>();
	}

	static SimpleDialog BuildDialog(GameObject parent, string name)
	{
		GameObject go = UiKit.Go(parent, name);
		SimpleDialog dialog = go.AddComponent<SimpleDialog>();
		UISprite black = UiKit.Sprite(go, "BlackBG", "black");
		black.alpha = 0f;
		black.gameObject.AddComponent<BoxCollider>();
		dialog.blackBG = black.gameObject;
		dialog.container = UiKit.Go(go, "Container");
		dialog.container.transform.localScale = new Vector3(0f, 0f, 1f);
		dialog.titleLabel = UiKit.Label(dialog.container, "Title");
		dialog.messageLabel = UiKit.Label(dialog.container, "Message");
		dialog.submitButton = UiKit.Button(dialog.container, "Submit", "button_ok", dialog, "OnSubmitClicked").gameObject;
		dialog.cancelButton = UiKit.Button(dialog.container, "Cancel", "button_cancel", dialog, "OnCancelClicked").gameObject;
		go.SetActive(false);
		return dialog;
	}
}
