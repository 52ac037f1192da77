/*
 * Draws one area card on the world map: a background and a share image loaded from Resources by
 * area id, start and end markers, a progress line, and the collected-versus-required star count.
 * Set looks up the area's stage list and turns its first and last stage ids into one-based stage
 * numbers. It compares these with the next stage number to decide whether the area has been
 * entered and how long the line is. GetPosition relies on stagelist and firstStageNum, so it must
 * only be called after Set.
 */
using UnityEngine;

public class Container_WorldMap : MonoBehaviour {
	public UITexture bg;
	public UITexture image;
	public UISprite startPoint;
	public UISprite endPoint;
	
	public UISprite line;
	
	public UILabel starCountLabel;
	
	public GameObject startLine;
	
	public string areaID;
	
	private bool areaEntered;//このエリアに入っているか否か
	private bool areaCleared;//このエリアをクリアしたか否か
	
	private int  firstStageNum;
	private int   lastStageNum;
	
	private float maxLength = 300f;
	
	private System.Collections.Generic.List<StageList.Detail> stagelist;

	public void Set( string _areaID ){
		
		areaID = _areaID;
		stagelist = StageData.FindStageAreaId(areaID);

		// The area must have at least one stage; an empty list throws here.
		string firstStageID = stagelist[0].stageId;
		string lastStageID = stagelist[stagelist.Count - 1].stageId;

		// Both are one-based, like the stage numbers they are compared with.
		firstStageNum = StageData.FindIndexStage(firstStageID) + 1;
		lastStageNum  = StageData.FindIndexStage(lastStageID) + 1;
		
		// The first area in the area list has its start line hidden.
		if( StageData.GetAreaList()[0].areaId == areaID ){
			startLine.SetActive( false );
		}

		//現在開始エリアにいるかいないか		
		int stageNumber = StageManager.instance.GetNextTopStageNumber();

		if( firstStageNum <= stageNumber ){
			areaEntered = true;
			startPoint.spriteName = "button_stage_star0";
		}

		bool isBossArea = false;
		// Any area found in HAreaData counts as a boss area. That switches both the end marker
		// sprite and the share image; every other area uses the AR00 share image.
		if(DravaLin.HAreaData.Find(areaID) != null)
		{
			isBossArea = true;
		}
		
		if( DravaLin.HAreaData.Find(areaID) != null ){
			endPoint.spriteName = "button_bossstage_star0";
		}
		
		string imgPath = "art_worldmap_" + areaID;
		bg.mainTexture = Resources.Load( imgPath ) as Texture;
		string imgPath2 = string.Empty;
		if(isBossArea)
		{
			imgPath2 = "art_share_"+areaID;
			image.mainTexture = Resources.Load(imgPath2) as Texture;
		}
		else
		{
			imgPath2 = "art_share_AR00";
			image.mainTexture = Resources.Load(imgPath2) as Texture;
		}
		if ( areaEntered ) {
			// Inside the area the line follows the top stage. Once the next stage is past the
			// area's last one, the line is drawn at full length.
			if( stageNumber <= lastStageNum ){
				stageNumber = StageManager.instance.GetTopStageNumber();
				line.width = (int)GetPosition( stageNumber );
			}else{//クリア
				line.width = (int)maxLength;	
			}
		}
		
		//星の取得数テキスト表示
		int userGetStar = DravaLin.HStageData.GetSumStar( areaID );
		int setStar     = StageData.FindArea( areaID ).starCriteria;
		starCountLabel.text = userGetStar + " / " + setStar;
	}
		
	//線の長さを返す
	public float GetPosition( int stageNumber ){
		
		// The share of stages passed, scaled to maxLength. With 10 stages, firstStageNum 21 and
		// stage 25: (25 - 21) / 10 = 0.4, so 120 of 300. max is a float so the division keeps its
		// fraction.
		float max   = stagelist.Count;
		float value = ( stageNumber - firstStageNum ) / max;
		
		float pos = value * maxLength;
		Debug.Log( pos );
		
		return pos;
	}
	
	public void OnImageClicked(){
		Panel_Warp.instance.WorldMapWarp( areaID );
	}
}
