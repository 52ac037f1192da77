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
		inGame.GetComponent<InGame>().shopWindow = detail.shopWindow;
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
		detail.shopWindow = UiSocialPanels.BuildRuby(root).GetComponent<Panel_Ruby>();
		go.SetActive(false);
		return detail;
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
		common.dialog = UiDialogs.BuildDialog(go, "Dialog");
		common.lackOfJewelDialog = UiDialogs.BuildDialog(go, "Dialog_LackOfJewel");
		common.lackOfJewelDialog.titleLabel.text = "Not enough rubies";
		common.lackOfJewelDialog.messageLabel.text = "Buy rubies in the shop?";
		go.AddComponent<StoreManager>();
	}
}
