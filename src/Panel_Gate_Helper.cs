/*
 * Drives the panel that opens a stage-map gate with friends' help. SetPanel stores the gate and
 * its area id, hides the placeholders and shows icons for the helpers listed in HAreaData.helper.
 * ClosePanelAndOpenGate sends a FRIEND open-area request and, on success, shrinks the panel with
 * OpenGate as the next step. The Open coroutine and the follow-ups it names
 * (OpenUnderConstruction, Warp, OpenNextArea) animate the gate, draw lines and unlock the next
 * stage. They read the gate and flags kept in fields, so SetPanel must run first.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Teltetor.WWW;
using DravaLin;

/// <summary>
/// ステージマップのゲート。
/// </summary>
public class Panel_Gate_Helper : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake, so it points at the most recently awoken helper panel.
	/// </summary>
	public static Panel_Gate_Helper instance;

	public GameObject blackBG;
	public UILabel desc;
	public GameObject stageLinePrefab;

	public Transform underConstructionIcon;

	public GameObject openButton;

	public List<UITexture> fbIconList;
	public List<GameObject> tempList;

    public Transform warpGateIcon;

    /// <summary>
    /// Set only in Open, where it makes the warp icon the end of the line.
    /// </summary>
    bool isMap01LastArea = false;
	/// <summary>
	/// Set in Open, then passed on by OpenUnderConstruction and OpenNextArea to the congratulations
	/// panel.
	/// </summary>
	bool isLastArea = false;

	// ゲートingame番号
	Gate gate;

	/// <summary>
	/// Taken from the gate in SetPanel and sent with the open request, so it must be set before
	/// ClosePanelAndOpenGate runs.
	/// </summary>
	string areaID;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Sets the panel.
	/// </summary>
	/// <param name="_gate">Gate.</param>
	public void SetPanel(Gate _gate)
	{
        // Turns off the top menu buttons for as long as this panel is shown.
        TopMenuButtonManager.instance.DisableButtons();

        openButton.SetActive(true);
		desc.text = MasterData.Message.Find("Loc_Menu215");

		gate = _gate;
		areaID = _gate.areaId;

		TweenAlpha.Begin(blackBG, 0.5f, 0.5f);

		// Hides the first three placeholders, so tempList needs at least three entries.
		// SetFriendIcon may turn some back on.
		for(int i = 0; i < 3; i++)
		{
			tempList[i].SetActive(false);
		}

		// Runs last, after the gate and area id are stored.
		SetFriendIcon();
	}

	public void ClosePanel()
	{
		TweenAlpha.Begin(blackBG, 0.25f, 0f);
		PanelController.Instance.ChangeScale(transform.FindChild("Container").gameObject, 0, 0f, "CloseComplete", gameObject);
	}

	public void CloseComplete()
	{
		PanelController.Instance.invisibleCollider.SetActive(false);
		// Besides freeing input, this close also deactivates the panel's own object.
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Builds the helper icons from the helper id list. A null or empty list returns early and
	/// leaves every placeholder hidden.
	/// </summary>
	void SetFriendIcon()
	{
		if(HAreaData.helper.helpList == null)
		{
			return;
		}
		List<string> helperFBIDList = HAreaData.helper.helpList;

		// なんでリストをStringで持つんだとおもったら、オフラインので使うのか。
		if (helperFBIDList.Count == 0)
			return;

		// The list is built in the same order as the ids, so index i matches helper i.
		List<FacebookFriend> helperFBFriendDataList = new List<FacebookFriend> ();

		FacebookFriend tempFriend;
		if (helperFBIDList.Count > 0) {
			for (int i = 0; i < helperFBIDList.Count; i++) {
				// Matches each id to the first friend with that id. An entry is added for every
				// id, so both lists keep the same length.
				tempFriend = FacebookManager.Friends.Find (item => item.id == helperFBIDList [i]);
				helperFBFriendDataList.Add (tempFriend);
			}
		}
		if (helperFBFriendDataList.Count > 0) {
			// When the first texture slot is set, each helper's picture is downloaded into the
			// icon at the same index, so fbIconList needs an entry per helper. Otherwise the
			// placeholders at those indexes are shown, which needs as many tempList entries.
			if(fbIconList[0] != null)
			{
				for (int i = 0; i < helperFBFriendDataList.Count; i++) {
					ImageWWW_UI fbidWWW = new ImageWWW_UI ();
					fbidWWW.DownloadAndSetupNGUITexture (helperFBFriendDataList [i], fbIconList [i]);
				}
			}
			else
			{
				for (int i = 0; i < helperFBFriendDataList.Count; i++) 
				{
					tempList[i].SetActive(true);
					
				}
			}
		}
	}

	/// <summary>
    /// Closes the panel then open gate.
    /// </summary>
    public void ClosePanelAndOpenGate()
    {
        Debug.Log("ClosePanelAndOpenGate()");
        // Blocks input during the request. Only the failure branch below unblocks it; on success
        // it stays on through the animation.
        PanelController.Instance.invisibleCollider.SetActive(true);

        Action<HResult> callback =
            (HResult result) =>
            {
                // 通信OK
                if (result.successful)
                {
                    Debug.Log("success");
                    TweenAlpha.Begin(blackBG, 0.25f, 0f);
                    // Shrinks the container with OpenGate as the follow-up, so the gate opens only
                    // after the server reports success.
                    PanelController.Instance.ChangeScale(transform.FindChild("Container").gameObject, 0, 0f, "OpenGate", gameObject);
                }
				// 通信NG
				else
				{
					Debug.Log( "fail" );
					PanelController.Instance.invisibleCollider.SetActive(false);
				}
			};
			// Requests the opening by friends' help for the stored area id.
			DravaLin.HAreaData.OpenArea( callback, DravaLin.HAreaOpenType.FRIEND, areaID );
	}
	public void OpenGate()
	{
		StartCoroutine("Open");
	}

	IEnumerator Open()
	{
		isLastArea = false;
		isMap01LastArea = false;
		// The stage after the gate is stageList[lastStageNumber]. When lastStageNumber equals the
		// count, e.g. 30 stages and lastStageNumber 30, no such stage exists and the
		// under-construction icon is used. Equality with the first map's count picks the warp icon
		// instead.
		if(StageManager.instance.stageList.Count == gate.lastStageNumber)
		{
			isLastArea = true;
		}

        // 175を開けるとき
        else if(StageManager.instance.GetMap01Stagelist().Count == gate.lastStageNumber)
        {
            isMap01LastArea = true;
        }

		gate.StartOpenAnimation();
		Audio.PlaySE(AudioClips.Find("SE_UI_05"));

		// Gives the gate's opening animation and sound two seconds before the line grows.
		yield return new WaitForSeconds(2.0f);

		Vector3 prevStagePosition = StageManager.instance.stageList[gate.lastStageNumber - 1].localPosition;
		Vector3 gatePosition = gate.transform.localPosition;

		Vector3 nextStagePosition;
		if (isLastArea)
        {
            nextStagePosition = underConstructionIcon.localPosition;
        }
        else if (isMap01LastArea)
        {
            nextStagePosition = warpGateIcon.localPosition;
        }
        else
        {
            nextStagePosition = StageManager.instance.stageList[gate.lastStageNumber].localPosition;
        }

		// Both distances are truncated to whole units. For example, 64.9 and 150.2 give from = 64
		// and to = 150, so the existing line stretches from 64 to 214.
		int from = (int)Vector3.Distance(prevStagePosition, gatePosition);
		int to = (int)Vector3.Distance(gatePosition, nextStagePosition);

		if(isLastArea)
        {
            // The existing line under the previous stage is extended, and the name passed selects
            // the step that follows in each case.
            StageManager.instance.stageList[gate.lastStageNumber - 1].FindChild("StagelinePrefab(Clone)").GetComponent<StageLine>().StretchLine(from, from + to, "OpenUnderConstruction", gameObject);
        }
        else if (isMap01LastArea)
        {
            StageManager.instance.stageList[gate.lastStageNumber - 1].FindChild("StagelinePrefab(Clone)").GetComponent<StageLine>().StretchLine(from, from + to, "Warp", gameObject);

        }
        else
        {
            StageManager.instance.stageList[gate.lastStageNumber - 1].FindChild("StagelinePrefab(Clone)").GetComponent<StageLine>().StretchLine(from, from + to, "OpenNextArea", gameObject);
        }

		// After 1.5 seconds the gate is made unclickable and its sprites hidden, while the object
		// itself stays.
		yield return new WaitForSeconds(1.5f);

		// sorry 破壊してます
		gate.GetComponent<UIButton>().isEnabled = false;
		foreach(UISprite sprite in gate.GetComponentsInChildren<UISprite>())
		{
			sprite.enabled = false;
		}


	}

	/// <summary>
	/// Shown when the gate leads past the last stage: congratulations with isLastArea true, then
	/// input is freed.
	/// </summary>
	void OpenUnderConstruction()
	{
		GameObject congra = PanelController.Instance.panelCongratulations;
		congra.SetActive(true);
		congra.GetComponent<Panel_Congratulations>().Set(gate.gateNumber, isLastArea);

		PanelController.Instance.invisibleCollider.SetActive(false);
	}

	/// <summary>
	/// Pans to the warp icon, then after 0.7 seconds links the stage before the gate to it with an
	/// orange line and moves the player's icon there. The icon warps in 1.2 seconds later, and
	/// after 0.8 seconds more Panel_Warp runs between the two warp gates with WarpIconTo175 as its
	/// done callback.
	/// </summary>
	IEnumerator Warp()
	{
		Debug.Log( "Warp" );
		Transform thisStageTransform = StageManager.instance.stageList[gate.lastStageNumber - 1];

		Panel_Map.instance.MovePosition(warpGateIcon, 0.5f);
		yield return new WaitForSeconds(0.7f);
		MakeOrangeLine(thisStageTransform, warpGateIcon);
		FacebookIcon.instance.MoveMyIconAnim(warpGateIcon);

		// お城が出てくるまで待ち。お城ジャギジャギの為台座が見えるまで1秒で。ｖ（本当はジャギりがキレイになるまで待つのが正解
		yield return new WaitForSeconds(1.2f);

		FacebookIcon.instance.WarpInIcon(warpGateIcon);

		// アイコン175へまで行く
		yield return new WaitForSeconds(0.8f);

        // 175->189
        Panel_Warp.instance.WarpStart(
            StageManager.instance.warpGate01.position,
            StageManager.instance.warpGate02.position,
            new WarpDoneDele(FacebookIcon.instance.WarpIconTo175));
	}

	/// <summary>
	/// The area id comes from the stage just after the gate, and every stage of that area is then
	/// processed in list order.
	/// </summary>
	IEnumerator OpenNextArea()
	{
		// エリアの最初のスタージェイソンを取る。
		string id = StageData.GetStageList()[gate.lastStageNumber].areaId;
		// The map pan below takes about 0.1 seconds per stage in the area, e.g. about 0.8 seconds
		// for 8 stages, to last through the line drawing.
		List<StageList.Detail> stageList = StageData.FindStageAreaId(id);

		// 演出の時間的に無理やりMoveしてる。
		Panel_Map.instance.MovePosition(StageLineManager.instance.gateList[gate.gateNumber].transform, stageList.Count * 0.099999994f);

		AudioClip lineSound = AudioClips.Find("SE_062");
		AudioClip gateSound = AudioClips.Find("SE_P_24a");

		Debug.Log (stageList.Count);
		// Adds lines for one stage every 0.08 seconds, each with a sound. The loop ends after a
		// stage flagged lastStage or after the stage ST174, and stages listed after either are
		// skipped.
		foreach(StageList.Detail stage in stageList)
		{
			yield return new WaitForSeconds(0.08f);
			Debug.Log (stage.stageId);
			int index = StageData.FindIndexStage(stage.stageId);
			Debug.Log (index);
			StageLineManager.instance.MakeLines(StageManager.instance.stageList[index]);
			Audio.PlaySE(lineSound);
			if (stage.lastStage)
            {
                break;
            }
			// 175エリアの最後にチャプターがあるので；
			else if (stage.stageId == "ST174")
            {
                break;
            }
		}

		// Reveals the next gate once this area's lines are in, then waits one second for it to
		// appear.
		StageLineManager.instance.gateList[gate.gateNumber].Set();
		Audio.PlaySE(gateSound);

		// ゲートがでてくるまで
		yield return new WaitForSeconds(1.0f);

		// The stage before the gate and the stage after it, used for the pan, the orange line and
		// the icon move.
		Transform thisStageTransform = StageManager.instance.stageList[gate.lastStageNumber - 1];
		Transform nextStageTransform = StageManager.instance.stageList[gate.lastStageNumber];

		Panel_Map.instance.MovePosition(nextStageTransform, 0.5f);

		yield return new WaitForSeconds(0.7f);

		MakeOrangeLine(thisStageTransform, nextStageTransform);
		FacebookIcon.instance.MoveMyIconAnim(nextStageTransform);

		yield return new WaitForSeconds(1.2f);

		// Unlocks the stage after the icon has had 1.2 seconds to arrive, then moves the selection
		// effect to the first stage of the new area.
		StageManager.instance.stageList[gate.lastStageNumber].GetComponent<Stage>().UnlockStage();


		// 次はここだよ^^
		StageManager.instance.MoveSelectedEffectUsingStageNumber(StageData.GetStageNumber(stageList[0].stageId));

		yield return new WaitForSeconds(0.5f);
		GameObject congra = PanelController.Instance.panelCongratulations;
		congra.SetActive(true);
		congra.GetComponent<Panel_Congratulations>().Set(gate.gateNumber, isLastArea);

		// Ends the next-area path by freeing the input blocked during the request.
		PanelController.Instance.invisibleCollider.SetActive(false);
	}

	/// <summary>
	/// Creates a line under the first stage at its origin, rotated by the stage's lineDir: 0 gives
	/// 90°, 1 gives 270°, 2 gives 180°, 3 gives 0°, and other values set no rotation. It is then
	/// coloured orange, set to depth 3 and stretched from 0 to the truncated distance to the second
	/// transform, with no follow-up step.
	/// </summary>
	void MakeOrangeLine(Transform thisStageTransform, Transform nextStageTransform)
	{
		Stage stage = thisStageTransform.GetComponent<Stage>();
		GameObject line = (GameObject)Instantiate(stageLinePrefab);
		line.transform.parent = stage.transform;
		line.transform.localScale = Vector3.one;
		line.transform.localPosition = Vector3.zero;
		switch((int)stage.lineDir)
		{
		case 0:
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

		Vector3 from = thisStageTransform.localPosition;
		Vector3 to = nextStageTransform.localPosition;
		int distance = (int)Vector3.Distance(from, to);

		line.GetComponent<StageLine>().ColorToOrange();
		line.GetComponent<UISprite>().depth = 3;
		line.GetComponent<StageLine>().StretchLine(0, distance, null, null);
	}
}
