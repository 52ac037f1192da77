/*
 * Fills and animates the pre-stage panel: stage number, earned stars, the score for the next star,
 * which enemy types appear, the player's monster units and the ranking. Set reads the stage data
 * into shared fields (stageID, stageNumber, starCount, enemyDrawList) and starts the
 * StartAnimation coroutine. That coroutine reveals the parts in turn, and the ChangeScale and
 * MovePosition calls name ShowTarget, ShowItem and ShowRanking as callbacks, so those read the
 * fields Set prepared. BackPanelAnimation slides everything away and DeactiveAllParts resets
 * scales and deactivates the object so Set can fill it again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DravaLin;

public class Panel_Prepare : MonoBehaviour {
	
	/// <summary>
	/// Set in Awake, so it points at the most recently awakened panel.
	/// </summary>
	public static Panel_Prepare instance;
	
	public GameObject topContainer;
	public GameObject bottomContainer;
	
	public UISprite topBGImage;
	public UISprite botBGImage;
	public UISprite targetBGImage;
	public UISprite boostBGImage;
	
	public List<GameObject> starScoreBGList;
	public List<UILabel> starScoreLabelList;
	
	public GameObject targetWindow;
	
	public UILabel stageNumberLabel;
	
	public List<UISprite> starList;
	
	public GameObject blackBG;
	public GameObject starGroup;
	
	public GameObject itemPanel;
	public GameObject ranking;
	public GameObject item;
	
	public GameObject rankingLeftArrow;
	public GameObject rankingRightArrow;
	public GameObject itemLeftArrow;
	public GameObject itemRightArrow;
	
	public ChangeScene startButton;
	public List<MyMonster> monsterList;
	public GameObject backButton;
	public SliderAnimation progressBar;
	
	private List<bool> enemyDrawList;
	public string stageID;
	public List<GameObject> targetSpriteList;
	public UITable targetTable;
	private int starCount;
	public int stageNumber;
	
	public GameObject offlineLabels;
	
	public UIButton changeButton;
	public GameObject noUse;
	
	void Awake() {
		instance = this;
	}
	
	public void Set(string _stageID) {
		BackKeyManager.AddEmpty();
		TweenAlpha.Begin(blackBG, 0.50f, 0.5f);
		// Start positions off-screen; BackPanelAnimation moves the containers back to these same
		// points.
		topContainer.transform.localPosition = new Vector3(0,1100,0);
		bottomContainer.transform.localPosition = new Vector3(0,-830,0);
		stageID = _stageID;
		
		stageNumber = StageData.GetStageNumber(stageID);
		stageNumberLabel.text = "STAGE " + stageNumber.ToString();
		
		StageList.Detail stage = StageData.FindStage(stageID);
		if(stage.existsBoss) {
			topBGImage.spriteName = "WIN_stage_areaboss";
			botBGImage.spriteName = "WIN_ranking_areaboss";
			targetBGImage.spriteName = "WIN_BM_01_areaboss";
			boostBGImage.spriteName = "WIN_BM_01_areaboss";
		} else {
			topBGImage.spriteName = "WIN_stage";
			botBGImage.spriteName = "WIN_ranking";
			targetBGImage.spriteName = "WIN_BM_01";
			boostBGImage.spriteName = "WIN_BM_01";
		}
		
		// A stage with no saved record counts as zero stars.
		starCount = 0;
		HStage hstage = HStageData.Find(stageID);
		if(hstage != null) {
			starCount = hstage.star;
		}
		
		SetStar(starCount);
		
		startButton.stageID = stageID;
		// Only the label for the next star to earn is filled: 0 stars shows star1's score and 2
		// shows star3's; at 3 stars none is shown and StartAnimation skips the score background
		// too.
		if(starCount != 3) {
			switch(starCount) {
			case 0:
				starScoreLabelList[starCount].text = stage.star1.ToString();
				break;
			case 1:
				starScoreLabelList[starCount].text = stage.star2.ToString();
				break;
			case 2:
				starScoreLabelList[starCount].text = stage.star3.ToString();
				break;
			}
		}
		
		progressBar.GetComponent<UISlider>().value = GetBarValue(starCount);
		// Hidden by default; ShowItem shows it again for stages 10 and below.
		noUse.SetActive(false);
		// Builds enemyDrawList, which ShowTarget reads once the target window has scaled in.
		SetTarget();
		
		StartPanelAnimation();
		SetRanking();
	}
	
	public void SetRanking() {
		GetComponent<Ranking_FB>().Set(stageID);
	}
	
	public void SetTarget() {
		StageList.Detail stage = StageData.FindStage(stageID);
		List<EnemySet.Detail> enemySet = StageData.FindEnemySet(stage.enemySet);
		enemyDrawList = new List<bool>();
		// Eight flags, one per entry of targetSpriteList: seven fixed enemy ids and a last slot
		// for any id containing BC.
		for(int i = 0 ; i < 8 ; i++) {
			enemyDrawList.Add(false);
		}
		
		foreach(EnemySet.Detail enemy in enemySet) {
			switch(enemy.enemyId) { // ECap_A, ECap_R, ECap_B, ECap_Y, ECap_P, ECap_G, ECap_OR
				case "ECap_A":
					enemyDrawList[0] = true;
					// continue skips the BC check, so an exact match never also sets slot 7; ids
					// that match nothing and lack BC draw no target, and repeated ids just set the
					// same flag again.
					continue;
				case "ECap_R":
					enemyDrawList[1] = true;
					continue;
				case "ECap_B":
					enemyDrawList[2] = true;
					continue;
				case "ECap_Y":
					enemyDrawList[3] = true;
					continue;
				case "ECap_P":
					enemyDrawList[4] = true;
					continue;
				case "ECap_G":
					enemyDrawList[5] = true;
					continue;
				case "ECap_OR":
					enemyDrawList[6] = true;
					continue;
			}
			if(enemy.enemyId.Contains("BC")) {
				enemyDrawList[7] = true;
			}
		}
	}
	/// <summary>
	/// Maps stars to the progress bar fill: 1 star is 0.15, 2 is 0.48, 3 is full; any other count,
	/// 0 included, gives 0.
	/// </summary>
	private float GetBarValue(int starCount) {
		float returnValue = 0f;
		switch(starCount) {
		case 0:
				returnValue = 0f;
			break;
		case 1:
				returnValue = 0.15f;
			break;
		case 2:
				returnValue = 0.48f;
			break;
		case 3:
				returnValue = 1.00f;
			break;
		}
		return returnValue;
	}
	
	private void SetStar(int count) {
		// Shows the first count stars: count 2 turns on stars 0 and 1 and hides star 2.
		for(int i = 0 ; i < 3 ; i++) {
			if(i < count) {
				starList[i].gameObject.SetActive(true);
			} else {
				starList[i].gameObject.SetActive(false);
			}
		}
	}
	
	public void DisableSelf() {
		gameObject.SetActive(false);
	}
	
	public void StartPanelAnimation() {
		StartCoroutine("StartAnimation");
	}
	/// <summary>
	/// The top slides to y 75, then after 0.5 s the target window scales in and calls ShowTarget,
	/// 0.2 s later the item panel calls ShowItem, then the bottom slides up and calls ShowRanking,
	/// and after 0.3 s the start button and next-star score appear.
	/// </summary>
	private IEnumerator StartAnimation() {
		topContainer.SetActive(true);
		bottomContainer.SetActive(true);
		SingletonMonoBehaviour<PanelController>.Instance.MovePosition(topContainer, new Vector3(0.00f,75.00f,0.00f), 0.2f, true);
		yield return new WaitForSeconds(0.5f);
		SingletonMonoBehaviour<PanelController>.Instance.ChangeScale(targetWindow, 1, 0.0f, "ShowTarget", this.gameObject);
		yield return new WaitForSeconds(0.2f);
		SingletonMonoBehaviour<PanelController>.Instance.ChangeScale(itemPanel, 1, 0.0f, "ShowItem", this.gameObject);
		yield return new WaitForSeconds(0.2f);
		SingletonMonoBehaviour<PanelController>.Instance.MovePosition(bottomContainer, new Vector3(0.00f,-640.00f,0.00f), 0.1f, true, "ShowRanking", this.gameObject);
		yield return new WaitForSeconds(0.3f);
		SingletonMonoBehaviour<PanelController>.Instance.ChangeScale(startButton.gameObject, 1, 0.00f);
		if(starCount != 3) {
			SingletonMonoBehaviour<PanelController>.Instance.ChangeScale(starScoreBGList[starCount], 1, 0.00f);
		}
		yield return new WaitForSeconds(0.3f);
		// The back button and back-key handler become active only after every part is shown;
		// RemoveEmpty pairs with AddEmpty in Set.
		backButton.SetActive(true);
		BackKeyManager.AddEventListener(BackPanelAnimation);
		BackKeyManager.RemoveEmpty();
		
		// Stages 11 to 13 may open the prepare tutorial: stage 11 while the stage-12 tutorial is
		// unfinished and the third unit's remainingTime is above -1, stage 12 on first play with
		// BM_04 in the third slot, and stage 13 until the change button has been clicked.
		if(stageNumber == 11) {
			if(HTutorialData.detail.finishedSt12 == false) {
				string monsterID = monsterList[2].monsterId;
				HMonster mon = HMonsterData.Find(monsterID);
				int remainTime = mon.remainingTime;
				if(remainTime > -1){
					SingletonMonoBehaviour<PanelController>.Instance.panelTutorialPrepare.SetActive(true);
					Panel_Tutorial_Prepare.instance.Set(120);
				}
			} else {
				// Offline the change stays off, as ShowItem left it.
				changeButton.isEnabled = HUtil.Onlined;
			}
		} else if(stageNumber == 12) {
			HStage stage = HStageData.Find(stageID);
			if(stage == null && monsterList[2].monsterId == "BM_04" && HTutorialData.detail.finishedSt12 == false) {
				SingletonMonoBehaviour<PanelController>.Instance.panelTutorialPrepare.SetActive(true);
				Panel_Tutorial_Prepare.instance.Set(120);
			}
		} else if(stageNumber == 13) {
			if(PlayerPrefsUI.Player_ClickedChangeButton == 0) {
				SingletonMonoBehaviour<PanelController>.Instance.panelTutorialPrepare.SetActive(true);
				Panel_Tutorial_Prepare.instance.Set(130);
			}
		}
	}
	
	/// <summary>
	/// Slides both containers back to their Set start points; DeactiveAllParts runs when the top
	/// move ends.
	/// </summary>
	public void BackPanelAnimation() {
		TweenAlpha.Begin(blackBG, 0.25f, 0.0f);
		SingletonMonoBehaviour<PanelController>.Instance.MovePosition(bottomContainer, new Vector3(0.00f,-830.00f,0.00f), 0.0f, false);
		SingletonMonoBehaviour<PanelController>.Instance.MovePosition(topContainer, new Vector3(0.00f,1100.00f,0.00f), 0.0f, false, "DeactiveAllParts", this.gameObject);
	}
	
	private void ShowRanking() {
		ranking.SetActive(true);
		rankingLeftArrow.SetActive(true);
		rankingRightArrow.SetActive(true);
	}
	public void ShowItem() {
		
		item.SetActive(true);
		// Slots are filled in FindUnit order, so that list must not hold more units than
		// monsterList. Every slot gets Set before any slot gets OnRecoveryComplete.
		List<HMonster> monList = HMonsterData.FindUnit();
		for (int i = 0; i < monList.Count; i++) {
			monsterList[i].Set(monList[i].monsterId);
		}
		for (int i = 0; i < monList.Count; i++) {
			monsterList[i].OnRecoveryComplete();
		}
		// At stage 10 and below every slot gets DeActiveBM, change is off and noUse shows. At 11,
		// before the stage-12 tutorial, change is off in every branch and DeActiveBM runs only
		// when the third unit's remainingTime is -1 or less and the stage has no record. At 12
		// ActiveBM runs once the stage has a record.
		if(stageNumber <= 10) {
			for (int i = 0; i < monList.Count; i++) {
				monsterList[i].DeActiveBM();
			}
			changeButton.isEnabled = false;
			noUse.SetActive(true);
		} else if(stageNumber == 11) {
			if(HTutorialData.detail.finishedSt12 == false) {
				string monsterID = monsterList[2].monsterId;
				HMonster mon = HMonsterData.Find(monsterID);
				int remainTime = mon.remainingTime;
				if(remainTime > -1) {
					changeButton.isEnabled = false;
				} else {
					HStage hstage = HStageData.Find(stageID);
					if(hstage == null) {
						for (int i = 0; i < monList.Count; i++) {
							monsterList[i].DeActiveBM();
						}
						changeButton.isEnabled = false;
					} else {
						changeButton.isEnabled = false;
					}
				}
			} else {
				changeButton.isEnabled = true;
			}
		} else if(stageNumber == 12) {
			HStage st = HStageData.Find(stageID);
			if(st != null) {
				for (int i = 0; i < monList.Count; i++) {
					monsterList[i].ActiveBM();
				}
			}
			changeButton.isEnabled = true;
		} else {
			changeButton.isEnabled = true;
		}
			
		// Offline overrides every case above and disables change.
		if(!HUtil.Onlined) {
			offlineLabels.SetActive(true);
			changeButton.isEnabled = false;
		} else {
			offlineLabels.SetActive(false);
		}
	}
	
	private void ShowTarget() {
		// Turns on the sprite for each flag SetTarget raised, then lets the table lay out only the
		// visible ones.
		for(int i = 0 ; i < enemyDrawList.Count ; i++){
			if(enemyDrawList[i] == true) {
				targetSpriteList[i].SetActive(true);
			} else {
				targetSpriteList[i].SetActive(false);
			}
		}
		targetTable.Reposition();
	}
	
	private void DeactiveAllParts() {
		
		BackKeyManager.RemoveEventListener(BackPanelAnimation);
		// Scales go back to (0,0,1) so the next StartAnimation grows these parts from nothing
		// again; the panel is deactivated, not destroyed.
		Vector3 zeroScale = new Vector3(0f,0f,1f);
		targetWindow.transform.localScale = zeroScale;
		itemPanel.transform.localScale = zeroScale;
		startButton.transform.localScale = zeroScale;
		
		foreach(GameObject sprite in targetSpriteList) {
			sprite.SetActive(false);
		}
		
		item.SetActive(false);
		backButton.SetActive(false);
		if(starCount != 3) {
			starScoreBGList[starCount].transform.localScale = new Vector3(0f,0f,1f);
		}
		TopMenuButtonManager.instance.EnableButtons();
		// ResetPage is only called while the ranking's parent is active.
		if(ranking.transform.parent.gameObject.activeSelf) {
			ranking.GetComponent<ScrollViewPage>().ResetPage();
		}
		
		offlineLabels.SetActive(false);
		
		gameObject.SetActive(false);
	}
	
	void OnApplicationPause(bool isPause) {
		// On pause an open monster info panel stops its timer and clears refreshCalled. On resume
		// an open monster change panel refreshes itself; otherwise monsters are recovered on the
		// server and, on success, the info panel and unit slots are rebuilt the same way ShowItem
		// fills them.
		Panel_MonsterInfo panelInfo = SingletonMonoBehaviour<PanelController>.Instance.panelMonsterInfo.GetComponent<Panel_MonsterInfo>();
		if(isPause) {
			if(panelInfo.gameObject.activeSelf) {
				panelInfo.StopTimer();
				panelInfo.refreshCalled = false;
			}
		} else if(SingletonMonoBehaviour<PanelController>.Instance.panelMonsterChange.activeSelf) {
			Panel_MonsterChange.instance.RefreshBm();
		} else {
			Action<HResult> action = (result) => {
				if(result.successful) {
					if(panelInfo.gameObject.activeSelf) {
						panelInfo.Refresh();
					}
					
					List<HMonster> monList = HMonsterData.FindUnit();
					for (int i = 0; i < monList.Count; i++) {
						monsterList[i].Set(monList[i].monsterId);
					}
					for (int i = 0; i < monList.Count; i++) {
						monsterList[i].OnRecoveryComplete();
					}
				}
			};
			HMonsterData.RecoveryMonster(action);
		}
		
	}
	
	
}
