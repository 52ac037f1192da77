using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DravaLin;

/// <summary>
/// The player's icon on the stage map, at the next stage to play (the player's Facebook picture
/// when logged in), and the friends' icons at their top stages. The gate panels move the icon to
/// a newly opened stage, or through the warp gate to the first stage of the second map.
/// </summary>
public class FacebookIcon : MonoBehaviour
{
	public static FacebookIcon instance;

	public GameObject myIconPrefab;
	public GameObject friendIconPrefab;
	public Texture defaultFace;

	private GameObject myIcon;
	// 0 until MakeMyIcon has placed the icon.
	private int myIconStageNumber;
	private List<GameObject> friendIcons = new List<GameObject>();

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Places the icon at the next stage to play, on whichever map holds that stage.
	/// </summary>
	public void MakeMyIcon()
	{
		PlaceMyIcon(StageManager.instance.GetNextTopStageNumber());
	}

	public int GetMyIconStageNumber()
	{
		return myIconStageNumber;
	}

	public void SetMyFace()
	{
		if (myIcon == null || !FacebookManager.IsLoggedIn)
		{
			return;
		}
		Teltetor.WWW.ImageWWW_UI imageWWW = new Teltetor.WWW.ImageWWW_UI();
		imageWWW.DownloadAndSetupTexture(FacebookManager.MyProfile.pictureUrl, myIcon);
	}

	public void SetMyFaceToDefault()
	{
		if (myIcon == null)
		{
			return;
		}
		myIcon.GetComponent<UITexture>().mainTexture = defaultFace;
	}

	/// <summary>
	/// Glides the icon to a stage or a gate in one second; reaching a stage makes it the icon's
	/// stage.
	/// </summary>
	public void MoveMyIconAnim(Transform to)
	{
		if (myIcon == null)
		{
			return;
		}
		Hashtable hash = new Hashtable();
		hash.Add("position", to.position);
		hash.Add("time", 1.0f);
		hash.Add("easetype", iTween.EaseType.easeInOutQuad);
		iTween.MoveTo(myIcon, hash);

		Stage stage = to.GetComponent<Stage>();
		if (stage != null && !string.IsNullOrEmpty(stage.GetStageID()))
		{
			myIconStageNumber = StageData.GetStageNumber(stage.GetStageID());
		}
	}

	/// <summary>
	/// The icon shrinks into the warp gate.
	/// </summary>
	public void WarpInIcon(Transform gate)
	{
		if (myIcon == null)
		{
			return;
		}
		myIcon.transform.position = gate.position;
		Hashtable hash = new Hashtable();
		hash.Add("scale", Vector3.zero);
		hash.Add("time", 0.8f);
		hash.Add("easetype", iTween.EaseType.linear);
		iTween.ScaleTo(myIcon, hash);
	}

	/// <summary>
	/// Ends the warp to the second map: the icon grows again at its first stage (175 on the full
	/// map), the warp mask goes and the map takes taps again.
	/// </summary>
	public void WarpIconTo175()
	{
		int stageNum = StageManager.instance.map01LastStageNumber + 1;
		PlaceMyIcon(stageNum);
		myIcon.transform.localScale = Vector3.zero;
		Hashtable hash = new Hashtable();
		hash.Add("scale", Vector3.one);
		hash.Add("time", 0.5f);
		hash.Add("easetype", iTween.EaseType.easeOutElastic);
		iTween.ScaleTo(myIcon, hash);

		StageManager.instance.MoveSelectedEffectUsingStageNumber(stageNum);
		Panel_Warp.instance.DisablePanel();
		PanelController.Instance.invisibleCollider.SetActive(false);
	}

	/// <summary>
	/// One icon per friend at the friend's top stage, with the friend's picture. Needs a login and
	/// a connection.
	/// </summary>
	public void MakeFriendIcons()
	{
		DeleteFriendIcons();
		if (!HUtil.Onlined || !FacebookManager.IsLoggedIn)
		{
			return;
		}
		List<Transform> stages = StageManager.instance.stageList;
		foreach (FacebookFriend friend in FacebookManager.Friends)
		{
			int stageNum = friend.GetMapIndex();
			// 0 means the friend has no stage to show.
			if (stageNum <= 0 || stageNum > stages.Count)
			{
				continue;
			}
			Transform stage = stages[stageNum - 1];
			GameObject icon = NGUITools.AddChild(stage.parent.gameObject, friendIconPrefab);
			icon.name = friend.id;
			icon.transform.localPosition = stage.localPosition;
			Teltetor.WWW.ImageWWW_UI imageWWW = new Teltetor.WWW.ImageWWW_UI();
			imageWWW.DownloadAndSetupTexture(friend.pictureUrl, icon);
			friendIcons.Add(icon);
		}
	}

	public void DeleteFriendIcons()
	{
		foreach (GameObject icon in friendIcons)
		{
			Destroy(icon);
		}
		friendIcons.Clear();
	}

	private void PlaceMyIcon(int stageNum)
	{
		if (myIcon != null)
		{
			Destroy(myIcon);
		}
		Transform stage = StageManager.instance.stageList[stageNum - 1];
		myIcon = NGUITools.AddChild(stage.parent.gameObject, myIconPrefab);
		myIcon.transform.localPosition = stage.localPosition;
		myIconStageNumber = stageNum;
		if (FacebookManager.IsLoggedIn)
		{
			SetMyFace();
		}
	}
}
