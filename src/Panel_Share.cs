/*
 * Shows a share dialog for three kinds of post: Boss, Map and Ranking. Set stores the kind, the
 * stage number and the friend, fills the description and image, and for Boss picks a title key and
 * a picture file from the area ID. ShareFB and ShareTwitter later read these fields to build the
 * post text. The Facebook feed reports back through a callback that closes the panel on success or
 * re-enables the buttons on failure, while the tweet path closes the panel at once. ScaleUpDone
 * registers ClosePanel on the back key, and DisablePanel clears sharePanelActivated and hides the
 * object.
 */
using DravaLin;
using System;
using UnityEngine;


public class Panel_Share : MonoBehaviour
{
	public GameObject container;
	public GameObject blackBG;
	public UITexture texture;
	public UILabel descLabel;
	public GameObject twitterImage;
	public GameObject twitterButton;
	public GameObject fbShareButton;
	public GameObject fbConnectButton;

	/// <summary>
	/// Set here by Set and switched on by both share methods to choose the text and picture.
	/// </summary>
	private Panel_Share.ShareType type;
	/// <summary>
	/// First holds a message key, then the text Message.Find returns for it. It starts empty when
	/// the area ID matches no case.
	/// </summary>
	private string title;
	/// <summary>
	/// Picture file for the Boss feed post; it is not cleared between calls, so an unmatched area
	/// keeps the value from an earlier Set.
	/// </summary>
	private string pictureName;
	/// <summary>
	/// Assigned only for Map and Ranking; for those types both share methods format friend.fullName
	/// into the text.
	/// </summary>
	private string friendID;
	private FacebookFriend friend;
	/// <summary>
	/// -1 when the caller passes none; it is read only by the Ranking text.
	/// </summary>
	private int stageNumber;
	/// <summary>
	/// Public flag that is true from Set until DisablePanel runs.
	/// </summary>
	public bool sharePanelActivated;

	public void Set(Panel_Share.ShareType _type, string areaID = "", string _friendID = "", int _stageNumber = -1)
	{
		this.sharePanelActivated = true;
		BackKeyManager.AddEmpty();
		this.type = _type;
		this.stageNumber = _stageNumber;
		Debug.Log("share panel_Set()_type: " + this.type + " friendId: " + this.friendID);
		TweenAlpha.Begin(this.blackBG, 0.25f, 0.75f);
		PanelController.Instance.ChangeScale(this.container, 1, 0.0f, "ScaleUpDone", this.gameObject);
		// When logged out, the share button is hidden and the connect button shown; this method
		// never re-shows the share button itself.
		if (!FacebookManager.IsLoggedIn)
		{
			this.fbShareButton.SetActive(false);
			this.fbConnectButton.SetActive(true);
		}
		switch (this.type)
		{
			case Panel_Share.ShareType.Boss:
				this.descLabel.text = MasterData.Message.Find("Loc_Menu151");
				this.texture.mainTexture = Resources.Load("art_jiman_01") as Texture2D;
				this.title = string.Empty;
				// Each area maps to a title key and a picture. For example "AR05" gives
				// Loc_Menu165 and art_share_area05.png. An ID that matches no case leaves the
				// title empty and the picture unchanged.
				if (areaID != null)
				{
					switch (areaID)
					{
						case "AR01":
							this.title = "Loc_Menu162";
							this.pictureName = "art_share_area02.png";
							break;
						case "AR03":
							this.title = "Loc_Menu163";
							this.pictureName = "art_share_area03.png";
							break;
						case "AR04":
							this.title = "Loc_Menu164";
							this.pictureName = "art_share_area04.png";
							break;
						case "AR05":
							this.title = "Loc_Menu165";
							this.pictureName = "art_share_area05.png";
							break;
						case "AR06":
							this.title = "Loc_Menu166";
							this.pictureName = "art_share_area06.png";
							break;
						case "AR07":
							this.title = "Loc_Menu167";
							this.pictureName = "art_share_area07.png";
							break;
						case "AR08":
							this.title = "Loc_Menu168";
							this.pictureName = "art_share_area08.png";
							break;
						case "AR09":
							this.title = "Loc_Menu169";
							this.pictureName = "art_share_area09.png";
							break;
						case "AR10":
							this.title = "Loc_Menu170";
							this.pictureName = "art_share_area10.png";
							break;
						case "AR11":
							this.title = "Loc_Menu171";
							this.pictureName = "art_share_area11.png";
							break;
						case "AR12":
							this.title = "Loc_Menu172";
							this.pictureName = "art_share_area12.png";
							break;
						case "AR13":
							this.title = "Loc_Menu173";
							this.pictureName = "art_share_area13.png";
							break;
						case "AR14":
							this.title = "Loc_Menu174";
							this.pictureName = "art_share_area14.png";
							break;
						case "AR15":
							this.title = "Loc_Menu175";
							this.pictureName = "art_share_area15.png";
							break;
						case "AR16":
							this.title = "Loc_Menu176";
							this.pictureName = "art_share_area16.png";
							break;
						case "AR17":
							this.title = "Loc_Menu177";
							this.pictureName = "art_share_area17.png";
							break;
						case "AR18":
							this.title = "Loc_Menu178";
							this.pictureName = "art_share_area18.png";
							break;
						case "AR19":
							this.title = "Loc_Menu179";
							this.pictureName = "art_share_area19.png";
							break;
					}
				}
				// The key is replaced by its localized text, which ShareFB and ShareTwitter use
				// directly.
				this.title = MasterData.Message.Find(this.title);
				break;
			case Panel_Share.ShareType.Map:
				this.friendID = _friendID;
				this.friend = FacebookManager.FindFriend(this.friendID);
				this.descLabel.text = MasterData.Message.Find("Loc_Menu152");
				this.texture.mainTexture = Resources.Load("art_jiman_02") as Texture2D;
				break;
			case Panel_Share.ShareType.Ranking:
				this.friendID = _friendID;
				this.friend = FacebookManager.FindFriend(this.friendID);
				this.descLabel.text = MasterData.Message.Find("Loc_Menu153");
				this.texture.mainTexture = Resources.Load("art_jiman_02") as Texture2D;
				break;
		}
		// The Twitter controls are turned on only for Boss; Set never turns them off.
		if (this.type == Panel_Share.ShareType.Boss)
		{
			this.twitterImage.SetActive(true);
			this.twitterButton.SetActive(true);
		}
		// Only buttons still active are re-enabled, so one hidden above is skipped.
		if (this.fbShareButton.activeSelf)
			this.fbShareButton.GetComponent<UIButton>().isEnabled = true;
		if (!this.twitterButton.activeSelf)
			return;
		this.twitterButton.GetComponent<UIButton>().isEnabled = true;
	}

	public void ShareFB()
	{
		// Both buttons are disabled while a post is pending, so a second tap cannot start another
		// post.
		if (this.fbShareButton.activeSelf)
			this.fbShareButton.GetComponent<UIButton>().isEnabled = false;
		if (this.twitterButton.activeSelf)
			this.twitterButton.GetComponent<UIButton>().isEnabled = false;
		// Unity's integer Random.Range excludes its maximum, so this picks one of Loc_Menu156 to
		// Loc_Menu159.
		string text = MasterData.Message.Find("Loc_Menu" + UnityEngine.Random.Range(156, 160));
		Action<bool> result = isSuccessful =>
	   {
		   // Success closes the panel. Failure re-enables whichever buttons are still active so
		   // the player can retry.
		   if (isSuccessful)
		   {
			   this.ClosePanel();
		   }
		   else
		   {
			   if (this.fbShareButton.activeSelf)
				   this.fbShareButton.GetComponent<UIButton>().isEnabled = true;
			   if (!this.twitterButton.activeSelf)
				   return;
			   this.twitterButton.GetComponent<UIButton>().isEnabled = true;
		   }
	   };
		switch (this.type)
		{
			case Panel_Share.ShareType.Boss:
				FacebookManager.Feed(this.title, text, this.pictureName, KPI.ShareType.Boss, result);
				break;
			case Panel_Share.ShareType.Map:
				// The Map title formats Loc_Menu160 with the friend's name. Ranking formats
				// Loc_Menu161 with the stage number, then the name.
				string name = string.Format(MasterData.Message.Find("Loc_Menu160"), this.friend.fullName);
				FacebookManager.Feed(name, text, "art_share_01.png", KPI.ShareType.Level, result);
				break;
			case Panel_Share.ShareType.Ranking:
				string title = string.Format(MasterData.Message.Find("Loc_Menu161"), this.stageNumber.ToString(), this.friend.fullName);
				FacebookManager.Feed(title, text, "art_share_01.png", KPI.ShareType.Ranking, result);
				break;
		}
	}

	public void ShareTwitter()
	{
		if (this.fbShareButton.activeSelf)
			this.fbShareButton.GetComponent<UIButton>().isEnabled = false;
		if (this.twitterButton.activeSelf)
			this.twitterButton.GetComponent<UIButton>().isEnabled = false;
		switch (this.type)
		{
			case Panel_Share.ShareType.Boss:
				// A Boss tweet uses only the localized title, with no random text.
				TwitterManager.Tweet(this.title);
				break;
			case Panel_Share.ShareType.Map:
				string text = string.Format(MasterData.Message.Find("Loc_Menu160"), this.friend.fullName);
				TwitterManager.Tweet(text);
				break;
			case Panel_Share.ShareType.Ranking:
				string message = string.Format(MasterData.Message.Find("Loc_Menu161"), this.stageNumber.ToString(), this.friend.fullName);
				TwitterManager.Tweet(message);
				break;
		}
		// The panel closes right after the tweet call, without waiting for any result.
		this.ClosePanel();
	}

	private void ScaleUpDone()
	{
		BackKeyManager.AddEventListener(this.ClosePanel);
		BackKeyManager.RemoveEmpty();
	}

	public void ClosePanel()
	{
		BackKeyManager.RemoveEventListener(this.ClosePanel);
		TweenAlpha.Begin(this.blackBG, 0.25f, 0.0f);
		PanelController.Instance.ChangeScale(this.container, 0, 0.0f, "DisablePanel", this.gameObject);
	}

	private void DisablePanel()
	{
		this.sharePanelActivated = false;
		this.gameObject.SetActive(false);
	}

	public void FBConnectClicked()
	{
		// The invisible collider blocks input during login. Success reloads the "ui" level, so
		// this panel does not restore its own state. Failure removes the collider and shows the
		// button again.
		PanelController.Instance.invisibleCollider.SetActive(true);
		this.fbConnectButton.SetActive(false);
		Action<bool> result = isConnected =>
	   {
		   if (isConnected)
		   {
			   Transition.LoadLevel("ui");
		   }
		   else
		   {
			   PanelController.Instance.invisibleCollider.SetActive(false);
			   this.fbConnectButton.SetActive(true);
		   }
	   };
		FacebookManager.Login(result, true);
	}

	public enum ShareType
	{
		Boss,
		Map,
		Ranking,
	}
}
