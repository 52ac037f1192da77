/*
 * Drives the panel that opens a stage-map gate with stars. SetPanel fills the panel for one Gate
 * and stores that gate and its area id. ClosePanelAndOpenGate sends a STAR open-area request for
 * that area and, on success, shrinks the panel with OpenGate as the next step. OpenGate runs the
 * Open coroutine, which animates the gate, stretches the line past it and hands on by name to
 * OpenUnderConstruction, Warp or OpenNextArea. These steps read the gate and flags kept in fields,
 * so SetPanel must run first.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ステージマップのゲート。
/// </summary>
public class Panel_Gate : MonoBehaviour {
	/// <summary>
	/// Set in Awake, so other code reaches the most recently awoken panel through it.
	/// </summary>
	public static Panel_Gate instance;

	public GameObject blackBG;
	public UILabel desc;
	public UILabel starCountLabel;
	public GameObject stageLinePrefab;

	public Transform underConstructionIcon;
	public Transform warpGateIcon;

	public GameObject openButton;
	public GameObject offlineButton;

	/// <summary>
	/// Chosen in Open and read again by OpenUnderConstruction and OpenNextArea when they fill the
	/// congratulations panel.
	/// </summary>
	bool isLastArea = false;
    /// <summary>
    /// Read only inside Open, where it picks the warp icon as the end of the line.
    /// </summary>
    bool isMap01LastArea = false;

    // ゲートingame番号
    Gate gate;

	/// <summary>
	/// Area id of the gate on show. It is sent with the open request, so SetPanel must have run
	/// before ClosePanelAndOpenGate.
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
		// Turns off the top menu buttons while this panel is up.
		TopMenuButtonManager.instance.DisableButtons();

		// Picks the button and message text from the connection state: offline shows the offline
		// button, online shows the open button.
		if(!DravaLin.HUtil.Onlined)
		{
			openButton.SetActive(false);
			offlineButton.SetActive(true);
			desc.text = MasterData.Message.Find("Loc_Menu146");
		}
		else
		{
			openButton.SetActive(true);
			offlineButton.SetActive(false);
			desc.text = MasterData.Message.Find("Loc_Menu15");
		}

        gate = _gate;
        areaID = _gate.areaId;

        TweenAlpha.Begin(blackBG, 0.5f, 0.5f);

		// Sums the stars over the area's stages and skips any stage with no saved record. For
		// example, records with 3 and 2 stars plus one missing record give 5, shown as "5/12" when
		// the area's criteria is 12.
		int haveStarCount = 0;
		foreach(StageList.Detail stage in StageData.FindStageAreaId(areaID))
		{
			if(DravaLin.HStageData.Find(stage.stageId) != null)
			{
				haveStarCount += DravaLin.HStageData.Find(stage.stageId).star;
			}
		}

		int nextAreaStarCount = StageData.FindArea(areaID).starCriteria;

		starCountLabel.text = haveStarCount.ToString() + "/" + nextAreaStarCount.ToString();
	}

	public void ClosePanel()
	{
		TweenAlpha.Begin(blackBG, 0.25f, 0f);
		// Shrinks the container to zero and names CloseComplete as the step that follows, which
		// turns the input-blocking collider off again.
		PanelController.Instance.ChangeScale(transform.FindChild("Container").gameObject, 0, 0f, "CloseComplete", gameObject);
	}

	void CloseComplete()
	{
		PanelController.Instance.invisibleCollider.SetActive(false);
	}

	/// <summary>
	/// Closes the panel then open gate.
	/// </summary>
	public void ClosePanelAndOpenGate()
	{
		Debug.Log( "ClosePanelAndOpenGate()" );
		// Blocks input while the request is in flight. The failure branch below unblocks it, and
		// the success branch keeps it on through the animation.
		PanelController.Instance.invisibleCollider.SetActive(true);

		Action<DravaLin.HResult> callback =
			(DravaLin.HResult result) =>
			{
				// 通信OK
				if( result.successful )
				{
					Debug.Log( "success" );
					TweenAlpha.Begin(blackBG, 0.25f, 0f);
					// Same shrink as ClosePanel, but with OpenGate as the follow-up, so the gate
					// animation starts only after a successful request.
					PanelController.Instance.ChangeScale(transform.FindChild("Container").gameObject, 0, 0f, "OpenGate", gameObject);
				}
				// 通信NG
				else
				{
					Debug.Log( "fail" );
					PanelController.Instance.invisibleCollider.SetActive(false);
				}
			};
			// Requests the opening by stars for the stored area id.
			DravaLin.HAreaData.OpenArea( callback, DravaLin.HAreaOpenType.STAR, areaID );
	}

	public void OpenGate()
	{
		StartCoroutine("Open");
	}

	IEnumerator Open()
	{
		// The two flags are set afresh for each gate, since the one panel opens every gate.
		isLastArea = false;
		isMap01LastArea = false;
		// lastStageNumber counts the stages up to the gate: stageList[lastStageNumber - 1] is the
		// stage before it and stageList[lastStageNumber] the stage after it. When lastStageNumber
		// equals the list's count there is no stage after it (e.g. 40 stages with lastStageNumber
		// 40), so the under-construction icon becomes the end. When it equals the first map's
		// count, the warp icon is the end instead.
		if(StageManager.instance.stageList.Count == gate.lastStageNumber)
		{
			isLastArea = true;
		}
        else if (StageManager.instance.GetMap01Stagelist().Count == gate.lastStageNumber)
        {
            isMap01LastArea = true;
        }

        gate.StartOpenAnimation();
		Audio.PlaySE(AudioClips.Find("SE_UI_05"));

		// Lets the gate animation and its sound play before the line moves on.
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

		// Distances are cut to whole units. For example, 120.7 to the gate and 80.4 beyond it give
		// from = 120 and to = 80, so the line is stretched from 120 to 200.
		int from = (int)Vector3.Distance(prevStagePosition, gatePosition);
		int to = (int)Vector3.Distance(gatePosition, nextStagePosition);

		if(isLastArea)
        {
            // Each branch stretches the line already under the previous stage and passes the name
            // of the follow-up step for its case.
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

		// Once the stretch has had time to play, the gate stays in place but can no longer be
		// clicked and none of its sprites are drawn.
		yield return new WaitForSeconds(1.5f);

		// sorry 破壊してます
		gate.GetComponent<UIButton>().isEnabled = false;
		foreach(UISprite sprite in gate.GetComponentsInChildren<UISprite>())
		{
			sprite.enabled = false;
		}


	}

	/// <summary>
	/// Ending for a gate with no stage after it: shows congratulations with isLastArea true, then
	/// frees input.
	/// </summary>
	void OpenUnderConstruction()
	{
		GameObject congra = PanelController.Instance.panelCongratulations;
		congra.SetActive(true);
		congra.GetComponent<Panel_Congratulations>().Set(gate.gateNumber, isLastArea);

		PanelController.Instance.invisibleCollider.SetActive(false);
	}

	/// <summary>
	/// Pans the map to the warp icon and, 0.7 seconds later, draws an orange line to it and moves
	/// the player's icon there. After 1.2 more seconds the icon warps in, and 0.8 seconds after
	/// that Panel_Warp starts between the two warp gates, with FacebookIcon's WarpIconTo175 as its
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
	/// The stage just after the gate gives the new area's id, and that area's stages are then
	/// walked in list order.
	/// </summary>
	IEnumerator OpenNextArea()
	{
		// エリアの最初のスタージェイソンを取る。
		string id = StageData.GetStageList()[gate.lastStageNumber].areaId;
		// The map pan's duration grows with the area's size, about one second for 10 stages, so it
		// spans the line drawing below.
		List<StageList.Detail> stageList = StageData.FindStageAreaId(id);

		// 演出の時間的に無理やりMoveしてる。
		Panel_Map.instance.MovePosition(StageLineManager.instance.gateList[gate.gateNumber].transform, stageList.Count * 0.099999994f);

		AudioClip lineSound = AudioClips.Find("SE_062");
        AudioClip gateSound = AudioClips.Find("SE_P_24a");

        Debug.Log (stageList.Count);
		// Draws one stage's lines every 0.08 seconds, each with a sound. It stops after a stage
		// flagged lastStage or after the stage with id ST174, so entries after either get no lines
		// here.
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

		// Shows the area's next gate once its lines are drawn.
		StageLineManager.instance.gateList[gate.gateNumber].Set();
		Audio.PlaySE(gateSound);

		// ゲートがでてくるまで
		yield return new WaitForSeconds(1.0f);

		// Moves on from the stage before the gate to the first stage after it: pan, then an orange
		// line and the player's icon.
		Transform thisStageTransform = StageManager.instance.stageList[gate.lastStageNumber - 1];
		Transform nextStageTransform = StageManager.instance.stageList[gate.lastStageNumber];

		Panel_Map.instance.MovePosition(nextStageTransform, 0.5f);

		yield return new WaitForSeconds(0.7f);

		MakeOrangeLine(thisStageTransform, nextStageTransform);
		FacebookIcon.instance.MoveMyIconAnim(nextStageTransform);

		yield return new WaitForSeconds(1.2f);

		// Unlocks the stage only after the icon has had 1.2 seconds to arrive. The selection
		// effect then goes to the new area's first stage, found by its id.
		StageManager.instance.stageList[gate.lastStageNumber].GetComponent<Stage>().UnlockStage();

		// 次はここだよ^^
		StageManager.instance.MoveSelectedEffectUsingStageNumber(StageData.GetStageNumber(stageList[0].stageId));

		yield return new WaitForSeconds(0.5f);
		GameObject congra = PanelController.Instance.panelCongratulations;
		congra.SetActive(true);
		congra.GetComponent<Panel_Congratulations>().Set(gate.gateNumber, isLastArea);

		// Frees the input that ClosePanelAndOpenGate blocked.
		PanelController.Instance.invisibleCollider.SetActive(false);
	}

	/// <summary>
	/// Adds a new line as a child of the first stage, at its origin. It is turned by the stage's
	/// lineDir (0 to 90°, 1 to 270°, 2 to 180°, 3 to 0°), and any other value sets no rotation. The
	/// line is then coloured orange, drawn at depth 3 and stretched from 0 to the whole-unit
	/// distance between the two stages, with no follow-up step.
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
