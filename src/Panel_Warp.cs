/*
 * Plays a warp transition. A mask shrinks from scale 50 to 0 over two seconds, the map changes or
 * repositions under a loading indicator, then the mask grows back to 50 at the end position.
 * WarpStart and WarpClicked move between the two maps using the StageManager gates. WorldMapWarp
 * jumps to an area instead, and MoveArea works out the stage number and chooses between ChangeMap
 * and the position-only StartLoading. iTween and StartCoroutine call each next step by method
 * name, so those strings must match the method names. WarpOut ends by running a stored callback
 * once or by hiding the overlays.
 */
using DravaLin;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class Panel_Warp : MonoBehaviour
{
	public static Panel_Warp instance;
	public GameObject black;
	public GameObject mask;

	private Vector3 endPosition;
	/// <summary>
	/// Set by WarpStart and run once by Dele, which then clears it.
	/// </summary>
	private WarpDoneDele warpDoneDele;
	private int areaNumber;

	private void Awake()
	{
		Panel_Warp.instance = this;
	}

	public void WorldMapWarp(string areaID)
	{
		// For "AR05", Substring(2) gives "05", which parses to 5; int.Parse throws if the rest is
		// not a number.
		this.areaNumber = int.Parse(areaID.Substring(2));
		this.mask.transform.position = new Vector3(0.0f, 0.0f, -3f);
		this.mask.transform.localScale = new Vector3(50f, 50f, 1f);
		this.mask.SetActive(true);
		this.black.SetActive(true);
		// A world-map warp always ends at the centre.
		this.endPosition = new Vector3(0.0f, 0.0f, -3f);
		this.WarpIn("MoveArea");
	}

	private void MoveArea()
	{
		Panel_WorldMap.instance.ClosePanel();
		Debug.Log("areaNumber:" + this.areaNumber);
		Debug.Log("areaCount: " + StageData.GetAreaList().Count);
		string areaId = string.Empty;
		// Area 1 reads index 0, and any other area reads areaNumber - 2, so area 5 reads index 3.
		if (this.areaNumber == 1)
			areaId = StageData.GetAreaList()[this.areaNumber - 1].areaId;
		else
			areaId = StageData.GetAreaList()[this.areaNumber - 2].areaId;
		string stageID = string.Empty;
		int stageNum = 1;
		// If HAreaData has an entry for the area, the area's first stage is used. Otherwise the
		// next top stage is used when it lies in this area, and the first stage when it does not.
		if (HAreaData.Find(areaId) != null)
		{
			stageID = StageData.FindStageAreaId(areaId)[0].stageId;
			// Stage numbers are 1-based, one above the stage's index.
			stageNum = StageData.FindIndexStage(stageID) + 1;
		}
		else
		{
			List<StageList.Detail> details = StageData.FindStageAreaId(areaId);
			int topStageNumber = StageManager.instance.GetNextTopStageNumber();
			bool topStageInArea = false;
			for (int index = 0; index < details.Count; ++index)
			{
				string id = details[index].stageId;
				if (StageData.FindIndexStage(id) + 1 == topStageNumber)
				{
					topStageInArea = true;
					break;
				}
			}
			if (topStageInArea)
			{
				stageNum = topStageNumber;
			}
			else
			{
				stageID = StageData.FindStageAreaId(areaId)[0].stageId;
				stageNum = StageData.FindIndexStage(stageID) + 1;
			}
		}
		// On the first map, areas up to 11 only reposition and higher areas change map. On the
		// second map it is the reverse.
		if (StageManager.instance.mapNum == StageManager.MapNumberEnum.first)
		{
			if (this.areaNumber <= 11)
			{
				Panel_Map.instance.SetPosition(stageNum);
				this.StartCoroutine("StartLoading");
			}
			else
				this.StartCoroutine("ChangeMap", stageNum);
		}
		else
		{
			if (StageManager.instance.mapNum != StageManager.MapNumberEnum.second)
				return;
			if (this.areaNumber <= 11)
			{
				this.StartCoroutine("ChangeMap", stageNum);
			}
			else
			{
				Panel_Map.instance.SetPosition(stageNum);
				this.StartCoroutine("StartLoading");
			}
		}
	}

	public void WarpStart(Vector3 startPosition, Vector3 _endPosition, WarpDoneDele dele = null)
	{
		Debug.Log("WarpStart()");
		if (dele != null)
			this.warpDoneDele = new WarpDoneDele(dele.Invoke);
		else
			this.warpDoneDele = null;
		this.endPosition = _endPosition;
		Debug.Log("WarpStart()_2");
		// Only x and y come from the start point; z is forced to -3, the same depth WarpOut uses.
		this.mask.transform.position = new Vector3(startPosition.x, startPosition.y, -3f);
		this.mask.transform.localScale = new Vector3(50f, 50f, 1f);
		this.mask.SetActive(true);
		this.black.SetActive(true);
		this.WarpIn("OncompleteWarpIn");
	}

	public void WarpClicked()
	{
		// From the first map the warp runs gate01 to gate02; from the second map it runs gate02 to
		// the centre.
		if (StageManager.instance.mapNum == StageManager.MapNumberEnum.first)
			this.WarpStart(StageManager.instance.warpGate01.position, StageManager.instance.warpGate02.position, null);
		else if (StageManager.instance.mapNum == StageManager.MapNumberEnum.second)
			this.WarpStart(StageManager.instance.warpGate02.position, new Vector3(0.0f, 0.0f, -3f), null);
	}

	public void WarpIn(string onComplete = "OncompleteWarpIn")
	{
		Debug.Log("WarpIn()");
		Hashtable args = new Hashtable();
		args.Add("scale", new Vector3(0.0f, 0.0f, 1f));
		args.Add("time", 2);
		args.Add("easetype", iTween.EaseType.linear);
		args.Add("oncomplete", onComplete);
		args.Add("oncompletetarget", this.gameObject);
		iTween.ScaleTo(this.mask, args);
	}

	private void OncompleteWarpIn()
	{
		// Passing 0 tells ChangeMap to call StageManager.ChangeMap(0).
		this.StartCoroutine("ChangeMap", 0);
	}

	public void WarpOut()
	{
		this.mask.transform.localPosition = new Vector3(this.endPosition.x, this.endPosition.y, -3f);
		Debug.Log("WarpOut()");
		Hashtable args = new Hashtable();
		args.Add("scale", new Vector3(50f, 50f, 1f));
		args.Add("time", 2);
		args.Add("easetype", iTween.EaseType.linear);
		// With a stored callback, DisablePanel is not scheduled here, so the mask and black
		// overlay stay active after the grow.
		if (this.warpDoneDele != null)
		{
			args.Add("oncomplete", "Dele");
			args.Add("oncompletetarget", this.gameObject);
		}
		else
		{
			args.Add("oncomplete", "DisablePanel");
			args.Add("oncompletetarget", this.gameObject);
		}
		iTween.ScaleTo(this.mask, args);
	}

	private void Dele()
	{
		this.warpDoneDele();
		// Cleared so the callback runs only once per warp.
		this.warpDoneDele = null;
	}

	private IEnumerator ChangeMap(object param)
	{
		Debug.Log("changeMap()");
		Loading.Play();
		// The argument arrives boxed from StartCoroutine(string, object); both branches pass the
		// same value on to StageManager.
		int stageNum = (int)param;
		if (stageNum != 0)
			StageManager.instance.ChangeMap(stageNum);
		else
			StageManager.instance.ChangeMap(0);
		// Waits a fixed 2 seconds before growing the mask, while StartLoading waits 1 second.
		yield return new WaitForSeconds(2f);
		Loading.Stop();
		this.WarpOut();
	}

	private IEnumerator StartLoading()
	{
		Loading.Play();
		yield return new WaitForSeconds(1f);
		Loading.Stop();
		this.WarpOut();
	}

	public void DisablePanel()
	{
		this.mask.SetActive(false);
		this.black.SetActive(false);
	}
}
