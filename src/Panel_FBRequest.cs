/*
 * Shows a Facebook friend picker for four actions: inviting friends, sending hearts, asking for
 * gate help and requesting hearts. Set stores the action, filters friends by the flag that action
 * needs, keeps at most fifty and opens the panel. When the open tween ends, ActiveContents builds
 * one row per friend, checks every row and starts a coroutine that downloads profile pictures four
 * at a time into NGUI atlases built at runtime. Rows report their ticks through AddID and
 * RemoveID, which keep checkedFbIdList and the button states in step, and SendRequest passes the
 * checked ids to the matching FacebookManager call. A search rebuilds the rows and atlases from
 * allFriendList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using DravaLin;
using UnityEngine;

public class Panel_FBRequest : MonoBehaviour
{
	
	/// <summary>
	/// Set in Awake so other code can reach the panel; whichever instance woke last is the one
	/// stored.
	/// </summary>
	public static Panel_FBRequest instance;
	
	public GameObject container;
	public GameObject blackBG;
	
	public GameObject scrollContent;
	public GameObject containerGroup;
	public GameObject contentContainerPrefab;
	private int contentContainerCount;
	
	public GameObject checkAllButton;

	public GameObject inviteButton;
	public GameObject sendHeartButton;
	public GameObject helpGateButton;
	public GameObject requestHeartButton;

	public UILabel title;
	public UILabel noFriendsLabel;

	public GameObject rubyImage;
	public UILabel label_bot;


	/// <summary>
	/// The friends whose rows are on screen. containerList holds those rows in the same order, and
	/// CreateAtlas relies on that order when it indexes rows.
	/// </summary>
	private List<FacebookFriend> visibleFriendList;
	private int visibleFriendsCount;
	private UIButton checkButtonAll;
	
	public List<string> checkedFbIdList;

	private List<Container_Invite> containerList;
	private List<GameObject> atlasList;

	/// <summary>
	/// allFriendList is the pool a search scans; cut50List is the first-fifty list built in Set,
	/// which is shown again when the search word is empty.
	/// </summary>
	private List<FacebookFriend> allFriendList;
	private List<FacebookFriend> cut50List;

	private bool checkedAll;
	
	public GameObject searchXButton;
	public GameObject searchBox;

	/// <summary>
	/// Reassigned in every atlas round to that round's downloaded pictures.
	/// </summary>
	public Texture2D[] textures;
	public Rect[] rects;

	private enum Type
	{
		Invite,
		SendHeart,
		HelpGate,
		RequestHeart,
	}
	
	private Type type;

	private string titleStr;
	private List<FacebookFriend> listForAtlas;

	private void Awake()
	{
		instance = this;
	}

	public void SetInvite()
	{
		Set(Type.Invite);
	}
	
	public void SetSendHeart()
	{
		Set(Type.SendHeart);
	}
	
	public void SetHelpGate()
	{
		Set(Type.HelpGate);
	}
	
	public void SetRequestHeart()
	{
		Set(Type.RequestHeart);
	}


	
	private void Set(Type _type)
	{
		type = _type;
		
		// When offline, Set returns after storing the type, and nothing opens.
		if(!HUtil.Onlined) {
			//connection error
			return;
		}
		
		atlasList = new List<GameObject>();
		containerList = new List<Container_Invite>();
		checkButtonAll = checkAllButton.GetComponent<UIButton>();

		inviteButton.SetActive(false);
		sendHeartButton.SetActive(false);
		helpGateButton.SetActive(false);
		requestHeartButton.SetActive(false);
		
		
		if (FacebookManager.IsLoggedIn) {
			BackKeyManager.AddEmpty();
			
			visibleFriendList = new List<FacebookFriend>();
			allFriendList = new List<FacebookFriend>();
			cut50List = new List<FacebookFriend>();


			int n = 0;

			switch (type) {
			case Type.Invite:{
				titleStr = MasterData.Message.Find("Loc_Menu30");
				title.text = titleStr;
				noFriendsLabel.text = MasterData.Message.Find("Loc_Menu200");
				label_bot.text = MasterData.Message.Find("Loc_Menu236");
				inviteButton.SetActive(true);
				
				allFriendList = FacebookManager.InvitableFriends;
				foreach(FacebookFriend friend in allFriendList)
				{
					visibleFriendList.Add(friend);
					n++;
					// cut50List is the same list object as visibleFriendList here, not a copy, so
					// it keeps the list that was first shown even after a search reassigns
					// visibleFriendList.
					cut50List = visibleFriendList;

					if(n == 50)
					{
						break;
					}
				}
				break;
			}
			case Type.SendHeart: {
				titleStr = MasterData.Message.Find("Loc_Menu40");
				title.text = titleStr;
				noFriendsLabel.text = MasterData.Message.Find("Loc_Menu230");
				label_bot.text = MasterData.Message.Find("Loc_Menu231");
				sendHeartButton.SetActive(true);

				allFriendList = FacebookManager.Friends;
				foreach(FacebookFriend friend in allFriendList)
				{
					// For SendHeart and RequestHeart, n counts only friends that pass the flag, so
					// up to fifty eligible friends are kept however many are skipped.
					if(friend.canSendHeart)
					{
						visibleFriendList.Add(friend);
						n++;
					}
					cut50List = visibleFriendList;
					
					if(n == 50)
					{
						break;
					}
				}

				break;
			}
			case Type.HelpGate: {
				titleStr = MasterData.Message.Find("Loc_Menu13");
				title.text =titleStr;
				noFriendsLabel.text = MasterData.Message.Find("Loc_Menu234");
				label_bot.text = MasterData.Message.Find("Loc_Menu235");
				helpGateButton.SetActive(true);
				

				allFriendList = FacebookManager.Friends;
				List <FacebookFriend> intermediateList =new List<FacebookFriend>();
				if(allFriendList.Count != 0) {
					for(int i=0; i< allFriendList.Count; i++) {
						// A friend is kept only if their id is not already in
						// HAreaData.helper.helpList and they are flagged canRequestAreaKey.
						if(!HAreaData.helper.helpList.Contains(allFriendList[i].id) && allFriendList[i].canRequestAreaKey) {

						// すでに隣から今回のエリアのカギをもらっているかどうか、
						//(エリアクリア済み=友達に隣に行かれている、から調べる必要はなし
							
							intermediateList.Add(allFriendList[i]);
						}
					}
				}
				// allFriendList is replaced by the filtered list, so a later search in this mode
				// only looks at these friends.
				allFriendList =intermediateList;

				foreach( FacebookFriend friend in allFriendList){
					visibleFriendList.Add(friend);
					n++;

					cut50List = visibleFriendList;
						
					if(n == 50)
					{
					break;
					}
				}



				break;
			}
			case Type.RequestHeart: {

				titleStr = MasterData.Message.Find("Loc_Menu131");
				title.text = titleStr;
				noFriendsLabel.text = MasterData.Message.Find("Loc_Menu234");
				label_bot.text = MasterData.Message.Find("Loc_Menu235");
				requestHeartButton.SetActive(true);

				allFriendList = FacebookManager.Friends;
				foreach(FacebookFriend friend in allFriendList)
				{
					if(friend.canRequestHeart)
					{
						visibleFriendList.Add(friend);
						n++;
					}
					cut50List = visibleFriendList;
					
					if(n == 50)
					{
						break;
					}
				}

				break;
				}
			}



			visibleFriendsCount = visibleFriendList.Count;
			
			// With no eligible friend, the no-friends label shows and the search box is hidden.
			if (visibleFriendsCount == 0) {
				noFriendsLabel.gameObject.SetActive(true);
				searchBox.SetActive(false);
				
			} else {
				noFriendsLabel.gameObject.SetActive(false);
				searchBox.SetActive(true);
			}
			
			TweenAlpha.Begin(blackBG,0.25f,0.75f);
			SingletonMonoBehaviour<PanelController>.Instance.ChangeScale (container, 1, 0f, "ActiveContents",this.gameObject);
			
		} else {
			// When not logged in, the connect panel opens with the invite title, whatever the
			// action.
			SingletonMonoBehaviour<PanelController>.Instance.panelConnectFB.SetActive(true);
			SingletonMonoBehaviour<PanelController>.Instance.panelConnectFB.GetComponent<PanelProperty>().Open();
			string title = MasterData.Message.Find("Loc_Menu30");
			SingletonMonoBehaviour<PanelController>.Instance.panelConnectFB.GetComponent<Panel_ConnectFB>().Set(title);
		}
	}

	/// <summary>
	/// Runs as the callback of the open scale tween, so rows and pictures are built only once the
	/// panel is shown; the back-key listener replaces the empty entry that Set added.
	/// </summary>
	public void ActiveContents()
	{
		MakeContainers(visibleFriendList);
		listForAtlas = visibleFriendList;
		StartCoroutine("CreateAtlas");
		
		BackKeyManager.AddEventListener(ClosePanel);
		BackKeyManager.RemoveEmpty();
		
		// Every row starts checked when the panel opens, while SetSearchResult leaves search
		// results unchecked.
		SelectAll();
		if(!HUserData.detail.inReview){
			rubyImage.SetActive(true);
			label_bot.gameObject.SetActive(true);
		}
	}
	
	private IEnumerator CreateAtlas()
	{
		int rotateCount = 0;
		int remain = 0;
		
		int listForAtlasCount = listForAtlas.Count;
		
		// Friends are handled in rounds of four. For 10 friends rotateCount is 3 and remain is 2,
		// giving rounds of 4, 4 and 2; for 8 friends there are also three rounds, and the last one
		// holds no pictures.
		rotateCount = listForAtlasCount / 4 + 1;
		
		remain = listForAtlasCount % 4;
		
		int count = 4;
		
		for (int i = 0; i < rotateCount; i++) {
			if (i == rotateCount - 1) {
				count = remain;
			}
			
			GameObject go = new GameObject("Atlas_Invite" + i);
			go.layer = LayerMask.NameToLayer("UI");
			go.AddComponent<UIAtlas>();
			atlasList.Add(go);
			
			// Each round gets its own atlas object, material and 1x1 texture, which PackTextures
			// enlarges to fit that round's pictures.
			UIAtlas inviteAtlas = go.GetComponent<UIAtlas>();
			//UI作成の土台
			Texture2D tex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
			
			inviteAtlas.spriteMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
			inviteAtlas.spriteMaterial.mainTexture = tex;
			//UI作成の土台完成（）
			
			List<UISpriteData> list = new List<UISpriteData>();
			
			int maxSize = 1024;
			
			textures = new Texture2D[count];
			
			for(int j = 0; j < count; j++) {
				
				// The index i*4+j maps round i and slot j back to the friend, and later to that
				// friend's row.
				string fbId = listForAtlas[i * 4 + j].id;
				
				WWW www = new WWW(listForAtlas[i*4+j].pictureUrl);
				
				// The download is polled once per frame, so the rest of the UI keeps running
				// meanwhile.
				while(!www.isDone)
				{
					yield return null;	
				}
				
				if(www.error != null)
				{
					Debug.LogError("DownloadAndSetupNGUITexture Error:" + www.error);		
					// A failed download leaves that friend's picture blank; the round and later
					// rounds go on.
					textures[j] = new Texture2D(1, 1, TextureFormat.ARGB32, false);
					textures[j].name = fbId;
					continue;
				}
				
				
				textures[j] = www.texture;
				textures[j].name = fbId;
			}
			
			// PackTextures places the pictures into tex with one pixel of padding, up to 1024
			// pixels, and returns UV rects in input order; this local rects hides the public field
			// of the same name.
			Rect[] rects = tex.PackTextures(textures,1,maxSize);

			for (int j = 0; j < count; j++) {
			
				UISpriteData data = new UISpriteData();
				
				// NGUI sprite data takes pixel rectangles, so each UV rect is converted using the
				// packed texture size; each sprite is named by the friend's Facebook id.
				Rect rect = NGUIMath.ConvertToPixels(rects[j], tex.width, tex.height, true);
				
				data.x = Mathf.RoundToInt(rect.x);
				data.y = Mathf.RoundToInt(rect.y);
				data.width = Mathf.RoundToInt(rect.width);
				data.height = Mathf.RoundToInt(rect.height);
				data.name = textures[j].name;

				list.Add(data);
			}
			
			inviteAtlas.spriteList = list;
			
			for(int c=0; c<count; c++) {
				int idx = i*4+c;
				// Rows use the same i*4+c index, so each round's atlas goes to the four rows whose
				// pictures it holds.
				if(containerList[idx] != null) 
				{
					containerList[idx].SetImage(inviteAtlas);
				}

			}
			//round終了
		}
	}
	
	private void MakeContainers( List<FacebookFriend> list)
	{
		for (int i=0; i<list.Count; i++)
		{
			// Each new row is parented under containerGroup and its scale is reset to one, because
			// setting the parent keeps the world scale.
			GameObject container = UnityEngine.GameObject.Instantiate(contentContainerPrefab) as GameObject;
			container.transform.parent = containerGroup.transform;		
			container.transform.localScale = Vector3.one;
			string fbId = list[i].id;
			Container_Invite cont = container.GetComponent<Container_Invite>();

			switch (type) {
			case Type.Invite :
				cont.SetInvitableFriend(fbId);
				break;
			case Type.SendHeart :
				cont.SetFriend(fbId);
				break;
			case Type.HelpGate :
				cont.SetFriend(fbId);
				break;
			case Type.RequestHeart :
				cont.SetFriend(fbId);
				break;
			}

			// Rows are appended in list order, which matches the friend index that CreateAtlas
			// uses.
			containerList.Add(cont);

			}
		
		containerGroup.GetComponent<UITable>().Reposition();
		scrollContent.GetComponent<UIScrollView>().ResetPosition();

		checkAllButton.SetActive(true);
		// The action buttons start disabled; AddID enables them once any id is checked.
		ButtonsActvation(false);
	}
	
	/// <summary>
	/// Enables or disables all four action buttons, only one of which is active for the current
	/// type; in invite mode the ruby icon is tinted white or grey to match.
	/// </summary>
	public void ButtonsActvation(bool on)
	{
		UIButton iButton = inviteButton.GetComponent<UIButton>();
		UIButton sButton = sendHeartButton.GetComponent<UIButton>();
		UIButton hButton = helpGateButton.GetComponent<UIButton>();
		UIButton rButton = requestHeartButton.GetComponent<UIButton>();
		
		iButton.isEnabled = on;
		sButton.isEnabled = on;
		hButton.isEnabled = on;
		rButton.isEnabled = on;
		
		if(type == Type.Invite) {
			UISprite _sprite = rubyImage.GetComponent<UISprite>();
			if(on) {
				_sprite.color = Color.white;
			} else {
				//ルビーのsrc_image要素の色を灰色に
				_sprite.color = Color.grey;
			}
		}
		
	}
	
	public void ClosePanel()
	{
		BackKeyManager.RemoveEventListener(ClosePanel);
		TweenAlpha.Begin(blackBG,0.25f,0f);
		SingletonMonoBehaviour<PanelController>.Instance.ChangeScale (container, 0, 0f, "DisablePanel",this.gameObject);
	}
	
	
	/// <summary>
	/// Runs after the close tween ends; it clears every row and atlas and re-enables the top menu
	/// buttons when a manager exists.
	/// </summary>
	private void DisablePanel()
	{
		ClearContainers();
		
		if (TopMenuButtonManager.instance != null) {
			TopMenuButtonManager.instance.EnableButtons();
		}
		
		this.gameObject.SetActive(false);
	}
	
	
	/// <summary>
	/// The action buttons follow whether any id is checked, and reaching visibleFriendsCount ticks
	/// the select-all box. Example: with 3 visible friends, the third AddID brings the count to 3
	/// and turns the box on.
	/// </summary>
	public void AddID( string id )
	{
		checkedFbIdList.Add(id);
		int num = checkedFbIdList.Count;
		if (num > 0) {
			ButtonsActvation(true);
		} else {
			ButtonsActvation(false);
		}
		if (num == visibleFriendsCount) {
			CheckButtonOn();
		}
	}
	
	public void RemoveID( string id )
	{
		// List.Remove drops the first matching id, and any count below the visible total clears
		// the select-all box.
		checkedFbIdList.Remove(id);
		int num = checkedFbIdList.Count;
		if (checkedFbIdList.Count > 0) {
			ButtonsActvation(true);
		} else {
			ButtonsActvation(false);
		}
		
		if (num != visibleFriendsCount) {
			CheckButtonOff();
		}
	}
	
	/// <summary>
	/// checkedAll is also set by CheckButtonOn and CheckButtonOff, so this toggle reflects ticks
	/// that were made row by row.
	/// </summary>
	public void ToggleSelectAllButton()
	{
		if (checkedAll) {
			DeSelectAll();
		} else {
			SelectAll();
		}
	}
	
	private void SelectAll()
	{
		checkedAll = true;
		SingletonMonoBehaviour<PanelController>.Instance.invisibleCollider.SetActive(true);
		CheckButtonOn();
		
		// SelectAll clears the id list before ticking every row, while DeSelectAll unticks the
		// rows first and clears the list afterwards; both index containerList by the length of
		// visibleFriendList.
		checkedFbIdList.Clear();
		if (visibleFriendList.Count != 0) {
			for (int i=0; i<visibleFriendList.Count; i++) {
				containerList[i].CheckButtonOn();
			}
		}
		SingletonMonoBehaviour<PanelController>.Instance.invisibleCollider.SetActive(false);
	}
	
	private void DeSelectAll()
	{
		checkedAll = false;
		SingletonMonoBehaviour<PanelController>.Instance.invisibleCollider.SetActive(true);
		CheckButtonOff();
		
		if (visibleFriendList.Count != 0) {
			for (int i=0; i<visibleFriendList.Count; i++) {
				containerList[i].CheckButtonOff();
			}
		}
		
		checkedFbIdList.Clear();
		SingletonMonoBehaviour<PanelController>.Instance.invisibleCollider.SetActive(false);
	}
	
	private void CheckButtonOn()
	{
		checkedAll = true;
		checkButtonAll.normalSprite = "checkbox_on";
		checkButtonAll.hoverSprite = "checkbox_on";
	}
	
	private void CheckButtonOff()
	{
		checkedAll = false;
		checkButtonAll.normalSprite = "checkbox_off";
		checkButtonAll.hoverSprite = "checkbox_off";
	}
	
	public void SendRequest()
	{
		
		// The action buttons are disabled while the request runs. The handler closes the panel on
		// both success and failure, re-enabling the buttons and unchecking every row first on
		// success.
		ButtonsActvation(false);

		
		if (FacebookManager.IsLoggedIn) {
			
			System.Action<bool> completionHandler = delegate(bool result) {
				if (result) {
					//受信できた
					
					Debug.Log("Success");

					switch (type) {
					case Type.Invite:{
						inviteButton.GetComponent<UIButton>().isEnabled = true;
						break;
					}
					case Type.SendHeart: {
						sendHeartButton.GetComponent<UIButton>().isEnabled = true;
						break;
					}
					case Type.HelpGate: {
						helpGateButton.GetComponent<UIButton>().isEnabled = true;
						break;
					}
					case Type.RequestHeart: {
						requestHeartButton.GetComponent<UIButton>().isEnabled = true;
						break;
					}
					}
					
					DeSelectAll();
				
					ButtonsActvation(true);
				
				
					ClosePanel();
				} else {
					Debug.Log("fail");
					ClosePanel();
				}
			};
			
			string message = string.Empty;

			switch (type) {
			case Type.Invite:{
				inviteButton.GetComponent<UIButton>().isEnabled = false;
				message = MasterData.Message.Find("Loc_Menu111");
				FacebookManager.Invite(checkedFbIdList, message, completionHandler);
				break;
			}
			case Type.SendHeart: {
				sendHeartButton.GetComponent<UIButton>().isEnabled = false;
				Audio.PlaySE(AudioClips.Find("SE_UI_23"));
				message = MasterData.Message.Find("Loc_Menu40");
				FacebookManager.SendHeart(checkedFbIdList, message, completionHandler);
				break;
			}
			case Type.HelpGate: {
				helpGateButton.GetComponent<UIButton>().isEnabled = false;
				message = MasterData.Message.Find("Loc_Menu93");

				//まだ開放していないエリア、ではなく
				//ヘルプ発行時点でプレイ中のエリア
				StageList.Detail data = StageData.FindStage(HStageData.TopStage());
				string areaId = data.areaId;

				FacebookManager.RequestGateOpen(checkedFbIdList, message, areaId, completionHandler);
				break;
			}
			case Type.RequestHeart: {
				requestHeartButton.GetComponent<UIButton>().isEnabled = false;
				message = MasterData.Message.Find("Loc_Menu114");
				FacebookManager.RequestHeart(checkedFbIdList, message, completionHandler);
				break;
			}
			}
			
		} else {
			//まだログインしてない時
			SingletonMonoBehaviour<PanelController>.Instance.panelConnectFB.SetActive(true);
			SingletonMonoBehaviour<PanelController>.Instance.panelConnectFB.GetComponent<PanelProperty>().Open();
			SingletonMonoBehaviour<PanelController>.Instance.panelConnectFB.GetComponent<Panel_ConnectFB>().Set(titleStr);
		}
		
		
	}
	
	
	public void ClearContainers()
	{
		for (int i=0; i<containerList.Count; i++) {
			// DestroyImmediate removes the rows and atlas objects at once, so they are gone before
			// SetSearchResult repositions the table in the same frame.
			DestroyImmediate(containerList[i].gameObject);
		}
		
		for (int i=0; i<atlasList.Count; i++) {
			DestroyImmediate(atlasList[i].gameObject);
		}
		containerList.Clear();
		atlasList.Clear();
		checkedFbIdList.Clear();
	}
	
	public void SetSearchResult(string word)
	{
		// The atlas coroutine is stopped first because it indexes containerList, which is about to
		// be emptied; it was started by name, so stopping it by name works.
		StopCoroutine("CreateAtlas");
		ClearContainers();
		containerGroup.GetComponent<UITable>().Reposition();
		scrollContent.GetComponent<UIScrollView>().ResetPosition();
		

		List<FacebookFriend> list = new List<FacebookFriend>();
		
				// An empty word brings back the first-fifty list. Otherwise the escaped,
				// case-insensitive regex matches the word as a literal substring of fullName, so
				// "a.b" only matches names that contain "a.b"; these results are not capped at
				// fifty.
				if (string.IsNullOrEmpty(word)) {
			list = cut50List;
					
					searchXButton.SetActive(false);

				} else {
			searchXButton.SetActive(true);
			foreach (FacebookFriend friend in allFriendList) {
							if (Regex.IsMatch(friend.fullName, Regex.Escape(word), RegexOptions.IgnoreCase)) {
					switch (type) {
					case Type.Invite:{
						list.Add(friend);
						break;
					}
					case Type.SendHeart: {
						if(friend.canSendHeart)
						{
							list.Add(friend);
						}
						break;
					}
					case Type.HelpGate: {
						if(friend.canRequestAreaKey)
						{
							list.Add(friend);
						}
						break;
					}
					case Type.RequestHeart: {
						if(friend.canRequestHeart)
						{
							list.Add(friend);
						}
						break;
					}
					}
						}
					}
				}
		
		
		MakeContainers(list);
		visibleFriendList = list;

		// visibleFriendsCount is updated before DeSelectAll, so later AddID calls compare against
		// the new number of rows; search results start with nothing checked.
		visibleFriendsCount = visibleFriendList.Count;
		DeSelectAll();
		
		listForAtlas = list;
		StartCoroutine("CreateAtlas");
		

	}
	
	public void ClearSearchResult()
	{
		
		searchXButton.SetActive(false);
		
		// SetSearchResult with an empty word hides the X button again and rebuilds the first-fifty
		// rows.
		SetSearchResult(string.Empty);
	}

}
