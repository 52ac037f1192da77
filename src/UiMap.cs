using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The two stage maps of the "ui" scene: one scroll view each, the stages placed from StageList
/// (a section per area, a stage object named after its number), a gate after each area's last
/// stage, the warp gates between the maps and the line and icon prefabs.
/// Map 1 ends at stage 174 (the scripts' ST174), map 2 holds the rest.
/// </summary>
public static class UiMap
{
	const int Map01LastStageNumber = 174;
	const float StageStep = 120f;

	public static void Build(GameObject root)
	{
		GameObject mapRoot = UiKit.Go(root, "Map");
		StageManager stageManager = mapRoot.AddComponent<StageManager>();
		StageLineManager lineManager = mapRoot.AddComponent<StageLineManager>();
		Panel_Map panelMap = mapRoot.AddComponent<Panel_Map>();

		GameObject map01 = UiKit.Go(mapRoot, "Map01");
		GameObject map02 = UiKit.Go(mapRoot, "Map02");
		UIScrollView scroll01 = map01.AddComponent<UIScrollView>();
		UIScrollView scroll02 = map02.AddComponent<UIScrollView>();
		scroll01.movement = UIScrollView.Movement.Vertical;
		scroll02.movement = UIScrollView.Movement.Vertical;
		GameObject content01 = UiKit.Go(map01, "Stages");
		GameObject content02 = UiKit.Go(map02, "Stages");

		panelMap.map01_scrollView = scroll01;
		panelMap.map01_transformScrollView = map01.transform;
		panelMap.map01_startHeight = 0;
		panelMap.map01_momentumChangeHeight = 20000;
		panelMap.map02_scrollView = scroll02;
		panelMap.map02_transformScrollView = map02.transform;
		panelMap.map02_startHeight = 0;
		panelMap.map02_momentumChangeHeight = 20000;

		stageManager.map01 = map01;
		stageManager.map02 = map02;
		stageManager.map01StagesParent = content01.transform;
		stageManager.map02StagesParent = content02.transform;
		stageManager.map01LastStageNumber = Map01LastStageNumber;
		stageManager.stageList = new List<Transform>();
		stageManager.selectedEffect = UiKit.Sprite(content01, "SelectedEffect", "effect_select").transform;

		// The gate panels look a line up as "StagelinePrefab(Clone)", the name a copy gets.
		GameObject linePrefab = Engine.BuildAsset(() =>
		{
			GameObject line = new GameObject("StagelinePrefab");
			line.AddComponent<UISprite>().spriteName = "map_line_OFF";
			line.AddComponent<StageLine>();
			return line;
		});
		GameObject openedGatePrefab = Engine.BuildAsset(() =>
		{
			GameObject opened = new GameObject("OpenedGate");
			opened.AddComponent<UISprite>().spriteName = "map_gate_open";
			return opened;
		});
		lineManager.stageLinePrefab = linePrefab;
		lineManager.gateList = new List<Gate>();

		List<StageList.Detail> stages = StageData.GetStageList();
		List<AreaList.Detail> areas = StageData.GetAreaList();
		Dictionary<string, GameObject> sections = new Dictionary<string, GameObject>();
		float y = 0f;
		for (int i = 0; i < stages.Count; i++)
		{
			StageList.Detail detail = stages[i];
			int number = i + 1;
			bool onMap01 = number <= Map01LastStageNumber;
			if (number == Map01LastStageNumber + 1)
			{
				y = 0f;
			}
			GameObject section;
			if (!sections.TryGetValue(detail.areaId, out section))
			{
				section = UiKit.Go(onMap01 ? content01 : content02, "Area" + detail.areaId.Substring(2));
				sections[detail.areaId] = section;
			}
			Vector3 position = new Vector3((number % 2 == 0) ? 80f : -80f, y, 0f);
			stageManager.stageList.Add(BuildStage(section, number, position).transform);
			y += StageStep;

			if (detail.lastStageOfArea)
			{
				// The gate stands between the area's last stage and the next one.
				int gateNumber = areas.FindIndex(a => a.areaId == detail.areaId) + 1;
				lineManager.gateList.Add(BuildGate(section, gateNumber, number, new Vector3(0f, y - StageStep / 2f, 0f), openedGatePrefab));
			}
		}

		// The warp gates: the end of map 1 and the start of map 2; the end of the last stage.
		// Tapping either warp gate moves to the other map.
		Transform warpIcon = UiKit.Button(content01, "WarpGateIcon", "map_warpgate", WarpClicked).transform;
		warpIcon.localPosition = stageManager.stageList[Map01LastStageNumber - 1].localPosition + new Vector3(0f, StageStep, 0f);
		stageManager.warpGate01 = warpIcon;
		stageManager.warpGate02 = UiKit.Button(content02, "WarpGate", "map_warpgate", WarpClicked).transform;
		stageManager.warpGate02.localPosition = new Vector3(0f, -StageStep, 0f);
		Transform underConstruction = UiKit.Sprite(content02, "UnderConstruction", "map_under_construction").transform;
		underConstruction.localPosition = new Vector3(0f, y + StageStep, 0f);
		GameObject gate2Line = UiKit.Sprite(content02, "Gate2Line", "map_line_OFF").gameObject;
		gate2Line.transform.localPosition = stageManager.warpGate02.localPosition;
		stageManager.gate2Line = gate2Line.AddComponent<StageLine>();

		warpGateIcon = warpIcon;
		underConstructionIcon = underConstruction;
		stageLinePrefab = linePrefab;
	}

	static void WarpClicked()
	{
		Panel_Warp.instance.WarpClicked();
	}

	// Handed on to the gate panels: the line prefab, map 1's warp gate icon and the sign after the last stage.
	public static GameObject stageLinePrefab;
	public static Transform warpGateIcon;
	public static Transform underConstructionIcon;

	static GameObject BuildStage(GameObject section, int number, Vector3 position)
	{
		UIButton button = UiKit.Button(section, number.ToString(), "button_stage_noplay");
		GameObject go = button.gameObject;
		go.transform.localPosition = position;
		Stage stage = go.AddComponent<Stage>();
		stage.stageNumberLabel = UiKit.Label(go, "Label", number.ToString());
		stage.lineDir = Stage.LineDirection.up;
		stage.lineLength = (int)StageStep;
		ActiveTarget target = go.AddComponent<ActiveTarget>();
		target.targetList = new List<GameObject> { null };
		return go;
	}

	static Gate BuildGate(GameObject section, int gateNumber, int lastStageNumber, Vector3 position, GameObject openedGatePrefab)
	{
		UIButton button = UiKit.Button(section, "Gate" + gateNumber.ToString("00"), "map_gate");
		GameObject go = button.gameObject;
		go.transform.localPosition = position;
		go.AddComponent<Animator>();
		Gate gate = go.AddComponent<Gate>();
		gate.gateNumber = gateNumber;
		gate.lastStageNumber = lastStageNumber;
		gate.openedGatePrefab = openedGatePrefab;
		EventDelegate.Add(button.onClick, gate.CheckGate);
		UiKit.Sprite(go, "BigStar", "map_gate_star");
		for (int i = 1; i <= 5; i++)
		{
			UiKit.Sprite(go, "Star" + i, "map_gate_star_s");
		}
		// Gates show once StageLineManager finds their area closed.
		go.SetActive(false);
		return gate;
	}
}
