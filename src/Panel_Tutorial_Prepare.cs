/*
 * Runs guided steps 120, 121 and 130 on the prepare screen, with a character that slides up from
 * below. Set activates the step object, picks a target height and a dialog line, finds the step's
 * button, mask and black children, and moves the character with iTween. ShowButton reveals the
 * mask and button only when that move ends. Tuto120Action opens the monster info panel, then hides
 * the step, and once the character is back at its origin iTween calls Tuto121Action, which runs
 * step 121. ClosePanel hides the step, turns off the full-screen collider, removes the back-key
 * placeholder and deactivates the panel.
 */
using System.Collections;
using UnityEngine;


public class Panel_Tutorial_Prepare : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so it refers to the most recently awakened panel.
	/// </summary>
	public static Panel_Tutorial_Prepare instance;
	public GameObject tut120;
	public GameObject tut121;
	public GameObject tut130;
	public GameObject king;
	public GameObject colliderAll;
	public UILabel dialog;

	private Transform tutorial;
	private GameObject mask;
	private GameObject button;
	private GameObject black;
	private Vector3 kingDestination;
	/// <summary>
	/// The origin is fixed at (-212, -820); the destination is chosen per step in Set.
	/// </summary>
	private Vector3 kingOrigin;

	private void Awake()
	{
		Panel_Tutorial_Prepare.instance = this;
	}

	public void Set(int tutNum)
	{
		Debug.Log("TutoSEt");
		// Each Set call pushes one placeholder. WakeupMonsterFree and ClosePanel each remove one.
		BackKeyManager.AddEmpty();
		this.colliderAll.SetActive(true);
		this.kingOrigin = new Vector3(-212f, -820f, 0.0f);
		this.king.transform.localPosition = this.kingOrigin;
		this.kingDestination = Vector3.zero;
		// Steps 120 and 130 raise the character to y -400, and step 121 to y -510. Any other
		// number only logs, leaving tutorial as it was and the destination at zero.
		switch (tutNum)
		{
			case 120:
				this.kingDestination = new Vector3(-212f, -400f, 0.0f);
				this.tutorial = this.tut120.transform;
				this.tut120.SetActive(true);
				this.dialog.text = MasterData.Message.Find("Loc_Tutorial_BoostMonster1");
				break;
			case 121:
				this.kingDestination = new Vector3(-212f, -510f, 0.0f);
				this.tutorial = this.tut121.transform;
				this.tut121.SetActive(true);
				this.dialog.text = MasterData.Message.Find("Loc_Tutorial_BoostMonster2");
				break;
			case 130:
				this.kingDestination = new Vector3(-212f, -400f, 0.0f);
				this.tutorial = this.tut130.transform;
				this.tut130.SetActive(true);
				this.dialog.text = MasterData.Message.Find("Loc_Tutorial_BoostMonster3");
				break;
			default:
				Debug.Log("error: no match tutnum");
				break;
		}
		// Every step object needs children named button, mask and black.
		this.button = this.tutorial.FindChild("button").gameObject;
		this.mask = this.tutorial.FindChild("mask").gameObject;
		this.black = this.tutorial.FindChild("black").gameObject;
		this.StartAnim();
	}

	private void StartAnim()
	{
		this.black.SetActive(true);
		Hashtable args = new Hashtable();
		args.Add("position", this.kingDestination);
		// A one-second bouncing move that then calls ShowButton by name on this object.
		args.Add("time", 1);
		args.Add("islocal", true);
		args.Add("easetype", iTween.EaseType.easeOutBounce);
		args.Add("oncomplete", "ShowButton");
		args.Add("oncompletetarget", this.gameObject);
		iTween.MoveTo(this.king, args);
	}

	private void ShowButton()
	{
		Debug.Log("ShowButton");
		this.mask.SetActive(true);
		this.button.SetActive(true);
	}

	public void Tuto120Action()
	{
		Audio.PlaySE(AudioClips.Find("SE_UI_14"));
		GameObject panel = PanelController.Instance.panelMonsterInfo;
		panel.SetActive(true);
		MasterBoostMonster.Detail boostMonster = MasterData.BoostMonster.Find("BM_04");
		// Pairs the master entry BM_04 with the third monster (index 2) in the prepare list.
		MyMonster myMonster = Panel_Prepare.instance.monsterList[2];
		panel.GetComponent<Panel_MonsterInfo>().Set(boostMonster, myMonster, false);
		// Tuto121Action runs only after the character has returned, because it is passed as the
		// move's completion callback.
		this.HideTuto("Tuto121Action");
	}

	public void Tuto121Action()
	{
		Debug.Log("tuto121");
		this.Set(121);
	}

	public void Tuto130Action()
	{
		Debug.Log("tuto130");
		PanelController.Instance.panelMonsterChange.SetActive(true);
		Panel_MonsterChange.instance.Set();
		this.ClosePanel();
	}

	public void WakeupMonsterFree()
	{
		Debug.Log("getup");
		BackKeyManager.RemoveEmpty();
		// ClosePanel is handed over as the callback to run after the wake-up.
		Panel_MonsterInfo.instance.WakeupMonsterFree(new TutoDele(this.ClosePanel));
	}

	private void HideTuto(string nextMethodName)
	{
		this.tutorial.gameObject.SetActive(false);
		this.mask.SetActive(false);
		this.button.SetActive(false);
		this.black.SetActive(false);
		Hashtable args = new Hashtable();
		args.Add("position", this.kingOrigin);
		args.Add("islocal", true);
		args.Add("time", 0.5f);
		// A null name adds no callback, which ClosePanel uses to just send the character back.
		if (nextMethodName != null)
		{
			args.Add("oncomplete", nextMethodName);
			args.Add("oncompletetarget", this.gameObject);
		}
		iTween.MoveTo(this.king, args);
	}

	public void ClosePanel()
	{
		this.HideTuto(null);
		this.colliderAll.SetActive(false);
		BackKeyManager.RemoveEmpty();
		this.gameObject.SetActive(false);
	}
}
