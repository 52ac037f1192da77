/*
 * Builds the stage connection lines for the current map and decides which stage buttons are
 * locked. Set stores the result-scene flags, locks every stage on the map, activates the map's
 * unopened gates and calls SetLines per area. SetLines adds one rotated line per stage, sizes it
 * from neighbouring stage positions, then colours it and unlocks stages from the clear records.
 * Its lines go into stageLineList so that ResetStages can destroy them.
 */
using UnityEngine;
using System.Collections.Generic;

using DravaLin;

public class StageLineManager : MonoBehaviour 
{
	public static StageLineManager instance;
	
	public GameObject			stageLinePrefab;
	
	public List<Gate>			gateList;
	
	/// <summary>
	/// stageCutList holds only the current map's stages; stageAllList is the full list, indexed by
	/// stage number minus one.
	/// </summary>
	private List<Transform>		stageCutList;
	private List<Transform>		stageAllList;
	
	// リザルトシーンからきたかどうか
	private bool isExistResult = false;
	// リザルトシーンでWINしてきたかどうか
	private bool isWin = false;
	
	private List<GameObject>	stageLineList;
	
	void Awake()
	{
		instance = this;

		stageLineList = new List<GameObject>();
	}
	
	public void Set(bool _isExistResult, bool _isWin) 
	{
		Debug.Log("StageLIneManager.Set()");
		isExistResult = _isExistResult;
		isWin = _isWin;
		
		stageCutList = StageManager.instance.GetStageList();
		stageAllList = StageManager.instance.stageList;
		
		Debug.Log("count: " + stageCutList.Count);

		foreach (var stage in stageCutList) 
		{	
			Stage s = stage.GetComponent<Stage>();
			s.Set();
			
			s.LockStage();
			s.ShowButton();
		}

		StageManager.MapNumberEnum mapNum = StageManager.instance.mapNum;
		
		if (mapNum == StageManager.MapNumberEnum.first)
		{
			// The first map owns gates 0 to 9 and the second map the rest; gates whose area is
			// already recorded are skipped.
			for(int i = 0; i < 10; i++)
			{
				if(HAreaData.Find(gateList[i].areaId) == null)
				{
					gateList[i].gameObject.SetActive(true);
					gateList[i].Set();
				}
			}

			Debug.Log("first");
			
			// AreaBox単位の大きさ
			// 1ステージ目(enable = 0, cleared = 1)だけ特殊なのでこうするしかない
			for (int a = 0; a < HAreaData.list.Count; a++) 
			{
				if (a > 8) break;
				
				string thisAreaId = HAreaData.list[a].areaId;
				
				string nextmapareaId = string.Empty;
				
				AreaList.Detail nextArea = StageData.FindNextArea(thisAreaId);
				
				if (nextArea != null) {
					nextmapareaId = nextArea.areaId;
				}
				
				List<StageList.Detail> list = StageData.FindStageAreaId (nextmapareaId);
				
				SetLines(list);
			}
			
			Debug.Log("firstArea");
			
			List<StageList.Detail> list2 = StageData.FindStageAreaId(StageData.GetAreaList()[0].areaId);
			
			SetLines(list2);
		}
		else if (mapNum == StageManager.MapNumberEnum.second)
		{
			Debug.Log("second");
			for(int i = 10; i < gateList.Count; i++)
			{
				if(HAreaData.Find(gateList[i].areaId) == null)
				{
					gateList[i].gameObject.SetActive(true);
					gateList[i].Set();
				}
			}
			
			int stageNum = FacebookIcon.instance.GetMyIconStageNumber();

			// On the second map, area lines are drawn only when the icon stage number is at least
			// 175, starting from the tenth recorded area.
			if(stageNum >= 175)
			{
				for (int a = 9; a < HAreaData.list.Count; a++) 
				{
					string thisAreaId = HAreaData.list[a].areaId;
					
					string nextmapareaId = string.Empty;
					
					AreaList.Detail nextArea = StageData.FindNextArea(thisAreaId);
					
					if (nextArea != null) {
						nextmapareaId = nextArea.areaId;
					}
					
					List<StageList.Detail> list = StageData.FindStageAreaId (nextmapareaId);

					SetLines(list);
				}
			}
			
			List<StageList.Detail> list2 = StageData.FindStageAreaId(StageData.GetAreaList()[10].areaId);
		}
	}
	
	// 最後の線はどうやっても繋がらない
	private void SetLines(List<StageList.Detail> list)
	{
		foreach(var item in list)
		{	
			// 次のゲートを開けるための前提ステージのクリア状態
			string thisStageId = item.stageId;
			string prevAreaId = string.Empty;
			string clearStageId = string.Empty;
			// clearStageId becomes the stage after the top stage and stays empty when there is
			// none.
			string topStage = HStageData.TopStage();
			
			if (StageData.FindNextStage(topStage) != null)
			{
				clearStageId = StageData.FindNextStage(topStage).stageId;
			}
			
			// thisStageIdが属しているエリアの前のエリア
			if (StageData.FindPrevArea(item.areaId) != null)
			{
				prevAreaId = StageData.FindPrevArea(item.areaId).areaId;
			}			

			int thisStageNum = StageData.GetStageNumber(thisStageId);
			
			Stage thisStage = stageAllList[thisStageNum - 1].GetComponent<Stage>();
			
			GameObject lineObject = NGUITools.AddChild(thisStage.gameObject, stageLinePrefab);
			stageLineList.Add(lineObject);
			
			// Rotation follows lineDir: right 0, up 90, left 180, down 270 degrees.
			switch (thisStage.lineDir)
			{
				case Stage.LineDirection.up:
					lineObject.transform.localRotation = Quaternion.Euler(0f, 0f, 90f);
					break;
				case Stage.LineDirection.down:
					lineObject.transform.localRotation = Quaternion.Euler(0f, 0f, 270f);
					break;
				case Stage.LineDirection.left:
					lineObject.transform.localRotation = Quaternion.Euler(0f, 0f, 180f);
					break;
				case Stage.LineDirection.right:
					lineObject.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
					break;
			}
			
			float len = 0f;
			
			// These stages take a fixed 290, or 550 once their area is recorded; every other stage
			// measures to the next entry of stageAllList.
			if (item.lastStage || thisStageNum == 204 || thisStageNum == 174)
			{
				Debug.Log("Last stage: " + item.stageId);
				
				len = 290f;
				
				if (HAreaData.Find(item.areaId) != null)
				{
					Debug.Log("not last area");
					len = 550f;
				}
			}
			else
			{
				len = Vector3.Distance(stageAllList[thisStageNum - 1].localPosition, stageAllList[thisStageNum].localPosition);
			}
			
			// A line leaving an unrecorded area is halved, so a distance of 300 becomes 150.
			if (item.lastStageOfArea && !item.lastStage && HAreaData.Find(item.areaId) == null && thisStageNum != 174)
			{
				len /= 2f;
			}
			
			StageLine line = lineObject.GetComponent<StageLine>();
			line.SetEndofAreaLine((int)len);
			
			if(HStageData.Find(thisStageId) != null)
			{
				thisStage.UnlockStage();
				
				// A cleared stage's line turns orange unless it is the top stage, the player came
				// from a winning result and it is not the last stage; in that case it keeps the
				// prefab sprite.
				if (topStage != thisStageId || !isExistResult)
				{
					line.ColorToOrange();
				}
				
				if (isExistResult && !isWin)
				{
					line.ColorToOrange();
				}
				
				if (item.lastStage && isWin)
				{
					line.ColorToOrange();
				}
			}
			else if (clearStageId == thisStageId) 
			{
				if (prevAreaId != string.Empty) 
				{
					if (HAreaData.Find(prevAreaId) != null) 
					{
						if (!isExistResult) 
						{
							thisStage.UnlockStage();
						}
						else if (!isWin)
						{
							thisStage.UnlockStage();
						}
					}
				} 
				else 
				{
					if (thisStageNum == 1) 
					{
						thisStage.UnlockStage();
					}
					
					if (!isExistResult)
					{
						thisStage.UnlockStage();
					}
					else if (!isWin)
					{
						thisStage.UnlockStage();
					}
				}
			} 
			else 
			{
				thisStage.LockStage();
			}
			
			thisStage.ShowLabel();
			
			// Ends the loop after the overall last stage, once its line has been added.
			if (item.lastStage)
			{
				Debug.Log(thisStageId);
				break;
			}
		}
	}
	
	/// <summary>
	/// Draws one grey line for one stage without tracking it in stageLineList; it relies on
	/// stageAllList from an earlier Set.
	/// </summary>
	public void MakeLines(Transform stageTransform)
	{	
		Debug.Log("MakeLines()");
		
		List<StageList.Detail> stageList = StageData.GetStageList();
		
		Stage thisStage = stageTransform.GetComponent<Stage>();
		
		string thisStageId = thisStage.GetStageID();
		
		int thisStageNum = StageData.GetStageNumber(thisStageId);
		
		GameObject lineObject = NGUITools.AddChild(thisStage.gameObject, stageLinePrefab);
		
		float len = 0f;
		
		switch (thisStage.lineDir)
		{
			case Stage.LineDirection.up:
				lineObject.transform.localRotation = Quaternion.Euler(0f, 0f, 90f);
				break;
			case Stage.LineDirection.down:
				lineObject.transform.localRotation = Quaternion.Euler(0f, 0f, 270f);
				break;
			case Stage.LineDirection.left:
				lineObject.transform.localRotation = Quaternion.Euler(0f, 0f, 180f);
				break;
			case Stage.LineDirection.right:
				lineObject.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
				break;
		}
		
		// At an area's end, stage 174 and a stage with no following entry get 250; otherwise the
		// line is half the gap when the next area is unrecorded and 0 when it is recorded.
		if (stageList[thisStageNum - 1].lastStageOfArea)
		{
			if(thisStageNum == 174)
			{
				len = 250f;
			}
			else if(thisStageNum < stageAllList.Count) 
			{
				if(HAreaData.Find(stageList[thisStageNum].areaId) == null)
				{
					len =  Vector3.Distance(stageAllList[thisStageNum - 1].localPosition, stageAllList[thisStageNum].localPosition) / 2;
				}
			}
			else
			{
				len = 250f;
			}
		}
		else
		{
			len = Vector3.Distance(stageAllList[thisStageNum - 1].localPosition, stageAllList[thisStageNum].localPosition);
		}
		
		thisStage.ShowLabel();
		
		lineObject.GetComponent<StageLine>().ColorToGray();
		lineObject.GetComponent<StageLine>().SetEndofAreaLine((int)len);
	}
	
	public void ResetStages()
	{
		stageCutList = StageManager.instance.GetStageList();
		
		foreach(var stage in stageCutList)
		{
			Stage stageScript = stage.GetComponent<Stage>();
			
			stageScript.HideButton();
		}
		
		// The list is not cleared, so later Set calls keep appending to it.
		foreach(var line in stageLineList)
		{
			Destroy(line);
		}
	}
}
