/*
 * Builds the daily roulette, mail box, settings with a serial-code entry, coin list and coin buy
 * panel, each on a UiKit.Panel frame or a UiPanels property panel. It also runs the serial-code
 * and coin-purchase logic. Tapping a coin row stores that row in the static coinOnOffer, opens
 * UiPanels.panelBuyCoin and sends it "Set" with the row. The buy panel's OK then calls BuyCoin,
 * which prices the purchase from coinOnOffer. BoughtCoin is the shared finish for online and
 * offline purchases.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The "ui" scene's menu panels: the daily bonus roulette, the mail box, the settings and the coin
/// shop with its buy panel.
/// </summary>
public static class UiMenuPanels
{
	public static GameObject BuildDaily(GameObject panels)
	{
		GameObject blackBG;
		GameObject container;
		GameObject panel = UiKit.Panel(panels, "Panel_Daily", out blackBG, out container);
		Panel_Daily daily = panel.AddComponent<Panel_Daily>();
		daily.blackBG = blackBG;
		daily.container = container;
		// Tuning values handed to Panel_Daily as they stand: a maximum speed of 720 and a duration
		// of 1.
		daily.maxSpeed = 720f;
		daily.duration = 1f;
		daily.bgTex = UiKit.Texture(container, "BG");
		daily.boardTex = UiKit.Texture(container, "BoardTexture");
		daily.board = daily.boardTex.transform;
		daily.itemSpriteList = new List<UISprite>();
		// One item sprite per HBonusData.list entry as it is at build time; an empty list gives
		// none. The sprites are named Item1 upward with no sprite set yet.
		for (int i = 1; i <= DravaLin.HBonusData.list.Count; i++)
		{
			// Parented to the board texture, so the items follow the board's transform.
			daily.itemSpriteList.Add(UiKit.Sprite(daily.boardTex.gameObject, "Item" + i, ""));
		}
		daily.centerImage = UiKit.Sprite(container, "Center", "roulette_center");
		daily.niddle = UiKit.Sprite(container, "Needle", "roulette_needle");
		daily.descLabel = UiKit.Label(container, "Desc");
		daily.whiteBox = UiKit.Sprite(container, "WhiteBox", "white").gameObject;
		daily.beam = UiKit.Sprite(container, "Beam", "roulette_beam").gameObject;
		daily.beam.SetActive(false);
		daily.greyPanel = UiKit.Sprite(container, "GreyPanel", "grey").gameObject;
		daily.prizeImage = UiKit.Sprite(container, "Prize", "").gameObject;
		daily.prizeImage.SetActive(false);
		daily.startButton = UiKit.Button(container, "Start", "button_start", daily, "OnStartButtonClicked").gameObject;
		daily.stopButton = UiKit.Button(container, "Stop", "button_stop", daily, "OnStopButtonClicked").gameObject;
		// Only Start and Back are visible at first; Stop, Get, the beam and the prize image start
		// hidden.
		daily.stopButton.SetActive(false);
		daily.getButton = UiKit.Button(container, "Get", "button_get", daily, "OnGetButtonClicked").gameObject;
		daily.getButton.SetActive(false);
		daily.backButton = UiKit.Button(container, "Back", "button_close", daily, "ClosePanel").gameObject;
		return panel;
	}

	public static GameObject BuildMailBox(GameObject panels)
	{
		GameObject blackBG;
		GameObject container;
		GameObject panel = UiKit.Panel(panels, "Panel_MailBox", out blackBG, out container);
		Panel_MailBox mail = panel.AddComponent<Panel_MailBox>();
		mail.blackBG = blackBG;
		mail.container = container;
		GameObject scroll = UiKit.Go(container, "ScrollView");
		// NGUI's UIScrollView works on the UIPanel of its own object, so the scroll view gets one
		// before the UIScrollView is added.
		scroll.AddComponent<UIPanel>();
		scroll.AddComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
		mail.scrollViewTransform = scroll.transform;
		GameObject grid = UiKit.Go(scroll, "Grid");
		grid.AddComponent<UIGrid>().arrangement = UIGrid.Arrangement.Vertical;
		mail.gridTransform = grid.transform;
		// Engine.BuildAsset gets the BuildMailRow method itself, not a row, to make the mail row
		// prefab.
		mail.containerMailPrefab = Engine.BuildAsset(BuildMailRow);
		mail.getAllButton = UiKit.Button(container, "GetAll", "button_get_all", mail, "GetAll");
		mail.requestAllButton = UiKit.Button(container, "RequestAll", "button_request_all", mail, "RequestAll");
		mail.tab1Button = UiKit.Button(container, "TabGet", "tab_get", mail, "ChangeToGetTab");
		mail.tab2Button = UiKit.Button(container, "TabRequest", "tab_request", mail, "ChangeToRequestTab");
		// Each badge is a label inside its tab button, starting at "0".
		mail.getBadge = UiKit.Label(mail.tab1Button.gameObject, "Badge", "0");
		mail.requestBadge = UiKit.Label(mail.tab2Button.gameObject, "Badge", "0");
		// The handler is looked up by this exact name, lower-case first letter included.
		UiKit.Button(container, "Refresh", "button_refresh", mail, "onRefreshButtonClicked");
		UiKit.Button(container, "Close", "button_close", mail, "ClosePanel");
		return panel;
	}

	static GameObject BuildMailRow()
	{
		// The row's root has no parent; only its children go through UiKit and get parented to it.
		GameObject row = new GameObject("Container_Mail");
		Container_Mail mail = row.AddComponent<Container_Mail>();
		mail.descLabel = UiKit.Label(row, "Desc");
		mail.itemImage = UiKit.Sprite(row, "Item", "");
		mail.friendPicture = UiKit.Texture(row, "Picture");
		mail.button = UiKit.Button(row, "Get", "button_get", mail, "OnGetButtonClicked");
		return row;
	}

	public static GameObject BuildSetting(GameObject panels)
	{
		GameObject blackBG;
		GameObject container;
		GameObject panel = UiKit.Panel(panels, "Panel_Setting", out blackBG, out container);
		Panel_Setting setting = panel.AddComponent<Panel_Setting>();
		setting.blackBG = blackBG;
		setting.container = container;
		// Each slider is a bare UISlider on an empty object, with no child sprites.
		setting.sliderSE = UiKit.Go(container, "SE").AddComponent<UISlider>();
		setting.sliderBGM = UiKit.Go(container, "BGM").AddComponent<UISlider>();
		setting.version = UiKit.Label(container, "Version");
		setting.userIDLabel = UiKit.Label(container, "UserID");
		setting.fbDisconnetButton = UiKit.Button(container, "FBDisconnect", "button_fb_logout", setting, "OnClickDisconnectFB");
		setting.fbIcon = UiKit.Sprite(container, "FBIcon", "icon_fb").gameObject;
		// The serial panel is built as a sibling under panels; the lambda below captures it, so
		// only the settings' serial button opens it.
		GameObject serial = BuildSerial(panels);
		setting.serialButton = UiKit.Button(container, "Serial", "button_serial", () => OpenSerial(serial)).gameObject;
		// The serial button is left out of allButtonList, as is Close.
		setting.allButtonList = new List<UIButton>
		{
			UiKit.Button(container, "FAQ", "button_faq", setting, "OpenFAQ"),
			UiKit.Button(container, "HowToPlay", "button_howtoplay", setting, "OpenHowToPlay"),
			UiKit.Button(container, "PrivacyPolicy", "button_privacy", setting, "OpenPrivacyPolicy"),
			UiKit.Button(container, "Rules", "button_rules", setting, "OpenRules"),
		};
		// Set turns the listed buttons off offline; Close is not one of them.
		UiKit.Button(container, "Close", "button_close", setting, "ClosePanel");
		return panel;
	}

	/// <summary>
	/// The settings' serial code entry: the code typed in goes to the server on OK.
	/// </summary>
	static GameObject BuildSerial(GameObject panels)
	{
		GameObject panel = UiPanels.BuildPropertyPanel(panels, "Panel_Serial", "Serial code");
		PanelProperty property = panel.GetComponent<PanelProperty>();
		GameObject code = UiKit.Go(property.container, "Code");
		UIInput input = code.AddComponent<UIInput>();
		// UIInput shows the typed text through this label.
		input.label = UiKit.Label(code, "Label");
		// OK captures both the property panel and the input, so SendSerial closes the right panel
		// and reads the right field.
		UiKit.Button(property.container, "OK", "button_ok", () => SendSerial(property, input));
		return panel;
	}

	static void OpenSerial(GameObject panel)
	{
		// Activate-then-Open is the same order OpenMonster uses for its property panel.
		panel.SetActive(true);
		panel.GetComponent<PanelProperty>().Open();
	}

	/// <summary>
	/// An accepted code's gift arrives in the mail box; an unknown or already used code is told
	/// on the confirm panel.
	/// </summary>
	static void SendSerial(PanelProperty panel, UIInput input)
	{
		// The typed code goes as the second argument; on a failed request the callback returns at
		// once, leaving the panel open and the code in place.
		DravaLin.HAdvancedRegistrationData.Send(result =>
		{
			if (!result.successful)
			{
				return;
			}
			int status = DravaLin.HAdvancedRegistrationData.detail.resultStatus;
			// Status 0 clears the code, closes the panel and refreshes the mail badge. Status 2
			// picks the used-code message; any other status, say 1 or 3, picks the unknown-code
			// message.
			if (status == 0)
			{
				input.value = string.Empty;
				panel.Close();
				MailButton.instance.RefreshBadge();
				return;
			}
			string desc = MasterData.Message.Find(status == 2 ? "Loc_Serial_Used" : "Loc_Serial_Unknown");
			// The confirm panel gets no callback, and the serial panel stays open behind it with
			// the code unchanged.
			PanelController.Instance.OpenConfirmPanel(MasterData.Message.Find("Loc_Serial_Title"), desc, null);
		}, input.value);
	}

	public static GameObject BuildCoin(GameObject panels)
	{
		GameObject blackBG;
		GameObject container;
		GameObject panel = UiKit.Panel(panels, "Panel_Coin", out blackBG, out container);
		Panel_Coin coin = panel.AddComponent<Panel_Coin>();
		coin.container = container;
		coin.titleLabel = UiKit.Label(container, "Title");
		coin.scrollContent = UiKit.Go(container, "ScrollContent");
		coin.scrollContent.SetActive(false);
		coin.containerGroup = UiKit.Go(coin.scrollContent, "Group");
		// item is declared inside the loop body, so each of the three click lambdas captures its
		// own row rather than the last one.
		for (int i = 1; i <= 3; i++)
		{
			UIButton button = UiKit.Button(coin.containerGroup, "Item" + i, "coin_container");
			CoinContainer item = button.gameObject.AddComponent<CoinContainer>();
			item.descLabel = UiKit.Label(button.gameObject, "Desc");
			item.priceLabel = UiKit.Label(button.gameObject, "Price");
			EventDelegate.Add(button.onClick, () => OpenBuyCoin(item));
		}
		UiKit.Button(container, "Close", "button_close", coin, "ClosePanel");
		return panel;
	}

	// The row whose coins the buy panel offers.
	static CoinContainer coinOnOffer;

	static void OpenBuyCoin(CoinContainer item)
	{
		// The last row tapped wins; BuyCoin reads only this field, not the panel's contents.
		coinOnOffer = item;
		GameObject panel = UiPanels.panelBuyCoin;
		panel.SetActive(true);
		// DontRequireReceiver means nothing fails if no script on the panel has a Set method.
		panel.SendMessage("Set", item, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// The buy panel's OK: the row's count of coins for its price in rubies, bought through the
	/// server online. Short of rubies, the panel closes and the lack-of-rubies dialog offers the shop.
	/// </summary>
	static void BuyCoin(Panel_Buy_Coin panel)
	{
		// price and desc must hold plain integer text; int.Parse throws otherwise, before the
		// panel closes.
		int price = int.Parse(coinOnOffer.price);
		int count = int.Parse(coinOnOffer.desc);
		// Closing comes before every branch, so the buy panel is gone whether the purchase goes
		// ahead or not.
		panel.ClosePanel();
		// With 50 rubies and a price of 100, the lack-of-rubies dialog opens, offering
		// OpenShopPanel.
		if (DravaLin.HUserData.detail.ruby < price)
		{
			Common.DialogLackOfJewel.Show(PanelController.Instance.OpenShopPanel, null, null);
			return;
		}
		if (DravaLin.HUtil.Onlined)
		{
			// Online, the server carries out the purchase by the row's itemID and BoughtCoin runs
			// as the callback.
			DravaLin.HUserData.BuyCoin(BoughtCoin, coinOnOffer.itemID);
			return;
		}
		// Offline, the change is made locally: with 120 rubies, price 100 and count 500, rubies
		// become 20 and coins rise by 500. The record is then marked unsaved and saved.
		DravaLin.HUserData.detail.ruby -= price;
		DravaLin.HUserData.detail.coin += count;
		DravaLin.HUserData.detail.saved = false;
		DravaLin.HUserData.save();
		// Whether the coin effect plays depends on what a freshly made HResult reports as
		// successful.
		BoughtCoin(new DravaLin.HResult());
	}

	static void BoughtCoin(DravaLin.HResult result)
	{
		// Both displays refresh on any result; only the effect and sound wait for success.
		Ruby.instance.RefreshRuby();
		Coin.instance.RefreshCoin();
		if (result.successful)
		{
			Coin.instance.MakeEffectAndSound();
		}
	}

	/// <summary>
	/// OpenBuyCoin reaches a buy panel only through UiPanels.panelBuyCoin, not through this
	/// method's return value.
	/// </summary>
	public static GameObject BuildBuyCoin(GameObject panels)
	{
		GameObject blackBG;
		GameObject container;
		GameObject panel = UiKit.Panel(panels, "Panel_Buy_Coin", out blackBG, out container);
		Panel_Buy_Coin buy = panel.AddComponent<Panel_Buy_Coin>();
		buy.blackBG = blackBG;
		buy.container = container;
		buy.titleLabel = UiKit.Label(container, "Title");
		buy.countLabel = UiKit.Label(container, "Count");
		buy.priceLabel = UiKit.Label(container, "Price");
		buy.descLabel = UiKit.Label(container, "Desc");
		// OK goes straight to BuyCoin with this panel; Cancel only calls ClosePanel by name.
		buy.button_ok = UiKit.Button(container, "OK", "button_ok", () => BuyCoin(buy)).gameObject;
		buy.button_cancel = UiKit.Button(container, "Cancel", "button_cancel", buy, "ClosePanel").gameObject;
		return panel;
	}
}
