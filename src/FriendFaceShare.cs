using UnityEngine;

/// <summary>
/// A friend's face on the stage map (FacebookIcon names it after the friend's id): a tap opens the
/// share panel to tell Facebook how far the player has come beside that friend.
/// </summary>
public class FriendFaceShare : MonoBehaviour
{
	/// <summary>
	/// NGUI sends OnClick to the tapped face.
	/// </summary>
	void OnClick()
	{
		GameObject panel = PanelController.Instance.panelShare;
		panel.SetActive(true);
		panel.GetComponent<Panel_Share>().Set(Panel_Share.ShareType.Map, string.Empty, gameObject.name);
	}
}
