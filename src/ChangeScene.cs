using UnityEngine;
using DravaLin;

/// <summary>
/// The prepare panel's start button. A tap spends a heart on the server (HStageData.Start) and
/// hands over to the tapped stage, which leaves for the in-game scene. With no heart left the
/// need-heart panel opens instead.
/// </summary>
public class ChangeScene : MonoBehaviour
{
	public string stageID;

	// The stage button that opened the prepare panel.
	private GameObject stageObject;
	private bool starting;

	/// <summary>
	/// Called with the tapped stage before the prepare panel is set.
	/// </summary>
	public void ChangeSceneName(GameObject go)
	{
		stageObject = go;
	}

	/// <summary>
	/// NGUI sends OnClick to the tapped button.
	/// </summary>
	void OnClick()
	{
		if (starting)
		{
			return;
		}
		if (HUserData.detail.heart <= 0)
		{
			OpenNeedHeart();
			return;
		}

		starting = true;
		// Taps are blocked from here until the scene changes.
		PanelController.Instance.invisibleCollider.SetActive(true);
		HStageData.Start((result) =>
		{
			if (!result.successful)
			{
				starting = false;
				PanelController.Instance.invisibleCollider.SetActive(false);
				OpenNeedHeart();
				return;
			}
			HeartManager.instance.Refresh();
			Stage stage = stageObject.GetComponent<Stage>();
			stage.ChangeSceneName(stageObject);
		}, stageID);
	}

	private void OpenNeedHeart()
	{
		GameObject go = NGUITools.AddChild(PanelController.Instance.gameObject, PanelController.Instance.needHeartPrefab);
		go.SetActive(true);
		Panel_Need_Heart panel = go.GetComponent<Panel_Need_Heart>();
		panel.Set(() => RecoverHearts(panel), () => FBMethod.instance.RequestHeart(), panel.OnClickedFbConnect);
	}

	/// <summary>
	/// Fills the hearts for rubies; short of rubies, offers the shop.
	/// </summary>
	private void RecoverHearts(Panel_Need_Heart panel)
	{
		int cost = MasterData.ItemCost.Find("Cost_HeartMax").cost;
		if (HUserData.detail.ruby < cost)
		{
			Common.DialogLackOfJewel.Show(PanelController.Instance.OpenShopPanel, null, null);
			return;
		}

		UIButton button = panel.recoveryButton.GetComponent<UIButton>();
		button.isEnabled = false;
		HUserData.UseItemHeart((result) =>
		{
			if (panel == null)
			{
				return;
			}
			button.isEnabled = true;
			if (!result.successful)
			{
				return;
			}
			Ruby.instance.RefreshRuby();
			HeartManager.instance.Refresh();
			panel.RefreshRubyLabel();
			panel.Refresh();
		});
	}
}
