using UnityEngine;
using DravaLin;

/// <summary>
/// The map's mail button: its badge counts the messages waiting in HMessageData, and a tap opens
/// the mail box.
/// </summary>
public class MailButton : MonoBehaviour
{
	public static MailButton instance;

	public GameObject badge;
	public UILabel badgeLabel;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// The badge hides when no message waits.
	/// </summary>
	public void RefreshBadge()
	{
		int count = HMessageData.list != null ? HMessageData.list.Count : 0;
		badge.SetActive(count > 0);
		badgeLabel.text = count.ToString();
	}

	/// <summary>
	/// NGUI sends OnClick to the tapped button.
	/// </summary>
	void OnClick()
	{
		TopMenuButtonManager.instance.DisableButtons();
		GameObject panel = PanelController.Instance.panelMailbox;
		panel.SetActive(true);
		panel.GetComponent<Panel_MailBox>().OpenPanel();
	}
}
