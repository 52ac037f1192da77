using UnityEngine;
using DravaLin;

/// <summary>
/// The map's Facebook connect button. It shows while logged out, opens the connect panel when
/// tapped, and shows a connecting icon while a login is under way.
/// </summary>
public class Map_FB : MonoBehaviour
{
	public static Map_FB instance;

	public UIButton connectButton;
	public GameObject connectingIcon;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Shown only while logged out, and usable only online.
	/// </summary>
	public void Set()
	{
		connectingIcon.SetActive(false);
		connectButton.gameObject.SetActive(!FacebookManager.IsLoggedIn);
		connectButton.isEnabled = HUtil.Onlined;
	}

	public void ShowConnecting()
	{
		connectButton.isEnabled = false;
		connectingIcon.SetActive(true);
	}

	public void HideConnecting()
	{
		connectButton.isEnabled = true;
		connectingIcon.SetActive(false);
	}

	/// <summary>
	/// The connect button's handler: opens the connect panel with the title it holds.
	/// </summary>
	public void OnConnectClicked()
	{
		GameObject panel = PanelController.Instance.panelConnectFB;
		panel.SetActive(true);
		panel.GetComponent<PanelProperty>().Open();
	}
}
