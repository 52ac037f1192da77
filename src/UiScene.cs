/*
 * Creates the world map scene's whole hierarchy from code under one UI Root object and attaches
 * the components that run it. Build works in a fixed order: camera and root components, the map,
 * the top and bottom menus, then the Panels object. Its PanelController is filled first by
 * UiPanels.Build and then by UiPrepare.Build, and finally UiDialogs is built under the root. Menu
 * buttons are wired straight to static Open methods here and in UiPanels and UiMonsterPanels.
 */
using UnityEngine;

/// <summary>
/// The world map scene, "ui": the NGUI root with its camera, the top and bottom menus, the two
/// stage maps and every panel that PanelController holds. InitUI sets it up on its first frame.
/// </summary>
public static class UiScene
{
	public static void Build()
	{
		GameObject root = new GameObject("UI Root");
		// UICamera is the NGUI component that turns touches into events on colliders, which is
		// what every button and blocking collider in this scene relies on.
		UiKit.Go(root, "Camera").AddComponent<UICamera>();
		root.AddComponent<InitUI>();
		root.AddComponent<BackKeyManager>();

		UiMap.Build(root);
		BuildTopMenu(root);
		BuildBottomMenu(root);

		// Panels sit above the map; PanelController holds each of them.
		GameObject panels = UiKit.Go(root, "Panels");
		PanelController controller = panels.AddComponent<PanelController>();
		// Both builders write into the same controller, while UiDialogs is given the root rather
		// than the panels object.
		UiPanels.Build(panels, controller);
		UiPrepare.Build(panels, controller);
		UiDialogs.Build(root);
	}

	static void BuildTopMenu(GameObject root)
	{
		GameObject top = UiKit.Go(root, "Top");
		TopMenuButtonManager menu = top.AddComponent<TopMenuButtonManager>();

		GameObject heartGroup = UiKit.Go(top, "Heart");
		HeartManager heart = heartGroup.AddComponent<HeartManager>();
		heart.countLabel = UiKit.Label(heartGroup, "Count", "0");
		heart.timeLabel = UiKit.Label(heartGroup, "Time", "00:00");
		heart.effect = UiKit.Sprite(heartGroup, "Effect", "effect_heart").gameObject;
		// The plus button is kept twice: HeartManager gets its GameObject and TopMenuButtonManager
		// gets the UIButton itself.
		UIButton heartPlus = UiKit.Button(heartGroup, "Plus", "button_plus", OpenBuyHeart);
		heart.plusButton = heartPlus.gameObject;
		menu.heartPlusButton = heartPlus;

		GameObject coinGroup = UiKit.Go(top, "Coin");
		Coin coin = coinGroup.AddComponent<Coin>();
		coin.coinLabel = UiKit.Label(coinGroup, "Count", "0");
		coin.effect = UiKit.Sprite(coinGroup, "Effect", "effect_coin").gameObject;
		UiKit.Button(coinGroup, "Plus", "button_plus", UiPanels.OpenCoin);

		GameObject rubyGroup = UiKit.Go(top, "Ruby");
		Ruby ruby = rubyGroup.AddComponent<Ruby>();
		ruby.rubyLabel = UiKit.Label(rubyGroup, "Count", "0");
		ruby.effect = UiKit.Sprite(rubyGroup, "Effect", "effect_ruby").gameObject;
		// The ruby plus button opens the shop through PanelController.OpenShopPanel rather than a
		// static opener.
		menu.rubyPlusButton = UiKit.Button(rubyGroup, "Plus", "button_plus", () => PanelController.Instance.OpenShopPanel());
		menu.saleIcon = UiKit.Sprite(rubyGroup, "Sale", "icon_sale").gameObject;
		menu.saleIcon.SetActive(false);

		UIButton mailButton = UiKit.Button(top, "Mail", "button_mail");
		MailButton mail = mailButton.gameObject.AddComponent<MailButton>();
		mail.badge = UiKit.Sprite(mailButton.gameObject, "Badge", "badge").gameObject;
		mail.badgeLabel = UiKit.Label(mail.badge, "Count", "0");

		GameObject fb = UiKit.Go(top, "Facebook");
		Map_FB mapFB = fb.AddComponent<Map_FB>();
		mapFB.connectButton = UiKit.Button(fb, "Connect", "button_fb_connect", mapFB, "OnConnectClicked");
		mapFB.connectingIcon = UiKit.Sprite(fb, "Connecting", "icon_loading").gameObject;
	}

	static void OpenBuyHeart()
	{
		// Reads panelBuyHeart, which UiPrepare.Build fills, and follows OpenCoin's order: disable
		// top-menu buttons, activate the panel, then call Set.
		GameObject panel = PanelController.Instance.panelBuyHeart;
		TopMenuButtonManager.instance.DisableButtons();
		panel.SetActive(true);
		panel.GetComponent<Panel_Buy_Heart>().Set();
	}

	static void BuildBottomMenu(GameObject root)
	{
		GameObject bottom = UiKit.Go(root, "Bottom");
		BottomMenuManager menu = bottom.AddComponent<BottomMenuManager>();
		UiKit.Button(bottom, "Setting", "button_setting", UiPanels.OpenSetting);
		UiKit.Button(bottom, "Daily", "button_daily", UiPanels.OpenDaily);
		UiKit.Button(bottom, "WorldMap", "button_worldmap", UiPanels.OpenWorldMap);
		UiKit.Button(bottom, "Monster", "button_monster", UiMonsterPanels.OpenMonster);
		// The social buttons go off when offline.
		menu.socialButtonList = new System.Collections.Generic.List<UIButton>
		{
			UiKit.Button(bottom, "Invite", "button_invite", UiPanels.OpenInvite),
			UiKit.Button(bottom, "SendHeart", "button_send_heart", UiPanels.OpenSendHeart),
		};
	}
}
