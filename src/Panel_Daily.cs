/*
 * Runs a daily bonus roulette panel. Set reads HBonusData to decide whether a spin is allowed,
 * starts an asynchronous texture load, fixes the landing angle from the server slot and opens the
 * panel with a scale tween. The start button spins the board endlessly with iTween. The stop
 * button swaps that spin for an eased value tween that lands on the chosen slot, and when that
 * tween completes the prize is shown. A coroutine ticks a rotate sound whose gaps grow as the
 * angle shrinks, and the get button claims the reward through HBonusData.Receive before the panel
 * closes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DravaLin;

public class Panel_Daily : MonoBehaviour
{

	public GameObject container, blackBG;
	public Texture2D boardLucky, boardZombie, bgLucky, bgZombie;
	public UITexture bgTex, boardTex;
	public UISprite centerImage, niddle;
	public GameObject backButton;
	public GameObject whiteBox;
	public UILabel descLabel;

	public GameObject beam;
	public GameObject greyPanel;
	public GameObject prizeImage;


	public List<UISprite> itemSpriteList;
	/// <summary>
	/// Icon names copied from HBonusData.list in Set. SetTheme assigns them by index to
	/// itemSpriteList, so this list needs an entry for every sprite in that list.
	/// </summary>
	private List<string> itemNameList;


	public float maxSpeed;
	public float duration;
	public Transform board;
	public GameObject startButton;
	public GameObject stopButton, getButton;
	/// <summary>
	/// Final z angle in degrees that the stop tween eases to; currentAngle holds where that tween
	/// starts from.
	/// </summary>
	float toAngle;
	float currentAngle;
	public int slotNumber;
	public float borderAngle;
	public bool canUse = false;
	public bool isZombieMode = false;

	AssetLoader<Texture2D> loader;
	List<string> textureNameList;


	AudioClip boardRotateSound;
	AudioClip endSound;


	/// <summary>
	/// soundPlaying keeps the Play coroutine looping; soundDelay is added to its base 0.2 s gap and
	/// is recomputed by SetAngle on every tween step.
	/// </summary>
	bool soundPlaying = false;
	float soundDelay = 0f;


	int coinCount, rubyCount;

	public void Set()
	{
		BackKeyManager.AddEmpty();
		TopMenuButtonManager.instance.DisableButtons();
		// A spin is allowed only when the bonus is not yet received and it is the player's turn;
		// otherwise the panel opens greyed out with a message and no start button.
		if(!HBonusData.detail.Received && HBonusData.detail.isTurn) 
		{
			canUse = true;
		}
		else
		{
			canUse = false;
		}

		if(HBonusData.detail.Type == HBonusType.ZOMBIE)
		{
			isZombieMode = true;
		}
		else
		{
			isZombieMode = false;

		}

	    itemNameList = new List<string>();
		List<HBonusRoulette> list = HBonusData.list;
		Debug.Log(list.Count);
		for(int i = 0; i < list.Count; i++){
			itemNameList.Add(list[i].itemIcon);
			Debug.Log(list[i]);
		}


		// The load completes later through OnCompletedLoadTexture, which applies the theme, so
		// textures, sprites and sounds stay unset until then.
		loader = new AssetLoader<Texture2D>();
		
		textureNameList = new List<string>();
		textureNameList.Add("roulette_lucky_01");
		textureNameList.Add("roulette_zombie_01");
		textureNameList.Add("win_roulette_lucky_01");
		textureNameList.Add("win_roulette_zombie_01");
		loader.LoadStart(AssetType.UI, textureNameList, OnCompletedLoadTexture);
		// The server slot is one-based and slotNumber is zero-based: SlotNum 3 gives slotNumber 2,
		// which SetDestinationAngle turns into 90 degrees.
		slotNumber = HBonusData.detail.SlotNum - 1;
		Debug.Log ("slotNumber :" + HBonusData.detail.SlotNum);

		TweenAlpha.Begin(blackBG,0.25f,0.5f);
		SingletonMonoBehaviour<PanelController>.Instance.ChangeScale (container, 1, 0f, "ScaleChangeDone",this.gameObject);
		SetDestinationAngle();
		if(canUse)
		{
			whiteBox.SetActive(false);
			startButton.SetActive(true);
	
			greyPanel.SetActive(false);
		}
		else
		{
			greyPanel.SetActive(true);
			descLabel.text = MasterData.Message.Find("Loc_Menu214"); 
			whiteBox.SetActive(true);
			startButton.SetActive(false);
			prizeImage.SetActive(false);
			beam.SetActive(false);
			getButton.SetActive(false);
		}

	}

	public void ScaleChangeDone()
	{
		Debug.Log("scalechangedone");
		BackKeyManager.AddEventListener(ClosePanel);
		BackKeyManager.RemoveEmpty();
		backButton.SetActive(true);
	}

	void OnCompletedLoadTexture(AssetLoader<Texture2D> _loader)
	{
		loader = _loader;
		SetTheme();
	}

	void SetDestinationAngle()
	{
		// Eight 45 degree sectors: slotNumber 0 to 7 maps to 0 to 315 degrees, and SetPrize treats
		// any value outside 0 to 7 as an error.
		toAngle =slotNumber * 45;
	}

	void SetTheme()
	{
		if(isZombieMode)
		{
			bgTex.mainTexture = loader.assets["win_roulette_zombie_01"];
			boardTex.mainTexture = loader.assets["roulette_zombie_01"];
			boardRotateSound = AudioClips.Find("SE_UI_25");
			centerImage.spriteName = "roulette_zombie_02";
			niddle.spriteName = "roulette_zombie_03";

		}
		else
		{
			bgTex.mainTexture = loader.assets["win_roulette_lucky_01"];
			boardTex.mainTexture = loader.assets["roulette_lucky_01"];
			boardRotateSound = AudioClips.Find("SE_UI_24");
			centerImage.spriteName = "roulette_lucky_02";
			niddle.spriteName = "roulette_lucky_03";

		}

		endSound = AudioClips.Find("SE_UI_03");

		for(int i=0; i < itemSpriteList.Count; i++)
		{
			itemSpriteList[i].spriteName = itemNameList[i];
		}
	}

	void StartRot()
	{
		Hashtable hash = new Hashtable();
		// A huge negative z amount with a looping linear ease keeps the board turning until
		// OnStopButtonClicked calls iTween.Stop.
		hash.Add ("z", -9999999);
		hash.Add ("speed", maxSpeed);
		hash.Add ("looptype", iTween.LoopType.loop);
		hash.Add ("easetype", iTween.EaseType.linear); 
		hash.Add ("ignoretimescale", true);

		iTween.RotateBy(board.gameObject, hash);
	}

	void Stop()
	{
		Hashtable hash = new Hashtable();
		// The tween starts 25 degrees past the captured angle and eases down to toAngle. Example:
		// with the board at z 30, currentAngle is 1470, so the board runs from 1495 down to
		// toAngle, several turns that slow with easeOutCubic.
		hash.Add ("from", currentAngle+25);
		hash.Add ("to", toAngle);
		hash.Add ("time", duration);
		hash.Add ("easetype" , iTween.EaseType.easeOutCubic);
		hash.Add ("ignoretimescale",true);
		hash.Add ("onupdate", "SetAngle");
		hash.Add ("oncomplete","OnCompleteRotate");
		iTween.ValueTo(gameObject, hash);
	}

	void SetAngle(float val)
	{
		board.eulerAngles = new Vector3(0f,0f,val);
		// The extra tick delay is small at high angles and grows near the end: about 0.07 s at
		// 1495 degrees and 1 s at 100 degrees.
		soundDelay = 100f/val;
		
	}
	
	
	void OnCompleteRotate()
	{	
		// The endless RotateBy from StartRot was halted at the stop button; nothing keeps turning
		// the board after the eased stop.
		iTween.Stop(board.gameObject);
		// StopSound only clears the flag, so the Play loop exits after its current wait.
		StopSound();
		SetPrize();

		soundDelay = 0f;

		Debug.Log("complete");
	}

	public void OnStartButtonClicked()
	{
		
		Debug.Log("startClicked");
		BackKeyManager.AddEmpty();

		// Hiding the start button is the mark OnComplete later checks to know that a spin was
		// started.
		startButton.SetActive(false);
		stopButton.SetActive(true);
		backButton.SetActive(false);
		StartRot();
		PlaySound();
	}

	
	public void SetPrize()
	{

	   
		// An out-of-range slot plays a sound, shows an error message and restores the back button,
		// but shows no prize and no get button.
		if(slotNumber < 0 || slotNumber > 7) {
			//exception 
			Audio.PlaySE(AudioClips.Find("SE_UI_25"));
	
			whiteBox.SetActive(true);
			descLabel.text = MasterData.Message.Find("Loc_Menu201");
			backButton.SetActive(true);
			return;
		}

		Audio.PlaySE(endSound);
		string imgName = itemSpriteList[slotNumber].spriteName;
		prizeImage.GetComponent<UISprite>().spriteName = imgName;

        prizeImage.SetActive(true);
		whiteBox.SetActive(true);
		beam.SetActive(true);
		greyPanel.SetActive(true);

		coinCount = HBonusData.detail.Coin;
		rubyCount = HBonusData.detail.Ruby;

		string pre_r = MasterData.Message.Find("Loc_Menu143");
		string pre_c = MasterData.Message.Find("Loc_Menu144");

		string mes = MasterData.Message.Find(HBonusData.detail.MsgId);
		// The message placeholders receive, in order, the coin label, the coin count, the ruby
		// label and the ruby count.
		descLabel.text = string.Format(mes,pre_c,coinCount,pre_r,rubyCount);

		getButton.SetActive(true);
	}
	
	public void OnStopButtonClicked()
	{
		// Adding four full turns (1440 degrees) to the current z makes the eased stop travel a
		// long way down to toAngle instead of snapping to it.
		currentAngle = board.eulerAngles.z + 360*4;
		// The endless RotateBy from StartRot ends here, so only the eased stop turns the board.
		iTween.Stop(board.gameObject);
		Stop();
		Debug.Log("Onstop: " + currentAngle);
		stopButton.SetActive(false);
	}

	public void OnGetButtonClicked()
	{
		getButton.SetActive(false);
		// The get button stays hidden while the request runs and is shown again on failure, so the
		// player can retry.
		System.Action<HResult> completionHandler = delegate(HResult result) {
			if(result.successful){
				// If the server reports that the bonus was already received, a confirm panel opens
				// and this panel stays open.
				if(HBonusData.detail.Received){
					string title = MasterData.Message.Find("Loc_Menu47");
					string message = MasterData.Message.Find("Loc_Menu239");
					SingletonMonoBehaviour<PanelController>.Instance.OpenConfirmPanel(title, message, gameObject);
				}else{
					Ruby.instance.RefreshRuby();
					Coin.instance.RefreshCoin();

					// When both rewards are positive, only the coin effect plays a sound, so a
					// single sound is heard.
					if(coinCount > 0 && rubyCount >0)
					{
						Ruby.instance.MakeEffect();
						Coin.instance.MakeEffectAndSound();
					}
					else if(rubyCount > 0)
					{
						Ruby.instance.MakeEffectAndSound();
					}

					else if(coinCount > 0)
					{
						Coin.instance.MakeEffectAndSound();
					}

					ClosePanel();

				}
			}
			else{
				getButton.SetActive(true);
			}
		};
		HBonusData.Receive(completionHandler);
	}

	void PlaySound()
	{
		soundPlaying = true;
		StartCoroutine("Play");
	}

	IEnumerator Play()
	{
		while(soundPlaying)
		{
			Audio.PlaySE(boardRotateSound);
			// Each tick waits 0.2 s plus the latest soundDelay, so the ticks thin out as the board
			// slows.
			yield return new WaitForSeconds(0.2f + Mathf.Abs(soundDelay));
		}
	}

	void StopSound()
	{
		soundPlaying = false;
	}

	public void ClosePanel()
	{
		BackKeyManager.RemoveEventListener(ClosePanel);
		// Scales the container to zero; OnComplete runs when that tween ends.
		SingletonMonoBehaviour<PanelController>.Instance.ChangeScale (container, 0, 0f, "OnComplete",this.gameObject);
		TweenAlpha.Begin(blackBG,0.25f,0f);
	}

	void OnComplete()
	{
		TopMenuButtonManager.instance.EnableButtons();
		// This pairs with the AddEmpty from the start button; Set's was removed in ScaleChangeDone.
		if(canUse && !startButton.activeSelf)
		{
			BackKeyManager.RemoveEmpty();
		}
		this.gameObject.SetActive(false);
	}
}
