/*
 * Creates, under a root object, the objects behind Common's dialogs, the loading indicator, the
 * scene curtain, the social and store components and the debug components. It fills each
 * component's fields with child objects made through UiKit. BuildDialog gives every SimpleDialog
 * the same frame: a transparent black background with a collider, and a container collapsed to
 * zero width and height. That container holds a title, a message and two buttons wired to the
 * dialog's handlers by name.
 */
using UnityEngine;

/// <summary>
/// The "ui" scene's shared objects: the dialogs behind Common, the loading indicator, the scene
/// fade, the Facebook helpers and faces, the shop, the bottom menu's panel buttons and the debug
/// tools.
/// </summary>
public static class UiDialogs
{
	public static void Build(GameObject root)
	{
		GameObject common = UiKit.Go(root, "Common");
		Common dialogs = common.AddComponent<Common>();
		dialogs.dialog = BuildDialog(common, "Dialog");
		dialogs.lackOfJewelDialog = BuildDialog(common, "Dialog_LackOfJewel");
		// Only the lack-of-rubies dialog gets fixed text here; the plain and direct-play dialogs
		// keep the empty text that UiKit.Label defaults to.
		dialogs.lackOfJewelDialog.titleLabel.text = "Not enough rubies";
		dialogs.lackOfJewelDialog.messageLabel.text = "Buy rubies in the shop?";
		dialogs.directPlayDialog = BuildDialog(common, "Dialog_DirectPlay");

		GameObject loading = UiKit.Go(root, "Loading");
		Loading indicator = loading.AddComponent<Loading>();
		indicator.indicator = UiKit.Label(loading, "Indicator", "Loading...").gameObject;
		// LoadingLabel goes on the label object itself rather than on the Loading root, and that
		// label is switched off right after.
		indicator.indicator.AddComponent<LoadingLabel>();
		indicator.indicator.SetActive(false);

		GameObject fade = UiKit.Go(root, "Transition");
		Transition transition = fade.AddComponent<Transition>();
		UISprite curtain = UiKit.Sprite(fade, "Curtain", "black");
		// The curtain starts fully transparent and inactive, so it covers nothing when the scene
		// opens.
		curtain.alpha = 0f;
		transition.curtain = curtain.gameObject;
		transition.curtain.SetActive(false);

		GameObject social = UiKit.Go(root, "Social");
		social.AddComponent<FBMethod>().matList = new System.Collections.Generic.List<Material>();
		FacebookIcon faces = social.AddComponent<FacebookIcon>();
		faces.myIconPrefab = Engine.BuildAsset(() => UiSocialPanels.FaceIcon("MyIcon"));
		faces.friendIconPrefab = Engine.BuildAsset(() => UiSocialPanels.FaceIcon("FriendIcon"));
		faces.defaultFace = new Texture2D(64, 64);
		social.AddComponent<StoreManager>();
		RecommendFacebookLogin recommend = social.AddComponent<RecommendFacebookLogin>();
		// These two dialogs are parented under Social, not Common, and are reached through
		// RecommendFacebookLogin's fields.
		recommend.recommendDialog = BuildDialog(social, "Dialog_RecommendFB");
		recommend.receivePresentDialog = BuildDialog(social, "Dialog_ReceivePresent");

		GameObject debug = UiKit.Go(root, "Debug");
		debug.AddComponent<PlayerPrefsUI>();
		debug.AddComponent<FPSDisplay>();
		debug.AddComponent<DebugStage>();
	}

	public static SimpleDialog BuildDialog(GameObject parent, string name)
	{
		GameObject go = UiKit.Go(parent, name);
		SimpleDialog dialog = go.AddComponent<SimpleDialog>();
		UISprite black = UiKit.Sprite(go, "BlackBG", "black");
		black.alpha = 0f;
		// The dimming sprite gets its own collider, so touches land on it while the dialog is up.
		black.gameObject.AddComponent<BoxCollider>();
		dialog.blackBG = black.gameObject;
		dialog.container = UiKit.Go(go, "Container");
		// X and Y start at zero, the same start state UiKit.Panel gives pop-up containers, so the
		// contents take no space until scaled up.
		dialog.container.transform.localScale = new Vector3(0f, 0f, 1f);
		dialog.titleLabel = UiKit.Label(dialog.container, "Title");
		dialog.messageLabel = UiKit.Label(dialog.container, "Message");
		// Both buttons reach SimpleDialog through EventDelegate by method name, so OnSubmitClicked
		// and OnCancelClicked must keep these exact names.
		dialog.submitButton = UiKit.Button(dialog.container, "Submit", "button_ok", dialog, "OnSubmitClicked").gameObject;
		dialog.cancelButton = UiKit.Button(dialog.container, "Cancel", "button_cancel", dialog, "OnCancelClicked").gameObject;
		go.SetActive(false);
		return dialog;
	}
}
