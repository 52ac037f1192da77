/*
 * Creates the gate-related pop-ups under a shared panels object and stores five of them in
 * PanelController's fields; the warp panel is built but not stored there. Most take UiKit.Panel's
 * frame, which is inactive, with a dim collider background and a zero-scale container. The
 * gather-star and ruby-confirm panels come from UiPanels.BuildPropertyPanel and borrow its
 * PanelProperty's background and container. The three gate panels copy UiMap's static line prefab,
 * warp gate icon and under-construction icon when they are built. Those statics are null until
 * UiMap.Build has run.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The "ui" scene's gate panels: opening by stars, the requirement panel (rubies, friends' help)
/// with its confirm, friends' help, the star count still short, the congratulations after an area,
/// and the warp between the maps.
/// </summary>
public static class UiGatePanels
{
	public static void Build(GameObject panels, PanelController controller)
	{
		// Each builder returns the panel's root object, not its script, so the controller's fields
		// hold GameObjects.
		controller.panelGate = BuildGate(panels);
		controller.panelGate_Require = BuildRequire(panels);
		controller.panelGate_Helper = BuildHelper(panels);
		controller.panelGatherStar = BuildGatherStar(panels);
		controller.panelCongratulations = BuildCongratulations(panels);
		BuildWarp(panels);
	}

	static GameObject BuildGate(GameObject panels)
	{
		GameObject blackBG;
		GameObject container;
		GameObject panel = UiKit.Panel(panels, "Panel_Gate", out blackBG, out container);
		Panel_Gate gate = panel.AddComponent<Panel_Gate>();
		gate.blackBG = blackBG;
		gate.desc = UiKit.Label(container, "Desc");
		gate.starCountLabel = UiKit.Label(container, "StarCount");
		// These are read once, here; if UiMap.Build has not yet filled its statics, the panel
		// keeps null references.
		gate.stageLinePrefab = UiMap.stageLinePrefab;
		gate.warpGateIcon = UiMap.warpGateIcon;
		gate.underConstructionIcon = UiMap.underConstructionIcon;
		gate.openButton = UiKit.Button(container, "Open", "button_open", gate, "ClosePanelAndOpenGate").gameObject;
		// Offline and Close both call ClosePanel; only Open calls ClosePanelAndOpenGate.
		gate.offlineButton = UiKit.Button(container, "Offline", "button_ok", gate, "ClosePanel").gameObject;
		// The close button is not stored anywhere; it only needs its by-name call to ClosePanel.
		UiKit.Button(container, "Close", "button_close", gate, "ClosePanel");
		return panel;
	}

	static GameObject BuildRequire(GameObject panels)
	{
		GameObject blackBG;
		GameObject container;
		GameObject panel = UiKit.Panel(panels, "Panel_Gate_Require", out blackBG, out container);
		Panel_Gate_Require require = panel.AddComponent<Panel_Gate_Require>();
		require.blackBG = blackBG;
		require.stageLinePrefab = UiMap.stageLinePrefab;
		require.warpGateIcon = UiMap.warpGateIcon;
		require.underConstructionIcon = UiMap.underConstructionIcon;
		require.starCountLabel = UiKit.Label(container, "StarCount");
		require.texture = UiKit.Texture(container, "Image");
		require.openEffect = UiKit.Sprite(container, "OpenEffect", "effect_open").gameObject;
		require.openEffect.SetActive(false);
		require.OpenUsingGemButton = UiKit.Button(container, "OpenUsingGem", "button_gem", require, "OpenGateConfirmPanel");
		// The ruby icon and cost label are children of the gem button, so they move and scale with
		// it.
		UiKit.Sprite(require.OpenUsingGemButton.gameObject, "gem", "icon_ruby");
		require.gemCountLabel = UiKit.Label(require.OpenUsingGemButton.gameObject, "Cost");
		require.requestButton = UiKit.Button(container, "Request", "button_fb_request", require, "RequestGate").gameObject;
		require.fbConnectButton = UiKit.Button(container, "FBConnect", "button_fb_connect", require, "FBConnectClicked").gameObject;
		require.OpenUsingHelperButton = UiKit.Button(container, "OpenUsingHelper", "button_open", require, "OpenUsingHelper").gameObject;
		// The helper-open button and the Facebook loading icon both start hidden; the other
		// buttons start visible.
		require.OpenUsingHelperButton.SetActive(false);
		require.fbLoadingIcon = UiKit.Sprite(container, "Loading", "icon_loading").gameObject;
		require.fbLoadingIcon.SetActive(false);
		require.IconList = new List<UITexture>();
		require.tempList = new List<GameObject>();
		// Three helper slots, numbered 1 to 3 in their names; IconList[i - 1] and tempList[i - 1]
		// belong to the same slot, so both lists always have three entries in matching order.
		for (int i = 1; i <= 3; i++)
		{
			require.IconList.Add(UiKit.Texture(container, "Helper" + i));
			require.tempList.Add(UiKit.Sprite(container, "HelperTemp" + i, "icon_helper").gameObject);
		}
		UiKit.Button(container, "Close", "button_close", require, "ClosePanel");

		// The confirm before paying rubies.
		GameObject confirm = UiPanels.BuildPropertyPanel(panels, "Panel_GateConfirm", "Open with rubies?");
		Panel_GateConfirm gateConfirm = confirm.AddComponent<Panel_GateConfirm>();
		// The OK button goes into the container of the PanelProperty that BuildPropertyPanel
		// attached.
		UiKit.Button(confirm.GetComponent<PanelProperty>().container, "OK", "button_ok", gateConfirm, "OkButtonClicked");
		require.gateConfirmPanel = confirm;
		return panel;
	}

	static GameObject BuildHelper(GameObject panels)
	{
		GameObject blackBG;
		GameObject container;
		GameObject panel = UiKit.Panel(panels, "Panel_Gate_Helper", out blackBG, out container);
		Panel_Gate_Helper helper = panel.AddComponent<Panel_Gate_Helper>();
		helper.blackBG = blackBG;
		helper.stageLinePrefab = UiMap.stageLinePrefab;
		helper.warpGateIcon = UiMap.warpGateIcon;
		helper.underConstructionIcon = UiMap.underConstructionIcon;
		helper.desc = UiKit.Label(container, "Desc");
		helper.openButton = UiKit.Button(container, "Open", "button_open", helper, "ClosePanelAndOpenGate").gameObject;
		helper.fbIconList = new List<UITexture>();
		helper.tempList = new List<GameObject>();
		// Same three-slot layout and naming as the requirement panel's helpers.
		for (int i = 1; i <= 3; i++)
		{
			helper.fbIconList.Add(UiKit.Texture(container, "Helper" + i));
			helper.tempList.Add(UiKit.Sprite(container, "HelperTemp" + i, "icon_helper").gameObject);
		}
		UiKit.Button(container, "Close", "button_close", helper, "ClosePanel");
		return panel;
	}

	static GameObject BuildGatherStar(GameObject panels)
	{
		GameObject panel = UiPanels.BuildPropertyPanel(panels, "Panel_GatherStar", "Gather stars");
		PanelProperty property = panel.GetComponent<PanelProperty>();
		Panel_GatherStar gather = panel.AddComponent<Panel_GatherStar>();
		// Panel_GatherStar gets the property panel's own background and container instead of a
		// second frame.
		gather.blackBG = property.blackBG;
		gather.container = property.container;
		gather.starCountLabel = UiKit.Label(property.container, "StarCount");
		gather.texture = UiKit.Texture(property.container, "Image");
		return panel;
	}

	static GameObject BuildCongratulations(GameObject panels)
	{
		GameObject blackBG;
		GameObject container;
		GameObject panel = UiKit.Panel(panels, "Panel_Congratulations", out blackBG, out container);
		Panel_Congratulations congra = panel.AddComponent<Panel_Congratulations>();
		congra.blackBG = blackBG;
		congra.container = container;
		// The congratulations panel is the only panel in this file given a fade duration, 0.5.
		congra.fadeDuration = 0.5f;
		congra.desc = UiKit.Label(container, "Desc");
		congra.image1 = UiKit.Texture(container, "Image1");
		congra.image2 = UiKit.Texture(container, "Image2");
		// Next calls ShowNext and Close calls ClosePanel, both by name on Panel_Congratulations.
		UiKit.Button(container, "Next", "button_next", congra, "ShowNext");
		UiKit.Button(container, "Close", "button_close", congra, "ClosePanel");
		return panel;
	}

	static void BuildWarp(GameObject panels)
	{
		// The warp panel uses a plain object rather than UiKit.Panel: it stays active, only its
		// Black and Mask sprites start hidden, and UiMap's warp buttons reach it through
		// Panel_Warp.instance.
		GameObject panel = UiKit.Go(panels, "Panel_Warp");
		Panel_Warp warp = panel.AddComponent<Panel_Warp>();
		warp.black = UiKit.Sprite(panel, "Black", "black").gameObject;
		warp.black.SetActive(false);
		warp.mask = UiKit.Sprite(panel, "Mask", "warp_mask").gameObject;
		warp.mask.SetActive(false);
	}
}
