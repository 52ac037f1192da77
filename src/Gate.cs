/*
 * Drives one map gate. Set finds the gate's area, puts an opened-gate prefab in its place when
 * HAreaData already records that area, and greys the gate while the previous area is unrecorded.
 * For a logged-in online player it also opens the helper panel when the friend requirement allows
 * it. On click, CheckGate picks the open panel, the requirement panel or the star-gathering panel.
 * The Animator is enabled only between StartOpenAnimation and StopOpenAnimation.
 */
using UnityEngine;

using DravaLin;

public class Gate : MonoBehaviour
{
	public int gateNumber;
	
	// ゲートが属しているエリアの終着のステージナンバー
	public int lastStageNumber;
	
	// ゲートが開くのに必要なクリア済みステージのキー
	private string gateKey;
	
	// ゲートのエリアID
	public string areaId;
	
	// ゲートが開いた状態のマップゲート
	public GameObject openedGatePrefab;

	public void Set()
	{
		// gateNumber is one-based, so gate 3 reads area list index 2.
		areaId = StageData.GetAreaList()[gateNumber - 1].areaId;
		
		GetComponent<Animator>().enabled = false;

		// An already opened area deactivates this gate, but the rest of Set still runs on it.
		if (HAreaData.Find(areaId) != null)
		{
			// プレハブを作る
			MakeOpenedGate();

			// ゲートのオブジェクトを非アクティブに変える
			gameObject.SetActive(false);
		}
		
		// ゲートを開けるか確認する用の
		if (StageData.FindPrevArea(areaId) != null) {
			string prevAreaId = StageData.FindPrevArea(areaId).areaId;
			
			if (HAreaData.Find(prevAreaId) == null) {
				SetGray();
			} else {
				SetWhite();
			}
		}
		
		// Facebookから来て、自分が進んでいないエリアなら、開くようにする
		if (HUtil.Onlined && FacebookManager.IsLoggedIn) {
			// The helper panel needs the area's last stage cleared and the area itself still
			// unrecorded.
			string stageKey = StageData.GetStageList()[lastStageNumber - 1].stageId;
			
			if (
				HAreaData.OpenRequirements (HAreaOpenType.FRIEND, areaId) 
				&& HStageData.Find(stageKey) != null 
				&& HAreaData.Find(areaId) == null
				) {
				OpenGatePanelUsingHelpers();
			}
		}
	}

	public void SetWhite()
	{
		GetComponent<UIButton>().isEnabled = true;
		// Expects children named BigStar and Star1 to Star5; a missing child leaves FindChild null
		// and the call throws.
		transform.FindChild("BigStar").GetComponent<UISprite>().color = Color.white;
		for(int i = 1; i <= 5; i++) 
		{
			transform.FindChild("Star" + i.ToString()).GetComponent<UISprite>().color = Color.white;
		}
	}
	
	public void SetGray()
	{
		GetComponent<UIButton>().isEnabled = false;
		transform.FindChild("BigStar").GetComponent<UISprite>().color = Color.grey;
		for(int i = 1; i <= 5; i++) 
		{
			transform.FindChild("Star" + i.ToString()).GetComponent<UISprite>().color = Color.grey;
		}
	}
	
	private void MakeOpenedGate() 
	{
		GameObject openedGateInstance = GameObject.Instantiate(openedGatePrefab) as GameObject;
		// Puts the copy under the same parent at this gate's local position with unit scale, so it
		// takes the gate's place.
		openedGateInstance.transform.parent = this.gameObject.transform.parent.transform;
		openedGateInstance.transform.localScale = Vector3.one;
		openedGateInstance.transform.localPosition = transform.localPosition;
	}
	
	public void OpenGatePanel()
	{
		PanelController.Instance.panelGate.SetActive(true);
		PanelController.Instance.ChangeScale(PanelController.Instance.panelGate.transform.FindChild("Container").gameObject, 1);

		Panel_Gate.instance.SetPanel(this);
	}
	
	private void OpenGatePanelUsingHelpers()
	{
		PanelController.Instance.panelGate_Helper.SetActive(true);
		PanelController.Instance.ChangeScale(PanelController.Instance.panelGate_Helper.transform.FindChild("Container").gameObject, 1);

		Panel_Gate_Helper.instance.SetPanel(this);
	}
	
	public void OpenRequirePanel(bool isLastStageCleared)
	{
		PanelController.Instance.panelGate_Require.SetActive(true);
		PanelController.Instance.ChangeScale(PanelController.Instance.panelGate_Require.transform.FindChild("Container").gameObject , 1);
		Panel_Gate_Require.instance.SetPanel(this, isLastStageCleared);
	}
	
	public void OpenGatherStarPanel()
	{
		int userStarNum = 0;
		
		// Stages without a record add nothing; with stars 3 and 2 and a starCriteria of 30 the
		// text is "5/30".
		foreach(var item in StageData.FindStageAreaId(areaId))
		{
			if (HStageData.Find(item.stageId) != null)
			{
				userStarNum += HStageData.Find(item.stageId).star;
			}
		}
		
		int needStarNum = StageData.FindArea(areaId).starCriteria;
		
		var starNumStr = userStarNum.ToString() + "/" + needStarNum.ToString();
		
		PanelController.Instance.panelGatherStar.SetActive(true);
		PanelController.Instance.panelGatherStar.GetComponent<Panel_GatherStar>().Set(starNumStr);
	}
	
	public void CheckGate()
	{
		string clearstageKey = StageData.GetStageList()[lastStageNumber - 1].stageId;
		
		// Opening needs both the last-stage clear and the STAR requirement. Otherwise the top menu
		// is disabled, and the requirement panel shows if the stage is cleared, or the star panel
		// if it is not.
		if (HStageData.Find(clearstageKey) != null && HAreaData.OpenRequirements(HAreaOpenType.STAR, areaId))
		{
			OpenGatePanel();
		}
		else
		{
			TopMenuButtonManager.instance.DisableButtons();
			
			if (HStageData.Find(clearstageKey) != null)
			{
				OpenRequirePanel(true);
			}
			else
			{
				OpenGatherStarPanel();
			}
		}
	}

	public void StartOpenAnimation()
	{
		GetComponent<Animator>().enabled = true;
		GetComponent<Animator>().Play("GateOpen");
	}
	
	public void StopOpenAnimation()
	{
		GetComponent<Animator>().enabled = false;
	}
}
