/*
 * Builds the Facebook, share, ruby shop and world map panels under the given panels object. Four
 * of them go on PanelController, and the world map goes into UiPanels.panelWorldMap. Repeated rows
 * and icons are not placed in the scene; their builders go through Engine.BuildAsset, and the
 * results are kept as prefab fields on the panel components, some of them nested. Every button
 * here names its handler as a string on the component it was built for, so those names must match
 * the methods of Panel_FBRequest, Panel_Share, Panel_Ruby and the others.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The "ui" scene's Facebook and shop panels: connecting, the friends' request panel, sharing, the
/// world map of areas, and the ruby shop with its buy panel.
/// </summary>
public static class UiSocialPanels
{
	public static void Build(GameObject panels, PanelController controller)
	{
		controller.panelConnectFB = BuildConnectFB(panels);
		controller.panelFBRequest = BuildFBRequest(panels);
		controller.panelShare = BuildShare(panels);
		controller.panelRuby = BuildRuby(panels);
		UiPanels.panelWorldMap = BuildWorldMap(panels);
	}

	static GameObject BuildConnectFB(GameObject panels)
	{
		// Starts from a property panel, so the object carries both PanelProperty and
		// Panel_ConnectFB. The title is found by the child name Title that BuildPropertyPanel
		// used; if that name changes, Find returns null and the next call throws.
		GameObject panel = UiPanels.BuildPropertyPanel(panels, "Panel_ConnectFB", "Facebook");
		GameObject container = panel.GetComponent<PanelProperty>().container;
		Panel_ConnectFB connect = panel.AddComponent<Panel_ConnectFB>();
		connect.titleLabel = container.transform.Find("Title").GetComponent<UILabel>();
		connect.fbConnectButton = UiKit.Button(container, "Connect", "button_fb_connect", connect, "FBConnectClicked").gameObject;
		connect.fbLoadingIcon = UiKit.Sprite(container, "Loading", "icon_loading").gameObject;
		connect.fbLoadingIcon.SetActive(false);
		return panel;
	}

	static GameObject BuildFBRequest(GameObject panels)
	{
		GameObject blackBG;
		GameObject container;
		GameObject panel = UiKit.Panel(panels, "Panel_FBRequest", out blackBG, out container);
		Panel_FBRequest request = panel.AddComponent<Panel_FBRequest>();
		request.blackBG = blackBG;
		request.container = container;
		request.title = UiKit.Label(container, "Title");
		request.noFriendsLabel = UiKit.Label(container, "NoFriends");
		request.label_bot = UiKit.Label(container, "Bottom");
		request.rubyImage = UiKit.Sprite(container, "Ruby", "icon_ruby").gameObject;
		request.scrollContent = UiKit.Go(container, "ScrollContent");
		// Friend rows scroll vertically inside ScrollContent, and the Group under it is a
		// one-column UITable, so each row made from contentContainerPrefab sits on its own line.
		request.scrollContent.AddComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
		request.containerGroup = UiKit.Go(request.scrollContent, "Group");
		request.containerGroup.AddComponent<UITable>().columns = 1;
		request.contentContainerPrefab = Engine.BuildAsset(BuildInviteRow);
		// The list of checked friend ids starts empty.
		request.checkedFbIdList = new List<string>();
		// The four action buttons below all call the same SendRequest; they differ only in object
		// name and sprite.
		request.checkAllButton = UiKit.Button(container, "CheckAll", "button_check_all", request, "ToggleSelectAllButton").gameObject;
		request.inviteButton = UiKit.Button(container, "Invite", "button_invite", request, "SendRequest").gameObject;
		request.sendHeartButton = UiKit.Button(container, "SendHeart", "button_send_heart", request, "SendRequest").gameObject;
		request.helpGateButton = UiKit.Button(container, "HelpGate", "button_help_gate", request, "SendRequest").gameObject;
		request.requestHeartButton = UiKit.Button(container, "RequestHeart", "button_request_heart", request, "SendRequest").gameObject;
		GameObject searchBox = UiKit.Go(container, "Search");
		SearchBar search = searchBox.AddComponent<SearchBar>();
		search.label = UiKit.Label(searchBox, "Label");
		search.prefixLabel = UiKit.Label(searchBox, "Prefix");
		// The UIInput goes on the search box itself and shows its text in the search label; each
		// change calls SearchBar.OnChange.
		search.uiInput = searchBox.AddComponent<UIInput>();
		search.uiInput.label = search.label;
		search.uiInput.onChange.Add(new EventDelegate(search, "OnChange"));
		UiKit.Go(searchBox, "Container");
		request.searchBox = searchBox;
		// The X button calls SearchBar.OnXButtonClicked rather than a Panel_FBRequest method.
		request.searchXButton = UiKit.Button(searchBox, "X", "button_x", search, "OnXButtonClicked").gameObject;
		UiKit.Button(container, "Close", "button_close", request, "ClosePanel");
		return panel;
	}

	static GameObject BuildInviteRow()
	{
		// Root of the row prefab, built unparented like the other prefab builders here.
		GameObject row = new GameObject("Container_Invite");
		Container_Invite invite = row.AddComponent<Container_Invite>();
		invite.bg = UiKit.Sprite(row, "BG", "invite_bg");
		invite.image = UiKit.Sprite(row, "Image", "");
		invite.nameLabel = UiKit.Label(row, "Name");
		// Each row's check button toggles that row alone, through its own Container_Invite.
		invite.checkButton = UiKit.Button(row, "Check", "button_check_off", invite, "ToggleButton");
		return row;
	}

	static GameObject BuildShare(GameObject panels)
	{
		GameObject blackBG;
		GameObject container;
		GameObject panel = UiKit.Panel(panels, "Panel_Share", out blackBG, out container);
		Panel_Share share = panel.AddComponent<Panel_Share>();
		share.blackBG = blackBG;
		share.container = container;
		share.texture = UiKit.Texture(container, "Image");
		share.descLabel = UiKit.Label(container, "Desc");
		// Twitter only shows for a beaten boss area; the connect button replaces the share button
		// while logged out.
		share.twitterImage = UiKit.Sprite(container, "TwitterImage", "icon_twitter").gameObject;
		share.twitterImage.SetActive(false);
		share.twitterButton = UiKit.Button(container, "Twitter", "button_twitter", share, "ShareTwitter").gameObject;
		share.twitterButton.SetActive(false);
		share.fbShareButton = UiKit.Button(container, "FBShare", "button_fb_share", share, "ShareFB").gameObject;
		share.fbConnectButton = UiKit.Button(container, "FBConnect", "button_fb_connect", share, "FBConnectClicked").gameObject;
		share.fbConnectButton.SetActive(false);
		UiKit.Button(container, "Close", "button_close", share, "ClosePanel");
		return panel;
	}

	/// <summary>The ruby shop and its buy panel; the in-game scene builds the same.</summary>
	public static GameObject BuildRuby(GameObject panels)
	{
		GameObject blackBG;
		GameObject container;
		// Builds two panels side by side under panels but returns only the shop; the buy panel is
		// reachable only through ruby.panel_buy_ruby, which is set at the end.
		GameObject panel = UiKit.Panel(panels, "Panel_Ruby", out blackBG, out container);
		Panel_Ruby ruby = panel.AddComponent<Panel_Ruby>();
		ruby.blackBG = blackBG;
		ruby.container = container;
		ruby.titleLabel = UiKit.Label(container, "Title");
		ruby.scrollContent = UiKit.Go(container, "ScrollContent");
		ruby.scrollContent.AddComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
		ruby.containerGroup = UiKit.Go(ruby.scrollContent, "Group");
		// Rows made from rubyContainerPrefab stack in a vertical UIGrid inside a vertical scroll
		// view.
		ruby.containerGroup.AddComponent<UIGrid>().arrangement = UIGrid.Arrangement.Vertical;
		ruby.rubyContainerPrefab = Engine.BuildAsset(BuildRubyRow);
		UiKit.Button(container, "Close", "button_close", ruby, "ClosePanel");

		GameObject buyBlack;
		GameObject buyContainer;
		GameObject buyPanel = UiKit.Panel(panels, "Panel_Buy_Ruby", out buyBlack, out buyContainer);
		Panel_Buy_Ruby buy = buyPanel.AddComponent<Panel_Buy_Ruby>();
		buy.blackBG = buyBlack;
		buy.container = buyContainer;
		buy.titleLabel = UiKit.Label(buyContainer, "Title");
		buy.countLabel = UiKit.Label(buyContainer, "Count");
		buy.priceLabel = UiKit.Label(buyContainer, "Price");
		buy.descLabel = UiKit.Label(buyContainer, "Desc");
		// OK buys through BuyRuby, and Cancel only closes the buy panel.
		buy.button_ok = UiKit.Button(buyContainer, "OK", "button_ok", buy, "BuyRuby").gameObject;
		buy.button_cancel = UiKit.Button(buyContainer, "Cancel", "button_cancel", buy, "ClosePanel").gameObject;
		ruby.panel_buy_ruby = buy;
		return panel;
	}

	static GameObject BuildRubyRow()
	{
		GameObject row = new GameObject("RubyContainer");
		RubyContainer item = row.AddComponent<RubyContainer>();
		item.bg = UiKit.Sprite(row, "BG", "ruby_container");
		// This image is not kept on RubyContainer, so no field reaches it.
		UiKit.Sprite(row, "image", "icon_ruby_01");
		item.amountLabel = UiKit.Label(row, "Amount");
		item.priceLabel = UiKit.Label(row, "Price");
		item.profitLabel = UiKit.Label(row, "Profit");
		item.button = UiKit.Button(row, "Buy", "button_buy", item, "OpenBuyRubyPanel");
		item.redLine = UiKit.Sprite(row, "RedLine", "red_line").gameObject;
		item.iconPopular = UiKit.Sprite(row, "Popular", "icon_popular").gameObject;
		item.iconGoodValue = UiKit.Sprite(row, "GoodValue", "icon_good_value").gameObject;
		item.iconSaleRibbon = UiKit.Sprite(row, "SaleRibbon", "ribbon_sale").gameObject;
		// Both labels are children of the sale ribbon, so they show and hide with it.
		item.ribbonLabel = UiKit.Label(item.iconSaleRibbon, "Label");
		item.salePercentLabel = UiKit.Label(item.iconSaleRibbon, "Percent");
		// RubyContainer.Set only turns these on, for the rows whose items have them.
		item.redLine.SetActive(false);
		item.iconPopular.SetActive(false);
		item.iconGoodValue.SetActive(false);
		item.iconSaleRibbon.SetActive(false);
		return row;
	}

	static GameObject BuildWorldMap(GameObject panels)
	{
		GameObject blackBG;
		GameObject container;
		GameObject panel = UiKit.Panel(panels, "Panel_WorldMap", out blackBG, out container);
		Panel_WorldMap worldMap = panel.AddComponent<Panel_WorldMap>();
		worldMap.blackBG = blackBG;
		worldMap.container = container;
		GameObject scroll = UiKit.Go(container, "ScrollView");
		scroll.AddComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
		worldMap.scrollviewTransform = scroll.transform;
		worldMap.containerParent = UiKit.Go(scroll, "Grid");
		worldMap.containerParent.AddComponent<UIGrid>().arrangement = UIGrid.Arrangement.Vertical;
		worldMap.containerWorldmapPrefab = Engine.BuildAsset(BuildWorldMapArea);
		// The construction prefab is a single sprite with no component of its own.
		worldMap.constructionPrefab = Engine.BuildAsset(() =>
		{
			GameObject construction = new GameObject("Construction");
			construction.AddComponent<UISprite>().spriteName = "map_under_construction";
			return construction;
		});
		// This lambda itself calls Engine.BuildAsset for the group's own friend icon prefab, so
		// that prefab is nested inside the group builder.
		worldMap.friendIconGroupPrefab = Engine.BuildAsset(() =>
		{
			GameObject group = new GameObject("FB_FriendGroup");
			FB_FriendGroup friendGroup = group.AddComponent<FB_FriendGroup>();
			// Friends' faces are sprites of an atlas made from their pictures, named by friend id;
			// a tap on the group fans the faces out.
			group.AddComponent<BoxCollider>();
			// BoxCollider plus UIButton make the whole group tappable, and a tap calls OpenGroup,
			// named as a string.
			UIButton open = group.AddComponent<UIButton>();
			EventDelegate.Add(open.onClick, new EventDelegate(friendGroup, "OpenGroup"));
			friendGroup.mainIcon = UiKit.Sprite(group, "MainIcon", "").gameObject;
			friendGroup.mainFrame = UiKit.Sprite(group, "MainFrame", "frame");
			friendGroup.frame2 = UiKit.Sprite(group, "Frame2", "frame");
			// Both lists start empty, so the group begins with no faces.
			friendGroup.friendIconList = new List<GameObject>();
			friendGroup.friendIDList = new List<string>();
			friendGroup.friendIconPrefab = Engine.BuildAsset(() =>
			{
				GameObject face = new GameObject("FriendIcon");
				face.AddComponent<UISprite>();
				UiKit.Sprite(face, "Frame", "frame");
				return face;
			});
			return group;
		});
		// MyIcon and FriendIcon come from FramedFace, each a UITexture with a frame_face sprite
		// child, whereas the group's inner FriendIcon above is a UISprite with a frame sprite.
		worldMap.myIconPrefab = Engine.BuildAsset(() => FramedFace("MyIcon"));
		worldMap.friendIconPrefab = Engine.BuildAsset(() => FramedFace("FriendIcon"));
		// frame is a new 64 by 64 Texture2D, created each time the panel is built.
		worldMap.frame = new Texture2D(64, 64);
		UiKit.Button(container, "Close", "button_close", worldMap, "ClosePanel");
		return panel;
	}

	static GameObject BuildWorldMapArea()
	{
		GameObject area = new GameObject("Container_WorldMap");
		Container_WorldMap item = area.AddComponent<Container_WorldMap>();
		item.bg = UiKit.Texture(area, "BG");
		item.image = UiKit.Texture(area, "Image");
		// Only the image gets the collider and button, so a tap on it calls OnImageClicked.
		item.image.gameObject.AddComponent<BoxCollider>();
		UIButton button = item.image.gameObject.AddComponent<UIButton>();
		EventDelegate.Add(button.onClick, new EventDelegate(item, "OnImageClicked"));
		// Both points and both lines start with the not-played and off sprites.
		item.startPoint = UiKit.Sprite(area, "StartPoint", "button_stage_noplay");
		item.endPoint = UiKit.Sprite(area, "EndPoint", "button_stage_noplay");
		item.line = UiKit.Sprite(area, "Line", "map_line_OFF");
		item.starCountLabel = UiKit.Label(area, "StarCount");
		item.startLine = UiKit.Sprite(area, "StartLine", "map_line_OFF").gameObject;
		return area;
	}

	/// <summary>
	/// A face on the world map: the picture with its frame as first child.
	/// </summary>
	static GameObject FramedFace(string name)
	{
		GameObject icon = new GameObject(name);
		icon.AddComponent<UITexture>();
		UiKit.Sprite(icon, "Frame", "frame_face");
		return icon;
	}

	/// <summary>
	/// A face on the map: the player's or a friend's picture. A friend's face opens the share panel
	/// when tapped.
	/// </summary>
	public static GameObject FaceIcon(string name)
	{
		GameObject icon = new GameObject(name);
		icon.AddComponent<UITexture>();
		// The check is an exact string comparison: only the name FriendIcon gets the collider and
		// FriendFaceShare, and any other name, such as MyIcon, gets only the UITexture.
		if (name == "FriendIcon")
		{
			icon.AddComponent<BoxCollider>();
			icon.AddComponent<FriendFaceShare>();
		}
		return icon;
	}
}
