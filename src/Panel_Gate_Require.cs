/*
 * Drives the panel for a locked area gate. SetPanel fills in the star tally, the gem cost and the
 * button states, starts loading the gate artwork, and registers ClosePanel with the back key.
 * Opening with gems or with friend help both go through HAreaData.OpenArea; on success the panel
 * shrinks away and the Open coroutine runs. Open stretches the existing stage line and passes
 * StageLine.StretchLine the name of a follow-up method (OpenNextArea, Warp or
 * OpenUnderConstruction) together with this game object. The invisible collider is switched on
 * when an open request starts and switched off when that request fails or the congratulations
 * panel appears.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DravaLin;
using Teltetor.WWW;

public class Panel_Gate_Require : MonoBehaviour {
		
	/// <summary>
	/// Assigned in Awake, so it refers to whichever instance woke most recently.
	/// </summary>
	public static Panel_Gate_Require instance;
	public GameObject gateConfirmPanel;
	public GameObject blackBG;
	public UILabel starCountLabel;
	public GameObject openEffect;
	public UILabel gemCountLabel;
	public GameObject requestButton;
	public GameObject fbConnectButton;
	public List<UITexture> IconList;
	public List<GameObject> tempList;
	public GameObject fbLoadingIcon;
	public UIButton OpenUsingGemButton;
	public Transform underConstructionIcon;
	public GameObject stageLinePrefab;
	public GameObject OpenUsingHelperButton;
	public Transform warpGateIcon;

	public UITexture texture;
	AssetLoader<Texture2D> loader;
	
	private string areaID;
	private Gate gate;
	/// <summary>
	/// Set by SetPanel. It decides whether the gem and request buttons start out enabled and
	/// whether OpenUsingHelper sends a request at all.
	/// </summary>
	private bool isLastStageCleared;
	private bool isMap01LastArea;
	/// <summary>
	/// True when no stage follows the gate, that is, when the stage count equals
	/// gate.lastStageNumber. SetPanel can only set it to true; Open recomputes it from false.
	/// </summary>
	private bool isLastArea;

	void Awake () {
		instance = this;
	}
	
	public void SetPanel(Gate _gate, bool _isLastStageCleared){
		// The AddEmpty and RemoveEmpty calls bracket the whole setup, and ClosePanel is registered
		// as the back key listener just before RemoveEmpty.
		BackKeyManager.AddEmpty();
		Debug.Log("setPanel");
		gate = _gate;
		areaID = _gate.areaId;
		// For example, with 60 stages and a gate whose lastStageNumber is 60, the gate sits after
		// the final stage.
		if(StageManager.instance.stageList.Count == gate.lastStageNumber){
			isLastArea = true;
		}
		isLastStageCleared = _isLastStageCleared;
		Debug.Log(isLastStageCleared);

		gemCountLabel.text = MasterData.ItemCost.Find("Cost_GateOpen").cost.ToString();

		// EnableButtons does nothing when offline, so clearing the last stage enables the buttons
		// only while online.
		if (isLastStageCleared) {
			EnableButtons();
		} else {
			DisableButtons();
		}
		
		// Hides the first three placeholders, so tempList needs at least three entries.
		// SetFriendIcon may show some of them again.
		for(int i=0; i<3; i++){
			tempList[i].SetActive(false);
		}

		List<string> bundleNameList = new List<string>();
		bundleNameList.Add("art_areagate_01");
		loader = new AssetLoader<Texture2D> ();
		// The load is asynchronous; OnCompletedLoadTexture applies the texture later.
		loader.LoadStart (AssetType.UI, bundleNameList, OnCompletedLoadTexture);

		TweenAlpha.Begin(blackBG, 0.5f, 0.5f);
		
		// Stages with no saved record add nothing. For example, records of 3 and 2 stars plus one
		// unplayed stage give a label of "5/" followed by the area's star criteria.
		int starCount = 0;
		foreach(StageList.Detail detail in StageData.FindStageAreaId(areaID)){
			if(HStageData.Find(detail.stageId) != null){
				starCount += HStageData.Find(detail.stageId).star;
			}
		}
		int starCriteria = StageData.FindArea(areaID).starCriteria;
		starCountLabel.text = starCount.ToString()+"/"+starCriteria.ToString();

		
		bool isFBLogin = FacebookManager.IsLoggedIn;
		// Offline, the buttons are disabled again, even if the last stage was cleared. Online,
		// either the request button or the connect button is shown, depending on the login state.
		if (!HUtil.Onlined) {
			fbConnectButton.SetActive(false);
			DisableButtons();
		} else {
			Debug.Log ("fb: "+isFBLogin);
			requestButton.SetActive(isFBLogin);
			fbConnectButton.SetActive(!isFBLogin);
		}
		// SetFriendIcon returns at once when the player is not logged in.
		SetFriendIcon(isFBLogin);

		BackKeyManager.AddEventListener(ClosePanel);
		BackKeyManager.RemoveEmpty();
	}

	
	public void OpenGateConfirmPanel(){
		gateConfirmPanel.SetActive(true);
		gateConfirmPanel.SendMessage("Open");
	}
	
	public void OpenUsingGem(){
		PanelController.Instance.invisibleCollider.SetActive(true);

		// Checks locally whether the ruby requirement is met before sending the request. If it is
		// not, the collider is released and the lack-of-jewel dialog opens, offering the shop.
		if(HAreaData.OpenRequirements(HAreaOpenType.RUBY, areaID)){
			System.Action<HResult> onCompleted = (HResult result) => {
				if(result.successful){
					TweenAlpha.Begin(blackBG, 0.25f, 0f);
					// Scaling the container to zero hides the panel without deactivating it, so
					// this component stays alive to run the Open coroutine.
					PanelController.Instance.ChangeScale(transform.FindChild("Container").gameObject, 0, 0f, null, null);
					
					// Refreshes the ruby display after the gems have been spent.
					Ruby.instance.RefreshRuby();
					StartCoroutine("Open");
					
				} else {
					Debug.Log("open fail" + result.status);

					PanelController.Instance.invisibleCollider.SetActive(false);
				}
			};
			HAreaData.OpenArea(onCompleted, HAreaOpenType.RUBY, areaID);
			
		} else {
			PanelController.Instance.invisibleCollider.SetActive(false);

			Common.DialogLackOfJewel.Show (PanelController.Instance.OpenShopPanel, null, null);
		}
	}
	
	/// <summary>
	/// Unlike the gem path, this makes no local requirement check; the server result alone decides.
	/// If the last stage is not cleared, a message dialog opens and no request is sent.
	/// </summary>
	public void OpenUsingHelper(){
		if (isLastStageCleared) {

			PanelController.Instance.invisibleCollider.SetActive(true);

			System.Action<HResult> onCompleted = (HResult result) => {
				if(result.successful){
					TweenAlpha.Begin(blackBG, 0.25f, 0f);
					PanelController.Instance.ChangeScale(transform.FindChild("Container").gameObject, 0, 0f, null, null);
							
					StartCoroutine("Open");					

				} else {
					Debug.Log("open fail");

					PanelController.Instance.invisibleCollider.SetActive(false);
				}
			};
			HAreaData.OpenArea(onCompleted, HAreaOpenType.FRIEND,areaID);
			
		} else {
			
			string title =MasterData.Message.Find("Loc_Menu17");
			string body = MasterData.Message.Find("Loc_Menu88");
			
			PanelController.Instance.OpenConfirmPanel(title, body, null);
		}
	}


	/// <summary>
	/// Returns early when the player is not logged in or the helper list is null or empty.
	/// Otherwise it picks the request button or the helper button from the FRIEND requirement, then
	/// shows helper icons only if the helper data belongs to this area.
	/// </summary>
	void SetFriendIcon(bool execute){
		if (!execute) {
            return;
        }
		if(HAreaData.helper.helpList == null){
			return;
		}
		List<string> helperFBIDList = HAreaData.helper.helpList;
		Debug.Log (helperFBIDList.Count);

		if(helperFBIDList.Count == 0){
			return;
		}
				
		if(HAreaData.OpenRequirements (HAreaOpenType.FRIEND, areaID)){
			requestButton.SetActive(false);
			OpenUsingHelperButton.SetActive(true);
		} else {
			requestButton.SetActive(true);
			OpenUsingHelperButton.SetActive(false);
		}
			
		List<FacebookFriend> list = new List<FacebookFriend>();
		if(helperFBIDList.Count > 0 && HAreaData.helper.areaId == areaID){
			for(int i=0; i<helperFBIDList.Count; i++){
				Debug.Log(helperFBIDList[i]);
				// Find gives null for an ID that is not among FacebookManager.Friends, and that
				// null is still added, so the list holds one entry per helper ID.
				FacebookFriend item = FacebookManager.Friends.Find(x => x.id == helperFBIDList[i]);
				Debug.Log(item);
				list.Add(item);
			}
		}
		
		if(list.Count > 0){
			// When the first icon slot is assigned, each helper's picture is downloaded into the
			// matching IconList slot. Otherwise one placeholder is shown per helper, by index.
			if(IconList[0] != null){
				for(int i=0; i<list.Count; i++){
					ImageWWW_UI helperWww = new ImageWWW_UI();
					helperWww.DownloadAndSetupNGUITexture(list[i], IconList[i]);
				}
			} else {
				for(int i=0; i<list.Count; i++){
					tempList[i].SetActive(true);
				}			
			}
		}
	}

	public void FBConnectClicked () {
		PanelController.Instance.invisibleCollider.SetActive(true);
		fbLoadingIcon.SetActive(true);
		fbConnectButton.SetActive(false);
		// A successful login reloads the "ui" scene instead of updating this panel. A failed login
		// restores the connect button and releases the collider.
		System.Action<bool> onComplete = (bool isConnected) => {				
			if (isConnected) {
				Transition.LoadLevel("ui");
			} else {
				PanelController.Instance.invisibleCollider.SetActive(false);
				fbLoadingIcon.SetActive(false);
				fbConnectButton.SetActive(true);
			}
		};
		FacebookManager.Login (onComplete, true);	
	}
	
	/// <summary>
	/// Returning early while offline leaves the buttons as they were, which is disabled after
	/// DisableButtons.
	/// </summary>
	private void EnableButtons(){
		if (!HUtil.Onlined) {
            return;
        }
		OpenUsingGemButton.isEnabled = true;
		OpenUsingGemButton.transform.FindChild("gem").GetComponent<UISprite>().color = Color.white;
		requestButton.GetComponent<UIButton>().isEnabled = true;
	}
	private void DisableButtons(){
		OpenUsingGemButton.isEnabled = false;
		OpenUsingGemButton.transform.FindChild("gem").GetComponent<UISprite>().color = Color.gray;
		requestButton.GetComponent<UIButton>().isEnabled = false;
	}
	
	public void RequestGate(){
		PanelController.Instance.panelFBRequest.SetActive(true);
		Panel_FBRequest.instance.SetHelpGate();
	}

	public void ClosePanel(){
		// Removes itself from the back key first. ChangeScale then calls DisableParts on this
		// object when the shrink ends, which re-enables the top menu and deactivates the panel.
		BackKeyManager.RemoveEventListener(ClosePanel);
		TweenAlpha.Begin(blackBG, 0.25f, 0f);
		PanelController.Instance.ChangeScale(transform.FindChild("Container").gameObject, 0, 0f, "DisableParts", gameObject);
	}
	
	void DisableParts(){
		TopMenuButtonManager.instance.EnableButtons();
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Recomputes both flags; the last-area case takes precedence over the map 01 case. It waits 2
	/// seconds for the gate animation before measuring the line.
	/// </summary>
	IEnumerator Open(){
		isLastArea = false;
		isMap01LastArea = false;
		if(StageManager.instance.stageList.Count == gate.lastStageNumber){
			isLastArea = true;
		} else if(StageManager.instance.GetMap01Stagelist().Count == gate.lastStageNumber){
			isMap01LastArea = true;
		}
		gate.StartOpenAnimation();
		
		Audio.PlaySE(AudioClips.Find("SE_UI_05"));

		yield return new WaitForSeconds(2f);
		
		// lastStageNumber is 1-based: index lastStageNumber-1 is the stage before the gate, and
		// index lastStageNumber is the first stage after it.
		Vector3 prevStagePosition = StageManager.instance.stageList[(gate.lastStageNumber)-1].localPosition;
		Vector3 gatePosition = gate.transform.localPosition;
		Vector3 nextStagePosition;

		if(isLastArea){
			nextStagePosition = underConstructionIcon.localPosition;
		} else if(isMap01LastArea){
			nextStagePosition = warpGateIcon.localPosition;
		} else {
			nextStagePosition = StageManager.instance.stageList[(gate.lastStageNumber)].localPosition;
		}
		
		// Both distances are truncated to ints. For example, a previous stage at (0,0), a gate at
		// (30,40) and a next stage at (30,100) give from 50 and to 60, so the line grows from 50
		// to 110.
		int from = (int)Vector3.Distance(prevStagePosition, gatePosition);
		int to = (int)Vector3.Distance(gatePosition, nextStagePosition);


		if(isLastArea){
			StageManager.instance.stageList[(gate.lastStageNumber)-1].FindChild ("StagelinePrefab(Clone)").GetComponent<StageLine> ().StretchLine (from, from+to, "OpenUnderConstruction", gameObject);
		} else if(isMap01LastArea){
			StageManager.instance.stageList[(gate.lastStageNumber)-1].FindChild ("StagelinePrefab(Clone)").GetComponent<StageLine> ().StretchLine (from, from+to, "Warp", gameObject);
		} else {
			StageManager.instance.stageList[(gate.lastStageNumber)-1].FindChild ("StagelinePrefab(Clone)").GetComponent<StageLine> ().StretchLine (from, from+to, "OpenNextArea", gameObject);
		}

			

		yield return new WaitForSeconds(1.5f);

		// After 1.5 seconds the gate can no longer be pressed and all of its sprites are hidden.
		gate.GetComponent<UIButton>().isEnabled = false;
		foreach(UISprite sprite in gate.GetComponentsInChildren<UISprite>()){
			sprite.enabled = false;
		}
	}
	

	
	/// <summary>
	/// Runs on a fixed timeline: the map pans to the warp icon, an orange line is drawn, the player
	/// icon moves and then warps in, and Panel_Warp starts between the two warp gate positions.
	/// </summary>
	IEnumerator Warp(){
		Debug.Log ("Warp");

		Transform thisStageTransform = StageManager.instance.stageList[(gate.lastStageNumber)-1];
		
		Panel_Map.instance.MovePosition (warpGateIcon, 0.5f);
		yield return new WaitForSeconds(0.7f);
		MakeOrangeLine(thisStageTransform, warpGateIcon);
		
		FacebookIcon.instance.MoveMyIconAnim(warpGateIcon);		
		yield return new WaitForSeconds(1.2f);
		
		FacebookIcon.instance.WarpInIcon(warpGateIcon);
		
		yield return new WaitForSeconds(0.8f);
		
		Panel_Warp.instance.WarpStart (StageManager.instance.warpGate01.position, StageManager.instance.warpGate02.position, FacebookIcon.instance.WarpIconTo175);
	}
	
	IEnumerator OpenNextArea(){

		// Uses the id of the area of the first stage past the gate's 1-based last stage number.
		string id = StageData.GetStageList()[gate.lastStageNumber].areaId;
		List<StageList.Detail> stageList = StageData.FindStageAreaId(id);

		// The pan time scales with the area's size; ten stages take about one second.
		Panel_Map.instance.MovePosition(StageLineManager.instance.gateList[gate.gateNumber].transform, stageList.Count* 0.099999994f);
		AudioClip lineSound = AudioClips.Find("SE_062");
		AudioClip gateSound = AudioClips.Find("SE_P_24a");
		
		Debug.Log(stageList.Count);
		// Draws the lines for one stage every 0.08 seconds. It stops after the first stage flagged
		// lastStage or the stage with ID "ST174".
		foreach(StageList.Detail stage in stageList){
			yield return new WaitForSeconds(0.08f);
			Debug.Log(stage.stageId);
			int index = StageData.FindIndexStage(stage.stageId);
			Debug.Log(index);
			StageLineManager.instance.MakeLines(StageManager.instance.stageList[index]);
			Audio.PlaySE(lineSound);
			if(stage.lastStage || stage.stageId == "ST174"){
				break;
			}
		}
		// Marks the gate in StageLineManager's list, at index gateNumber, once the new area's
		// lines are drawn.
		StageLineManager.instance.gateList[gate.gateNumber].Set();
		Audio.PlaySE(gateSound);
		
		yield return new WaitForSeconds(1f);
		
		// Pans to the first stage past the gate, draws the orange link and moves the player icon
		// there, then unlocks that stage.
		Transform thisStageTransform = StageManager.instance.stageList[(gate.lastStageNumber)-1];
		Transform nextStageTransform = StageManager.instance.stageList[(gate.lastStageNumber)];
		
		Panel_Map.instance.MovePosition (nextStageTransform, 0.5f);
		yield return new WaitForSeconds(0.7f);
		MakeOrangeLine(thisStageTransform, nextStageTransform);
		
		FacebookIcon.instance.MoveMyIconAnim(nextStageTransform);
		
		yield return new WaitForSeconds(1.2f);
		
		StageManager.instance.stageList[(gate.lastStageNumber)].GetComponent<Stage>().UnlockStage();
		// Moves the selection marker to the first stage of the newly opened area.
		StageManager.instance.MoveSelectedEffectUsingStageNumber(StageData.GetStageNumber(stageList[0].stageId));
		
		yield return new WaitForSeconds(0.5f);
		
		GameObject panelCongra = PanelController.Instance.panelCongratulations;
		panelCongra.SetActive(true);
		panelCongra.GetComponent<Panel_Congratulations>().Set(gate.gateNumber, isLastArea);
		PanelController.Instance.invisibleCollider.SetActive(false);
	}
	
	
	
	/// <summary>
	/// When no stage follows the gate, there is nothing to animate, so the congratulations panel
	/// opens at once.
	/// </summary>
	void OpenUnderConstruction(){
		GameObject panelCongra = PanelController.Instance.panelCongratulations;
		panelCongra.SetActive(true);
		panelCongra.GetComponent<Panel_Congratulations>().Set(gate.gateNumber, isLastArea);
		PanelController.Instance.invisibleCollider.SetActive(false);
	}
	

	
	/// <summary>
	/// Creates a line under the current stage, at its origin. lineDir 0, 1, 2 and 3 rotate it to
	/// 90, 270, 180 and 0 degrees; any other value keeps the prefab's rotation. The line turns
	/// orange at sprite depth 3 and grows from zero to the truncated distance between the two
	/// transforms.
	/// </summary>
	void MakeOrangeLine (Transform thisStageTransform, Transform nextStageTransform){
		Stage thisStage = thisStageTransform.GetComponent<Stage>();
		GameObject line = Instantiate(stageLinePrefab) as GameObject;
		line.transform.parent = thisStage.transform;
		line.transform.localScale = Vector3.one;
		line.transform.localPosition = Vector3.zero;
		switch((int)thisStage.lineDir){
		case 0 :
			line.transform.localRotation = Quaternion.Euler(0f, 0f, 90f);
			break;
		case 1:
			line.transform.localRotation = Quaternion.Euler(0f, 0f, 270f);
			break;
		case 2:
			line.transform.localRotation = Quaternion.Euler(0f, 0f, 180f);
			break;
		case 3:
			line.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
			break;
		}
		Vector3 thisStagePos = thisStageTransform.localPosition;
		Vector3 nextStagePos = nextStageTransform.localPosition;
		int to = (int)Vector3.Distance(thisStagePos, nextStagePos);
		line.GetComponent<StageLine>().ColorToOrange();
		line.GetComponent<UISprite>().depth = 3;
		line.GetComponent<StageLine>().StretchLine(0, to, null, null);
	}
	
	
	/// <summary>
	/// Stores the finished loader. It applies the texture only if the target exists and is active,
	/// so a panel closed before loading finishes keeps its old texture.
	/// </summary>
	void OnCompletedLoadTexture(AssetLoader<Texture2D> _loader){
		loader = _loader;
		if (texture != null && texture.gameObject.activeSelf) {
			texture.mainTexture = loader.assets ["art_areagate_01"];
		}
	}
}
