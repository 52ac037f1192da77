/*
 * Drives the settings panel. Set fills the volume sliders, the version text, the user code label
 * and the Facebook disconnect state, then scales the container up and picks a language code for
 * the help pages. Volume input is accepted only after the scale-up callback ScaleupDone runs,
 * which also swaps the back-key placeholder for ClosePanel. ClosePanel shrinks the container, and
 * its callback DisablePanel clears that flag and hides the object. The four Open methods build
 * help page addresses from the language code, so they depend on Set having run first.
 */
using DravaLin;
using System;
using System.Collections.Generic;
using UnityEngine;


public class Panel_Setting : MonoBehaviour
{
	public UISlider sliderSE;
	public UISlider sliderBGM;
	public GameObject blackBG;
	public UILabel version;
	public GameObject container;
	public UIButton fbDisconnetButton;
	public GameObject fbIcon;
	public UILabel userIDLabel;
	public List<UIButton> allButtonList;
	public GameObject serialButton;

	/// <summary>
	/// Set true by ScaleupDone and false by DisablePanel; every volume handler returns early while
	/// it is false, so input during the opening tween is ignored.
	/// </summary>
	private bool isScaleupDone;
	/// <summary>
	/// Locale segment for the help page addresses; it stays null until Set runs.
	/// </summary>
	private string languageCode;

	private void Start()
	{
		// Volume is written to Audio only when a drag ends, not on every step of the slider.
		this.sliderSE.onDragFinished += new UIProgressBar.OnDragFinished(this.OnDragFinished_SE);
		this.sliderBGM.onDragFinished += new UIProgressBar.OnDragFinished(this.OnDragFinished_BGM);
	}

	public void Set()
	{
		// A placeholder back-key entry is pushed while the panel grows; ScaleupDone registers
		// ClosePanel and then removes the placeholder.
		BackKeyManager.AddEmpty();
		// Buttons are only ever disabled here; nothing in this class enables them again on a later
		// online Set.
		if (!HUtil.Onlined)
			this.allButtonList.ForEach(item => item.isEnabled = false);
		if (HUserData.detail.inReview)
		{
			this.serialButton.SetActive(false);
		}
		else
		{
			this.serialButton.SetActive(true);
		}
		this.SetVersion();
		// The disconnect button is enabled only while logged in, but the icon and the button stay
		// visible either way.
		if (FacebookManager.IsLoggedIn)
			this.fbDisconnetButton.isEnabled = true;
		else
			this.fbDisconnetButton.isEnabled = false;
		this.fbIcon.SetActive(true);
		this.fbDisconnetButton.gameObject.SetActive(true);
		this.SetSEBar();
		this.SetBGMBar();
		TweenAlpha.Begin(this.blackBG, 0.25f, 0.75f);
		// The container starts at 0.1 scale; ChangeScale grows it to 1 and then calls ScaleupDone
		// by name on this object.
		this.container.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		PanelController.Instance.ChangeScale(this.container, 1, 0.0f, "ScaleupDone", this.gameObject);
		this.userIDLabel.text = MasterData.Message.Find("Loc_Menu128") + " " + HUserData.GetDispCode();
		// Chinese and ChineseSimplified both map to "ch_cn", the listed languages and any unlisted
		// one fall back to "en", and Thai gives "th".
		switch (Application.systemLanguage)
		{
			case SystemLanguage.Spanish:
				this.languageCode = "es";
				break;
			case SystemLanguage.Italian:
			case SystemLanguage.Russian:
			case SystemLanguage.Swedish:
			case SystemLanguage.Ukrainian:
			case SystemLanguage.Unknown:
				this.languageCode = "en";
				break;
			case SystemLanguage.Thai:
				this.languageCode = "th";
				break;
			case SystemLanguage.ChineseTraditional:
				this.languageCode = "ch_tw";
				break;
			case SystemLanguage.Chinese:
				this.languageCode = "ch_cn";
				break;
			case SystemLanguage.Japanese:
				this.languageCode = "jp";
				break;
			case SystemLanguage.Korean:
				this.languageCode = "ko";
				break;
			case SystemLanguage.ChineseSimplified:
				this.languageCode = "ch_cn";
				break;
			default:
				this.languageCode = "en";
				break;
		}
	}

	private void ScaleupDone()
	{
		// The collider is off while the panel is open; ClosePanel turns it back on before
		// shrinking.
		this.container.GetComponent<BoxCollider>().enabled = false;
		this.isScaleupDone = true;
		BackKeyManager.AddEventListener(new Action(this.ClosePanel));
		BackKeyManager.RemoveEmpty();
	}

	public void ClosePanel()
	{
		// The back-key handler is removed first, so ClosePanel cannot be reached through the back
		// key while the panel shrinks.
		BackKeyManager.RemoveEventListener(new Action(this.ClosePanel));
		TopMenuButtonManager.instance.EnableButtons();
		this.container.GetComponent<BoxCollider>().enabled = true;
		TweenAlpha.Begin(this.blackBG, 0.25f, 0.0f);
		PanelController.Instance.ChangeScale(this.container, 0, 0.0f, "DisablePanel", this.gameObject);
	}

	private void DisablePanel()
	{
		this.isScaleupDone = false;
		this.gameObject.SetActive(false);
	}

	private void SetSEBar()
	{
		float volume = Audio.GetVolume(Audio.Type.SE);
		this.sliderSE.value = volume;
	}

	private void SetBGMBar()
	{
		float volume = Audio.GetVolume(Audio.Type.BGM);
		this.sliderBGM.value = volume;
	}

	private void SetVersion()
	{
		this.version.text = "Ver " + HariboSettings.Version;
	}

	public void OnDragFinished_SE()
	{
		if (!this.isScaleupDone)
			return;
		Audio.SetVolume(Audio.Type.SE, this.sliderSE.value);
	}

	public void OnDragFinished_BGM()
	{
		if (!this.isScaleupDone)
			return;
		Audio.SetVolume(Audio.Type.BGM, this.sliderBGM.value);
	}

	public void ChangeValue_SE(float val)
	{
		// Sets both the slider and the stored volume; ignored until the panel has finished
		// opening.
		if (!this.isScaleupDone)
			return;
		this.sliderSE.value = val;
		Audio.SetVolume(Audio.Type.SE, val);
	}

	public void ChangeValue_BGM(float val)
	{
		if (!this.isScaleupDone)
			return;
		this.sliderBGM.value = val;
		Audio.SetVolume(Audio.Type.BGM, val);
	}

	public void OnClickDisconnectFB()
	{
		// Disabled to block repeated taps; neither outcome of the logout enables it again, only
		// the next Set does.
		this.fbDisconnetButton.isEnabled = false;
		Action<HResult> onDone = result =>
	   {
		   // A failed logout leaves everything as it is.
		   if (!result.successful)
			   return;
		   // After a successful logout the connect button on the Facebook connect panel reappears,
		   // the player's picture is reset, friend icons are removed and the map is refreshed.
		   PanelController.Instance.panelConnectFB.GetComponent<Panel_ConnectFB>().fbConnectButton.SetActive(true);
		   FacebookIcon.instance.SetMyFaceToDefault();
		   FacebookIcon.instance.DeleteFriendIcons();
		   Map_FB.instance.Set();
	   };
		FacebookManager.Logout(onDone);
	}

	public void OpenFAQ()
	{
		// Each address is the site root, then the language code from Set, then a fixed page path.
		string url = "http://www.gamesite.example/" + this.languageCode + "/boostbeast/faq.html";
		Application.OpenURL(url);
	}

	public void OpenHowToPlay()
	{
		string url = "http://www.gamesite.example/" + this.languageCode + "/boostbeast/play.html";
		Application.OpenURL(url);
	}

	public void OpenPrivacyPolicy()
	{
		string url = "http://www.gamesite.example/" + this.languageCode + "/boostbeast/PrivacyPolicy.html";
		Application.OpenURL(url);
	}

	public void OpenRules()
	{
		string url = "http://www.gamesite.example/" + this.languageCode + "/boostbeast/rules.html";
		Application.OpenURL(url);
	}
}
