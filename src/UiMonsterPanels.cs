using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The "ui" scene's boost monster panels: the monster's info (recovery for rubies, use), choosing the
/// three monsters taken into a stage, the prepare panel's tutorial guide and the monster list.
/// </summary>
public static class UiMonsterPanels
{
	public static GameObject BuildInfo(GameObject panels)
	{
		GameObject blackBG;
		GameObject container;
		GameObject panel = UiKit.Panel(panels, "Panel_MonsterInfo", out blackBG, out container);
		Panel_MonsterInfo info = panel.AddComponent<Panel_MonsterInfo>();
		info.blackBG = blackBG;
		info.BlackScreen = UiKit.Sprite(panel, "BlackScreen", "black").gameObject;
		info.BlackScreen.SetActive(false);
		info.nameLabel = UiKit.Label(container, "Name");
		info.detailLabel = UiKit.Label(container, "Detail");
		info.descLabel = UiKit.Label(container, "Desc");
		info.timeLabel = UiKit.Label(container, "Time");
		info.coinLabel = UiKit.Label(container, "Cost");
		info.monsterImage = UiKit.Sprite(container, "Image", "icon_BM_01");
		info.whiteEffect = UiKit.Sprite(container, "WhiteEffect", "white").gameObject;
		info.whiteEffect.SetActive(false);
		UIButton wakeup = UiKit.Button(container, "Wakeup", "button_wakeup", info, "WakeupMonster");
		UiKit.Sprite(wakeup.gameObject, "coin", "icon_coin");
		UiKit.Sprite(wakeup.gameObject, "ruby", "icon_ruby");
		info.wakeupButton = wakeup.gameObject;
		// The stage 11 tutorial's free wake-up goes through Panel_Tutorial_Prepare's own button.
		info.freeWakeupButton = UiKit.Button(container, "FreeWakeup", "button_wakeup_free").gameObject;
		info.freeWakeupButton.SetActive(false);
		info.useButton = UiKit.Button(container, "Use", "button_use", info, "ClosePanel").gameObject;
		UiKit.Button(container, "Close", "button_close", info, "ClosePanel");
		return panel;
	}

	public static GameObject BuildChange(GameObject panels)
	{
		GameObject blackBG;
		GameObject container;
		GameObject panel = UiKit.Panel(panels, "Panel_MonsterChange", out blackBG, out container);
		Panel_MonsterChange change = panel.AddComponent<Panel_MonsterChange>();
		change.blackBG = blackBG;
		change.container = container;
		change.bm3List = new List<MyMonster>();
		change.bm3NameLabelList = new List<UILabel>();
		change.bm3DescLabelList = new List<UILabel>();
		change.selectEffectList = new List<GameObject>();
		GameObject top3 = UiKit.Go(container, "Top3");
		// The three slots are named "1" to "3": a drag over one lights its select effect by that name.
		for (int i = 1; i <= 3; i++)
		{
			MyMonster slot = UiPrepare.BuildMonsterSlot(top3, i.ToString(), i, true);
			slot.canDrag = true;
			change.bm3List.Add(slot);
			change.bm3NameLabelList.Add(slot.monsterName_top3);
			change.bm3DescLabelList.Add(slot.monsterDesc_top3);
			GameObject effect = UiKit.Sprite(top3, "SelectEffect" + i, "effect_select").gameObject;
			effect.SetActive(false);
			change.selectEffectList.Add(effect);
		}
		GameObject all = UiKit.Go(container, "All");
		change.bmAllList = new List<MyMonster>();
		for (int i = 1; i <= 6; i++)
		{
			MyMonster slot = UiPrepare.BuildMonsterSlot(all, "Monster" + i, i, false);
			slot.canDrag = true;
			change.bmAllList.Add(slot);
		}
		// The monster under the finger while dragging: its frame, then the icon UICursor shows
		// (made while active, so UICursor wakes and takes the icons it is given).
		GameObject cursor = UiKit.Go(panels, "MonsterCursor");
		UiKit.Sprite(cursor, "Frame", "button_BM_ingame_ON");
		UiKit.Sprite(cursor, "Icon", "").gameObject.AddComponent<UICursor>();
		change.cursor = cursor;
		change.cursor.SetActive(false);
		UiKit.Button(container, "Close", "button_close", change, "ClosePanel");
		return panel;
	}

	public static GameObject BuildTutorialPrepare(GameObject panels)
	{
		GameObject panel = UiKit.Go(panels, "Panel_Tutorial_Prepare");
		panel.SetActive(false);
		Panel_Tutorial_Prepare tut = panel.AddComponent<Panel_Tutorial_Prepare>();
		tut.colliderAll = UiKit.Go(panel, "ColliderAll");
		tut.colliderAll.AddComponent<BoxCollider>();
		tut.king = UiKit.Sprite(panel, "King", "tutorial_king").gameObject;
		tut.dialog = UiKit.Label(tut.king, "Dialog");
		tut.tut120 = BuildTutorialStep(panel, "Tut120", tut, "Tuto120Action");
		// Step 121 is reached from step 120's Tuto121Action; its own button wakes the monster for free.
		tut.tut121 = BuildTutorialStep(panel, "Tut121", tut, "WakeupMonsterFree");
		tut.tut130 = BuildTutorialStep(panel, "Tut130", tut, "Tuto130Action");
		return panel;
	}

	static GameObject BuildTutorialStep(GameObject panel, string name, Panel_Tutorial_Prepare tut, string action)
	{
		GameObject step = UiKit.Go(panel, name);
		UiKit.Button(step, "button", "tutorial_button", tut, action).gameObject.SetActive(false);
		UiKit.Sprite(step, "mask", "tutorial_mask").gameObject.SetActive(false);
		UiKit.Sprite(step, "black", "black").gameObject.SetActive(false);
		step.SetActive(false);
		return step;
	}

	/// <summary>
	/// The monster list of the bottom menu: the boost monsters owned, each opening its info panel.
	/// </summary>
	public static GameObject BuildMonster(GameObject panels)
	{
		GameObject panel = UiPanels.BuildPropertyPanel(panels, "Panel_Monster", "Monsters");
		GameObject container = panel.GetComponent<PanelProperty>().container;
		Panel_Monster monster = panel.AddComponent<Panel_Monster>();
		monster.myMonsterImage = UiKit.Sprite(container, "Image", "icon_BM_01");
		monster.labelName = UiKit.Label(container, "Name");
		monster.labelHp = UiKit.Label(container, "Hp");
		monster.labelPower = UiKit.Label(container, "Power");
		monster.labelBio = UiKit.Label(container, "Bio");
		GameObject list = UiKit.Go(container, "List");
		for (int i = 1; i <= 6; i++)
		{
			UiPrepare.BuildMonsterSlot(list, "Monster" + i, i, false);
		}
		return panel;
	}

	/// <summary>
	/// Opens the monster list with each owned monster set in its slot.
	/// </summary>
	public static void OpenMonster()
	{
		GameObject panel = UiPanels.panelMonster;
		panel.SetActive(true);
		panel.GetComponent<PanelProperty>().Open();
		MyMonster[] slots = panel.GetComponentsInChildren<MyMonster>();
		for (int i = 0; i < slots.Length && i < MasterData.BoostMonster.details.Length; i++)
		{
			slots[i].Set(MasterData.BoostMonster.details[i].id);
			slots[i].OnRecoveryComplete();
		}
	}
}
