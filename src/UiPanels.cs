/*
 * Builds most of the world map scene's pop-up panels under the given panels object. It stores most
 * of them on PanelController and five in its own static fields, and it has the Open methods that
 * show them. Build must run before any Open method: they read these statics or the controller's
 * fields, and a field still null there throws a NullReferenceException. Most panels come from
 * UiGatePanels, UiMonsterPanels, UiMenuPanels and UiSocialPanels, while the confirm, quit,
 * start-tutorial and property panels are built here. Each Open method activates its panel before
 * calling that panel's Set.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The "ui" scene's pop-up panels that PanelController holds (beside the prepare and heart panels):
/// gates, warp, world map, messages, mail, daily bonus, settings, monsters, tutorials, coins,
/// Facebook and the ruby shop. Each starts inactive; its buttons call the panel's own handlers.
/// </summary>
public static class UiPanels
{
	/// <summary>
	/// Assigned by Build and read by OpenCoin; null until Build has run.
	/// </summary>
	public static GameObject panelCoin;
	public static GameObject panelBuyCoin;
	public static GameObject panelSetting;
	public static GameObject panelMonster;
	/// <summary>
	/// Assigned not here but by UiSocialPanels.Build, which Build calls last; OpenWorldMap reads
	/// it.
	/// </summary>
	public static GameObject panelWorldMap;

	public static void Build(GameObject panels, PanelController controller)
	{
		controller.panelMain = UiKit.Go(panels, "Panel_Main");
		// The two black overlays are separate sprite objects, both created off, so each can be
		// shown without the other.
		controller.panelBlack = UiKit.Sprite(panels, "Panel_Black", "black").gameObject;
		controller.panelBlack.SetActive(false);
		controller.panelBlackOnPause = UiKit.Sprite(panels, "Panel_BlackOnPause", "black").gameObject;
		controller.panelBlackOnPause.SetActive(false);
		controller.panelResult = UiKit.Go(panels, "Panel_Result");
		controller.panelResult.SetActive(false);

		// Taps are blocked while it is on.
		GameObject invisible = UiKit.Go(panels, "InvisibleCollider");
		invisible.AddComponent<BoxCollider>();
		invisible.SetActive(false);
		controller.invisibleCollider = invisible;

		UiGatePanels.Build(panels, controller);
		controller.panelConfirm = BuildConfirm(panels);
		controller.panelMonsterInfo = UiMonsterPanels.BuildInfo(panels);
		controller.panelMonsterChange = UiMonsterPanels.BuildChange(panels);
		controller.panelTutorialPrepare = UiMonsterPanels.BuildTutorialPrepare(panels);
		panelMonster = UiMonsterPanels.BuildMonster(panels);
		controller.panelStartTutorial = BuildStartTutorial(panels);
		controller.panelDaily = UiMenuPanels.BuildDaily(panels);
		controller.panelMailbox = UiMenuPanels.BuildMailBox(panels);
		panelSetting = UiMenuPanels.BuildSetting(panels);
		panelCoin = UiMenuPanels.BuildCoin(panels);
		panelBuyCoin = UiMenuPanels.BuildBuyCoin(panels);
		controller.panelQuit = BuildQuit(panels);
		// The review and first-connect panels share one builder and differ only in object name and
		// title; both close through PanelProperty.Close.
		controller.panelReview = BuildPropertyPanel(panels, "Panel_Review", "Review");
		controller.panelFBFirstConnected = BuildPropertyPanel(panels, "Panel_FBFirstConnected", "Facebook");
		// Runs last, and is what fills panelWorldMap and the controller's panelFBRequest, which
		// OpenWorldMap, OpenInvite and OpenSendHeart depend on.
		UiSocialPanels.Build(panels, controller);
	}

	public static void OpenCoin()
	{
		// Top-menu buttons are disabled before the panel is shown, and Set runs only once the
		// panel is active; OpenSetting follows the same order.
		TopMenuButtonManager.instance.DisableButtons();
		panelCoin.SetActive(true);
		panelCoin.GetComponent<Panel_Coin>().Set();
	}

	public static void OpenSetting()
	{
		TopMenuButtonManager.instance.DisableButtons();
		panelSetting.SetActive(true);
		panelSetting.GetComponent<Panel_Setting>().Set();
	}

	/// <summary>
	/// The daily bonus roulette; once today's prize is taken it only says so.
	/// </summary>
	public static void OpenDaily()
	{
		// Unlike OpenCoin and OpenSetting, this does not disable the top-menu buttons, and neither
		// does OpenWorldMap.
		GameObject panel = PanelController.Instance.panelDaily;
		panel.SetActive(true);
		panel.GetComponent<Panel_Daily>().Set();
	}

	public static void OpenWorldMap()
	{
		GameObject panel = panelWorldMap;
		panel.SetActive(true);
		panel.GetComponent<Panel_WorldMap>().Set();
	}

	public static void OpenInvite()
	{
		// Invite and send-heart use one panel; the mode depends only on whether SetInvite or
		// SetSendHeart runs after activation, through the panel's static instance.
		PanelController.Instance.panelFBRequest.SetActive(true);
		Panel_FBRequest.instance.SetInvite();
	}

	public static void OpenSendHeart()
	{
		PanelController.Instance.panelFBRequest.SetActive(true);
		Panel_FBRequest.instance.SetSendHeart();
	}

	/// <summary>
	/// A panel opened and closed by PanelProperty (Open / Close), with a close button.
	/// </summary>
	public static GameObject BuildPropertyPanel(GameObject panels, string name, string title)
	{
		GameObject blackBG;
		GameObject container;
		// UiKit.Panel returns the panel and hands back its black background and container through
		// out parameters. The title and close button go inside the container, where BuildConnectFB
		// later looks up the Title child by that exact name.
		GameObject panel = UiKit.Panel(panels, name, out blackBG, out container);
		PanelProperty property = panel.AddComponent<PanelProperty>();
		property.blackBG = blackBG;
		property.container = container;
		UiKit.Label(container, "Title", title);
		UiKit.Button(container, "Close", "button_close", property, "Close");
		return panel;
	}

	static GameObject BuildConfirm(GameObject panels)
	{
		GameObject blackBG;
		GameObject container;
		GameObject panel = UiKit.Panel(panels, "Panel_Confirm", out blackBG, out container);
		Panel_Confirm confirm = panel.AddComponent<Panel_Confirm>();
		confirm.blackBG = blackBG;
		confirm.container = container;
		confirm.titleLabel = UiKit.Label(container, "Title");
		confirm.descLabel = UiKit.Label(container, "Desc");
		// The handler is given as a string, so the compiler does not check that Panel_Confirm has
		// a ClosePanel method.
		UiKit.Button(container, "OK", "button_ok", confirm, "ClosePanel");
		return panel;
	}

	static GameObject BuildQuit(GameObject panels)
	{
		GameObject blackBG;
		GameObject container;
		GameObject panel = UiKit.Panel(panels, "Panel_Quit", out blackBG, out container);
		UiKit.Label(container, "Title", "Quit?");
		// Application.Quit has no effect while running in the Unity Editor.
		UiKit.Button(container, "OK", "button_ok", () => Application.Quit());
		// The lambda captures the local panel, so Cancel hides exactly the object this method
		// returns.
		UiKit.Button(container, "Cancel", "button_cancel", () => panel.SetActive(false));
		return panel;
	}

	static GameObject BuildStartTutorial(GameObject panels)
	{
		GameObject blackBG;
		GameObject container;
		GameObject panel = UiKit.Panel(panels, "Panel_StartTut", out blackBG, out container);
		Panel_StartTut tut = panel.AddComponent<Panel_StartTut>();
		tut.blackBG = blackBG;
		tut.container = container;
		tut.fadeDuration = 0.5f;
		tut.title = UiKit.Label(container, "Title");
		tut.desc = UiKit.Label(container, "Desc");
		tut.image1 = UiKit.Texture(container, "Image1");
		tut.image2 = UiKit.Texture(container, "Image2");
		// Next and Skip call ShowNext and ClosePanel on the same Panel_StartTut added above.
		UiKit.Button(container, "Next", "button_next", tut, "ShowNext");
		UiKit.Button(container, "Skip", "button_close", tut, "ClosePanel");
		return panel;
	}
}
