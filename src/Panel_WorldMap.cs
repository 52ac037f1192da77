/*
 * Opens the world map popup and builds its content anew at each opening. Set disables the top menu
 * buttons and scales the container open; ScaleChangeDone then hooks the back key to ClosePanel,
 * creates one map container per area plus a construction piece, scrolls to the area holding the
 * next top stage and places the player's icon. When online and logged in to Facebook, CreateAtlas
 * downloads each friend's picture, packs them with a frame into a runtime NGUI atlas and groups
 * friends by stage on the map. DisablePanel destroys everything built, so the next opening starts
 * empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Panel_WorldMap : MonoBehaviour {

	public static Panel_WorldMap instance;
	public GameObject blackBG;
	public GameObject container;
	public GameObject containerParent;

	public GameObject containerWorldmapPrefab;
	public GameObject constructionPrefab;
	List<GameObject> groupList;
	List<FB_FriendGroup> fbGroupList;

	public GameObject friendIconGroupPrefab;
	public GameObject myIconPrefab;
	public GameObject friendIconPrefab;
	public UIAtlas fbAtlas;
	public Texture2D[] textures;
	public Rect[] rects;
	public Texture2D frame;
	List<FacebookFriend> samePosFriendList;

	List<Container_WorldMap> containerList;
	GameObject construct;
	GameObject myIcon;

	public Transform scrollviewTransform;

	string topAreaID;
	int nextTopStageNum;

	void Awake () {
		instance = this;
	}

	public void Set(){
		TopMenuButtonManager.instance.DisableButtons();
		// An empty back-key entry is held while the popup scales; ScaleChangeDone adds ClosePanel
		// and removes it once the popup is open.
		BackKeyManager.AddEmpty();
		TweenAlpha.Begin(blackBG, 0.25f, 0.5f);
		PanelController.Instance.ChangeScale(container, POPUP_STATE.OPEN, 0f, "ScaleChangeDone", this.gameObject);
	}

	public void ScaleChangeDone(){
		BackKeyManager.AddEventListener(ClosePanel);
		BackKeyManager.RemoveEmpty();

		List<AreaList.Detail> areaDetail = StageData.GetAreaList();
		Debug.Log("areaCount: "+areaDetail.Count);
		containerList = new List<Container_WorldMap>();
		for(int i=0; i<areaDetail.Count; i++){
			GameObject addGO = NGUITools.AddChild(containerParent, containerWorldmapPrefab);
			string areaName = string.Empty;
			// Containers are named with two digits counting down from 99, e.g. i = 0 gives "99"
			// and i = 90 gives "09"; the construction piece is named "0".
			int index = 99-i;
			if(index<10) areaName = "0"+index.ToString();
			else areaName = index.ToString();
			addGO.name = areaName; 
			containerList.Add(addGO.GetComponent<Container_WorldMap>());
		}
		//一番最後に建設中を追加
		construct = NGUITools.AddChild(containerParent, constructionPrefab);
		construct.name = "0";

		containerParent.GetComponent<UIGrid>().Reposition();

		for(int i=0; i<containerList.Count; i++){
			containerList[i].Set(areaDetail[i].areaId);
		}

		//現在のステージ状況に併せて自分のアイコンを表示させる
		nextTopStageNum = StageManager.instance.GetNextTopStageNumber();

		// Stage ids are "ST" plus a two-digit number, e.g. 7 gives "ST07" and 12 gives "ST12".
		string topStageID = string.Empty;
		if(nextTopStageNum>=10){
			topStageID = "ST"+nextTopStageNum;
		}else{
			topStageID = "ST0"+nextTopStageNum;
		}
		topAreaID = StageData.FindStage(topStageID).areaId;
		// Drops the first two characters of the area id and parses the rest as the area number.
		string topAreaName = topAreaID.Substring(2);
		int areaNum = int.Parse(topAreaName);
		int pageNum = 0;
		int maxAreaCount = StageData.GetAreaList().Count;
		// Areas 1 to 3 use a fixed offset; otherwise the view goes to the container at areaNum -
		// 1, or at areaNum - 2 when areaNum is one past the area count.
		if(areaNum <= 3){
			pageNum = 0;
			SetPosition(-1920f);
		}else if(maxAreaCount == areaNum - 1){
			pageNum = areaNum - 2;
			SetPosition(containerList[pageNum].transform.localPosition.y);
		}else{
			pageNum = areaNum - 1;
			SetPosition(containerList[pageNum].transform.localPosition.y);
		}

		MakeMyIcon();

		MakeFriendIcons();
	}

	public void MakeMyIcon(){
		Container_WorldMap topContainer = containerList.Find(item => item.areaID == topAreaID);
		GameObject obj = topContainer.line.gameObject;
		myIcon = NGUITools.AddChild(obj, myIconPrefab);
		myIcon.transform.localScale = Vector3.one * 0.5f;
		float xPos = topContainer.GetPosition(nextTopStageNum);
		// The player's icon sits above the line on odd stage numbers and below on even ones;
		// friend groups use the opposite rule, so at one stage the two never share a side.
		if(nextTopStageNum%2 == 1){
			myIcon.transform.localPosition = new Vector3(xPos, 30f, 0f);
		}else{
			myIcon.transform.localPosition = new Vector3(xPos, -30f, 0f);
		}
		myIcon.GetComponent<UITexture>().depth = 1000;
		myIcon.transform.GetChild(0).GetComponent<UISprite>().depth = 1001;

		if(FacebookManager.IsLoggedIn){
			Teltetor.WWW.ImageWWW_UI imageWWW = new Teltetor.WWW.ImageWWW_UI();
			imageWWW.DownloadAndSetupTexture(FacebookManager.MyProfile.pictureUrl, myIcon);
		}
	}

	public void ClosePanel(){
		BackKeyManager.RemoveEventListener(ClosePanel);
		TweenAlpha.Begin(blackBG, 0.25f, 0f);
		PanelController.Instance.ChangeScale(container, POPUP_STATE.CLOSE, 0f, "DisablePanel", this.gameObject);
	}

	void DisablePanel(){
		// Pictures still downloading are dropped with the containers; the next opening starts again.
		StopCoroutine("CreateAtlas");
		for(int i=containerList.Count, j=0; j<i; j++){
			DestroyImmediate(containerList[j].gameObject);
		}
		containerList.Clear();
		DestroyImmediate(construct);
		if(groupList != null){
			for(int i=groupList.Count, j=0; j<i; j++){
				DestroyImmediate(groupList[j]);
			}
			groupList.Clear();
		}
		// The atlas, its packed texture and material and the friends' pictures are made anew at each opening.
		if(fbAtlas != null){
			// The last entry is the frame, an assigned texture, so only the downloaded or blank
			// pictures are destroyed.
			for(int i=0; i<textures.Length-1; i++){
				DestroyImmediate(textures[i]);
			}
			DestroyImmediate(fbAtlas.spriteMaterial.mainTexture);
			DestroyImmediate(fbAtlas.spriteMaterial);
			DestroyImmediate(fbAtlas.gameObject);
		}
		containerParent.transform.localPosition = Vector3.zero;
		TopMenuButtonManager.instance.EnableButtons();
		DestroyImmediate(myIcon);
	}

	public void SetIconPosition(string areaID, string stageID){
		
	}

	//ワールドマップ上に友達の写真を出す
	#region WORLDMAP
	public void MakeFriendIcons(){
		Debug.Log("MakeFriendIcons()");
		if (!DravaLin.HUtil.Onlined) return;
		if(!FacebookManager.IsLoggedIn) return;
		StartCoroutine("CreateAtlas");
	}

	IEnumerator CreateAtlas(){
		int friendCount = FacebookManager.Friends.Count;
		// One slot per friend plus a last slot for the frame.
		textures = new Texture2D[friendCount+1];
		for(int i=0; i<friendCount; i++){
			WWW www = new WWW(FacebookManager.Friends[i].pictureUrl);
			while (!www.isDone) yield return null;
			if (www.error != null){
				Debug.LogError("DownloadAndSetupNGUITexture Error:"+www.error);
				// A friend whose picture fails gets a blank one, so the others still show.
				textures[i] = new Texture2D(1, 1, TextureFormat.ARGB32, false);
			}else{
				textures[i] = www.texture;
			}
			// Each texture takes the friend's id as its name, which becomes its sprite name in the
			// atlas; the same id is later given to the friend group.
			textures[i].name = FacebookManager.Friends[i].id;
		}
		textures[friendCount] = frame;
		textures[friendCount].name = "frame";
		GameObject go = new GameObject("Atlas_fb");
		go.layer = LayerMask.NameToLayer("UI");
		go.AddComponent<UIAtlas>();
		fbAtlas = go.GetComponent<UIAtlas>();
		Texture2D tex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
		int maxSize = 2048;
		// PackTextures fills tex with all the pictures, 1 pixel apart and at most 2048 on a side,
		// and returns one normalized rect per texture in the same order; this local array shadows
		// the rects field, which stays unchanged.
		Rect[] rects = tex.PackTextures(textures, 1, maxSize);
		fbAtlas.spriteMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
		fbAtlas.spriteMaterial.mainTexture = tex;
		List<UISpriteData> list = new List<UISpriteData>();
		for(int i=0; i<textures.Length; i++){
			UISpriteData data = new UISpriteData();
			// Converts the normalized rect into pixels of the packed texture, then rounds each
			// part to whole pixels for the sprite data.
			Rect rect = NGUIMath.ConvertToPixels(rects[i], tex.width, tex.height, true);
			data.x = Mathf.RoundToInt(rect.x);
			data.y = Mathf.RoundToInt(rect.y);
			data.width = Mathf.RoundToInt(rect.width);
			data.height = Mathf.RoundToInt(rect.height);
			data.name = textures[i].name;
			list.Add(data);
		}
		fbAtlas.spriteList = list;
		for(int i=0; i<fbAtlas.spriteList.Count; i++){
			Debug.Log("for");
			Debug.Log(fbAtlas.spriteList[i].name);
		}
		MakeFriendIconSprite();
	}

	public void MakeFriendIconSprite(){
		groupList = new List<GameObject>();
		fbGroupList = new List<FB_FriendGroup>();
		Debug.Log(DravaLin.HStageData.TopStage());
		int mapIndex = StageData.FindIndexStage(DravaLin.HStageData.TopStage())+1;
		samePosFriendList = new List<FacebookFriend>();
		int friendCount = FacebookManager.Friends.Count;
		List<int> stageNumList = new List<int>();
		for(int i=0; i<friendCount; i++){
			FacebookFriend friend = FacebookManager.Friends[i];
			int friendTopStage = friend.GetMapIndex();
			// A map index of 0 leaves the friend off the map.
			if(friendTopStage == 0){
				continue;
			}
			string stageName = string.Empty;
			if(friendTopStage>=10){
				stageName = "ST"+friendTopStage;
			}else{
				stageName = "ST0"+friendTopStage;
			}
			Debug.Log(stageName);
			string areaID = StageData.FindStage(stageName).areaId;
			Container_WorldMap container = containerList.Find(item => item.areaID == areaID);
			GameObject lineOb = container.line.gameObject;
			// The first friend at a stage creates a group under that area's line; later friends at
			// the same stage join it through fbGroupList.
			if(!stageNumList.Contains(friendTopStage)){
				GameObject addGO = NGUITools.AddChild(lineOb, friendIconGroupPrefab);
				FB_FriendGroup fbGroup = addGO.GetComponent<FB_FriendGroup>();
				fbGroup.stageNum = friendTopStage;
				fbGroup.SetAtlas(fbAtlas);
				fbGroup.AddFriendtoWorldMap(friend.id);
				groupList.Add(addGO);
				fbGroupList.Add(fbGroup);
				stageNumList.Add(friendTopStage);
				float xPos = container.GetPosition(friendTopStage);
				if(friendTopStage%2 == 0){
					addGO.transform.localPosition = new Vector3(xPos, 30f, 0f);
				}else{
					addGO.transform.localPosition = new Vector3(xPos, -30f, 0f);
				}
			}else{
				FB_FriendGroup fbGroup = fbGroupList.Find(item => item.stageNum == friendTopStage);
				fbGroup.AddFriendtoWorldMap(friend.id);
			}
		}

		for(int i=0; i<groupList.Count; i++){
			groupList[i].GetComponent<FB_FriendGroup>().CheckFriendCount();
		}
	}
	#endregion

	public void SetPosition(float localPosY){
		// Sets the parent's y to the negated value, so a container at local y Y ends up at the
		// parent's origin; -1920 puts the parent at y 1920.
		containerParent.transform.localPosition = new Vector3(0f, -1f*localPosY, 0f);
	}
}
