/*
 * Holds every stage transform for two maps and splits them at map01LastStageNumber. Entries before
 * that count are the first map and the rest are the second. Set or ChangeMap activates one map,
 * gives its Stage components ids from StageData by index, and repositions its scroll view.
 * ChangeMap also rebuilds the lines through StageLineManager and scrolls to a stage. The top-stage
 * helpers turn HStageData's top stage into one-based stage numbers.
 */
using UnityEngine;
using System.Collections.Generic;

using DravaLin;

public class StageManager : MonoBehaviour 
{
	public enum MapNumberEnum
	{
		first = 0,
		second = 1
	};
	
	public static StageManager instance;
	
	public GameObject map01;
	public GameObject map02;
	
	public Transform warpGate01;
	public Transform warpGate02;
	
	public Transform map01StagesParent;
	public Transform map02StagesParent;
	
	public Transform selectedEffect;

	public List<Transform>	stageList;
	public int map01LastStageNumber;
	public StageLine gate2Line;

	public MapNumberEnum mapNum;
	
	void Awake()
	{
		instance = this;
	}
	
	public int GetTopStageNumber()
	{
		var stage = StageData.FindStage(HStageData.TopStage());
		
		// With no top stage recorded, the result is stage 1.
		int topStageNumber = 1;
		
		if (stage != null) 
		{
			topStageNumber = StageData.GetStageNumber(stage.stageId);
		}
		
		return topStageNumber;
	}
	
	public int GetNextTopStageNumber()
	{		
		var stage = StageData.FindStage(HStageData.TopStage());
		
		int topStageNumber = 1;
		
		if (stage != null) 
		{
			topStageNumber = StageData.GetStageNumber(stage.stageId);
		} 
		else 
		{
			return 1;
		}
		
		// Moves one past the top stage unless it is the last stage, or it ends an area that is
		// still unrecorded. Top stage 20 mid-area gives 21; an area-ending stage 30 in an
		// unrecorded area gives 30.
		if (!stage.lastStage)
		{
			if (stage.lastStageOfArea)
			{
				if (HAreaData.Find(stage.areaId) != null) 
				{
					topStageNumber++;
				}
			} 
			else 
			{
				topStageNumber++;
			}
		}
		
		return topStageNumber;
	}
	
	public int GetPrevTopStageNumber()
	{
		// With nothing cleared this returns 0.
		return GetNextTopStageNumber() - 1;
	}
	
	public void Set(MapNumberEnum _mapNum)
	{
		mapNum = _mapNum;
		
		switch (mapNum) 
		{
			case MapNumberEnum.first:
				SetMap01();
				break;
			
			case MapNumberEnum.second:
				SetMap02();
				break;
		}
		
		FacebookIcon.instance.MakeMyIcon();
		
		if (FacebookManager.IsLoggedIn)
		{
			FacebookIcon.instance.SetMyFace();
		}
	}
	
	public List<Transform> GetStageList()
	{
		List<Transform> currentStages = new List<Transform>();
		
		switch (mapNum) 
		{
			case MapNumberEnum.first:
				currentStages = GetMap01Stagelist();
				break;
			
			case MapNumberEnum.second:
				currentStages = GetMap02Stagelist();
				break;
		}
		
		return currentStages;
	}
	
	public List<Transform> GetMap01Stagelist()
	{
		List<Transform> stages = new List<Transform>();
		
		// Takes the first map01LastStageNumber entries, so 174 gives indices 0 to 173; a count of
		// 0 or one past the list never breaks, and all entries are taken.
		for (int i = 0; i < stageList.Count; i++) 
		{
			stages.Add(stageList[i]);
			
			if (i == map01LastStageNumber - 1)
			{
				break;
			}
		}
		
		return stages;
	}
	
	public List<Transform> GetMap02Stagelist()
	{
		List<Transform> stages = new List<Transform>();
		
		for (int i = map01LastStageNumber; i < stageList.Count; i++) 
		{
			stages.Add(stageList[i]);
		}
		
		return stages;
	}
	
	public void MoveSelectedEffectUsingStageNumber(int stageNum)
	{
		Debug.Log("MoveSelectedEffectUsingStageNumber");
		
		selectedEffect.gameObject.SetActive(true);
		
		// stageNum is one-based; the effect moves under that stage at its origin with unit scale.
		this.selectedEffect.parent = stageList[stageNum - 1].transform;
		
		this.selectedEffect.localPosition = Vector3.zero;
		this.selectedEffect.localScale = Vector3.one;
	}
	
	private void SetMap01()
	{
		Debug.Log("SetMap01");
		map01.SetActive(true);
		map02.SetActive(false);
		
		List<StageList.Detail> stageList = StageData.GetStageList();
		
		for (int i = 0; i < this.stageList.Count; i++) 
		{
			// Each transform takes the StageData entry with the same index, so StageData's list
			// must reach at least as far.
			this.stageList[i].GetComponent<Stage>().SetStageID(stageList[i].stageId);
			
			if (i == map01LastStageNumber - 1)
			{
				break;
			}
		}
		
		Panel_Map.instance.map01_scrollView.UpdatePosition();
		mapNum = MapNumberEnum.first;
		
		Debug.Log("SetMap01_done");
	}
	
	private void SetMap02()
	{
		Debug.Log("SetMap02");
		map01.SetActive(false);
		map02.SetActive(true);
		
		List<StageList.Detail> stageList = StageData.GetStageList();
		
		Debug.Log(stageList);
		
		Debug.Log(stageList.Count);
		
		for (int i = map01LastStageNumber; i < this.stageList.Count; i++) 
		{
			this.stageList[i].GetComponent<Stage>().SetStageID(stageList[i].stageId);
		}
		
		int stageNum = FacebookIcon.instance.GetMyIconStageNumber();
		
		// An icon stage of 0 falls back to the next top stage; below 175 the second gate's line is
		// hidden, otherwise it turns orange.
		if (stageNum == 0)
		{
			stageNum = GetNextTopStageNumber();
		}
		
		if(stageNum < 175)
		{
			gate2Line.gameObject.SetActive(false);
		}
		else
		{
			gate2Line.ColorToOrange();
		}
		
		Panel_Map.instance.map02_scrollView.UpdatePosition();
		mapNum = MapNumberEnum.second;
		
		Debug.Log("SetMap02_done");
	}
	
	public void ChangeMap(int _stageNum = 0)
	{
		// Runs while mapNum still names the old map, so that map's buttons are hidden and its
		// lines destroyed before the switch.
		StageLineManager.instance.ResetStages();
		
		if (mapNum == MapNumberEnum.first)
		{
			SetMap02();
		}
		else if (mapNum == MapNumberEnum.second)
		{
			SetMap01();
		}
		
		StageLineManager.instance.Set(false, false);
		
		int setStageNum = 1;
		
		if (_stageNum != 0) 
		{
			setStageNum = _stageNum;
		} 
		else 
		{
			setStageNum = GetNextTopStageNumber();
			
			// Without an explicit stage, the target stays on its map: at most 174 on the first and
			// at least 175 on the second.
			if (mapNum == MapNumberEnum.first) 
			{	
				if (setStageNum >= 174) 
				{
					setStageNum = 174;
				}
			} 
			else if (mapNum == MapNumberEnum.second) 
			{	
				if (setStageNum < 175) 
				{
					setStageNum = 175;
				}
			}
		}
		
		Debug.Log(setStageNum);
		
		Panel_Map.instance.SetPosition(setStageNum);
	}
}
