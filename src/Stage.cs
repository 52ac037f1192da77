/*
 * Runs one stage button on the map. Set caches the sprite and button and wires clicks; LockStage,
 * UnlockStage and SetStars then pick sprites by boss status and star count. A click selects the
 * stage and opens the prepare panel. The collider follows visibility, so only unlocked stages on
 * screen take input.
 */
using UnityEngine;

using DravaLin;

public class Stage : MonoBehaviour 
{
	public enum LineDirection
	{
		up = 0,		// 上
		down = 1,	// 下
		left = 2,	// 左
		right = 3	// 右
	}

	public string stageID;
	
	private UISprite	buttonImage;
	private UIButton	uiButton;
	
	public UILabel 		stageNumberLabel;
	public UIFont		font;
	
	public LineDirection lineDir;
	public int		lineLength;
	
	public bool isActive;
	
	/// <summary>
	/// Must run before SetStars or LockStage, which use the cached buttonImage and uiButton; each
	/// call adds another Clicked subscription.
	/// </summary>
	public void Set() 
	{
		GetComponentInChildren<UILabel>().bitmapFont = font;
		
		stageNumberLabel.depth = 15;
		
		stageNumberLabel.text = this.gameObject.name;
		
		buttonImage = GetComponent<UISprite>();
		uiButton = GetComponent<UIButton>();
		// A white disabled colour leaves locked stages untinted, so the noplay sprite shows as
		// drawn.
		uiButton.disabledColor = Color.white;
		
		UIEventListener.Get(this.gameObject).onClick += this.Clicked;
	}

	public void SetStageID(string _stageID)
	{
		stageID = _stageID;
	}

	public string GetStageID()
	{
		return stageID;
	}

	public void Clicked(GameObject go) 
	{
		string stageID = go.GetComponent<Stage>().GetStageID();
		int stageNum = StageData.GetStageNumber(stageID);
		StageManager.instance.MoveSelectedEffectUsingStageNumber(stageNum);
		// Needs an ActiveTarget on this object with at least one entry; the first entry becomes
		// the prepare panel before all targets are activated.
		GetComponent<ActiveTarget>().targetList[0] = PanelController.Instance.panelPrepare.gameObject;
		GetComponent<ActiveTarget>().SetActiveTarget();
		Panel_Prepare.instance.startButton.ChangeSceneName(go);
		Panel_Prepare.instance.Set(stageID);
		
	}
	
	public void ChangeSceneName(GameObject go)
	{
		Change();
	}
	
	public void Change()
	{
		Audio.StopBGM();
		
		// Invoke finds ChangeStart by its name, so renaming that method stops the level from
		// starting; it runs 3.2 seconds after the music stops.
		Invoke("ChangeStart", 3.2f);
	}
	
	private void ChangeStart()
	{
		InitUI.instance.IngameStart(stageID);
	}
		
	private bool CheckBossStage()
	{
		if (StageData.FindStage(stageID).existsBoss)
		{
			return true;
		}
			
		return false;
	}

	public void SetStars() 
	{
		string stageType = "stage";
		
		if (CheckBossStage())
		{
			stageType = "bossstage";
		}
		
		HStage s = HStageData.Find(stageID);
		
		int star = 0;
		// Builds names such as button_bossstage_star2 for a boss stage with two stars; with no
		// record the count stays 0.
		string normalSpriteName = "button_" + stageType + "_star" + star.ToString();
		
		if (s != null)
		{
			star = s.star;
			normalSpriteName = "button_" + stageType + "_star" + star.ToString();
		}
		
		uiButton.normalSprite = normalSpriteName;
		buttonImage.spriteName = normalSpriteName;
	}
	
	public void LockStage()
	{
		string normalSpriteName = string.Empty;
		
		if (CheckBossStage())
		{
			normalSpriteName = "button_bossstage_noplay";
		}
		else
		{
			normalSpriteName = "button_stage_noplay";
		}
		
		uiButton.normalSprite = normalSpriteName;
		buttonImage.spriteName = normalSpriteName;
		GetComponent<UIButton>().isEnabled = false;
	}
	
	public void UnlockStage()
	{
		isActive = true;
		GetComponent<UIButton>().isEnabled = true;
		SetStars();
	}
	
	public void ShowButton() 
	{

		buttonImage.enabled = true;
	}
	
	public void HideButton()
	{
		buttonImage.enabled = false;
	}
	
	public void ShowLabel() 
	{
		stageNumberLabel.enabled = true;
	}
	
	public void HideLabel() 
	{
		stageNumberLabel.enabled = false;
	}

	/// <summary>
	/// Only stages flagged by UnlockStage get a collider back; LockStage does not clear isActive.
	/// </summary>
	private void OnBecameVisible() 
	{
		if (isActive)
		{

			GetComponent<BoxCollider>().enabled = true;
		}
	}
	
	private void OnBecameInvisible()
	{
		GetComponent<BoxCollider>().enabled = false;
	}
}
