/*
 * Shows a three-page start tutorial using two image slots that cross-fade. Set loads three
 * textures through an AssetLoader, and only the completion callback fills the images and labels
 * and scales the panel up; the scale-up callback enables touch. ShowNext fades between the slots,
 * puts the third picture into image1 while it is hidden, and re-enables touch after a delay. The
 * third tap closes the panel, and OnComplete opens the daily panel when the bonus turn flag is set
 * before hiding this one.
 */
using DravaLin;
using System.Collections.Generic;
using System;
using UnityEngine;


public class Panel_StartTut : MonoBehaviour
{
	public GameObject container;
	public GameObject blackBG;
	public UILabel title;
	public UILabel desc;
	public UITexture image1;
	public UITexture image2;
	public float fadeDuration;

	/// <summary>
	/// Current page from 1 to 3. Set does not reset it, so reopening the same instance resumes at
	/// the last page.
	/// </summary>
	private int page = 1;
	/// <summary>
	/// False during loading and fades; ShowNext ignores taps until EnableTouch runs.
	/// </summary>
	private bool canTouch;
	private int gateNumber;
	private AssetLoader<Texture2D> loader;
	/// <summary>
	/// The order matters: SetTexture reads index number - 1, so page number 3 reads art_start_3.
	/// </summary>
	private List<string> textureNameList;

	public void Set()
	{
		this.canTouch = false;
		this.loader = new AssetLoader<Texture2D>();
		this.textureNameList = new List<string>();
		this.textureNameList.Add("art_start_1");
		this.textureNameList.Add("art_start_2");
		this.textureNameList.Add("art_start_3");
		this.loader.LoadStart(AssetType.UI, this.textureNameList, new Action<AssetLoader<Texture2D>>(this.OnCompletedLoadTexture));
	}

	private void OnCompletedLoadTexture(AssetLoader<Texture2D> _loader)
	{
		this.loader = _loader;
		this.SetTexture(this.image1, 1);
		this.SetTexture(this.image2, 2);
		this.SetLabels(1);
		Audio.PlaySE(AudioClips.Find("SE_UI_14"));
		TweenAlpha.Begin(this.blackBG, 0.25f, 0.5f);
		PanelController.Instance.ChangeScale(this.container, 1, 0.0f, "EnableTouch", this.gameObject);
	}

	public void ClosePanel()
	{
		Audio.PlaySE(AudioClips.Find("SE_UI_15"));
		PanelController.Instance.ChangeScale(this.container, 0, 0.0f, "OnComplete", this.gameObject);
		TweenAlpha.Begin(this.blackBG, 0.25f, 0.0f);
	}

	public void OnComplete()
	{
		if (HBonusData.detail.isTurn)
		{
			GameObject panel = PanelController.Instance.panelDaily;
			panel.SetActive(true);
			panel.GetComponent<Panel_Daily>().backButton.SetActive(false);
			panel.GetComponent<Panel_Daily>().Set();
		}
		this.gameObject.SetActive(false);
	}

	public void SetTexture(UITexture img, int number)
	{
		// The number is 1-based: 1 reads art_start_1 and 2 reads art_start_2.
		string key = this.textureNameList[number - 1];
		img.mainTexture = this.loader.assets[key];
	}

	private void SetLabels(int num)
	{
		string key1 = "Loc_StoryStar_" + num.ToString();
		string key2 = "Loc_StoryStarDesc_" + num.ToString();
		this.title.text = MasterData.Message.Find(key1);
		this.desc.text = MasterData.Message.Find(key2);
	}

	public void ShowNext()
	{
		if (!this.canTouch)
			return;
		Debug.Log("next");
		Audio.PlaySE(AudioClips.Find("SE_UI_01"));
		// With fadeDuration 0.5, image1 gets its new texture at 0.6 s and touch returns at 0.7 s,
		// after the fade has finished.
		switch (this.page)
		{
			case 1:
				this.canTouch = false;
				TweenAlpha.Begin(this.image1.gameObject, this.fadeDuration, 0.0f);
				TweenAlpha.Begin(this.image2.gameObject, this.fadeDuration, 1f);
				// image1 is fully faded out by then, so the swap is not seen; page 2 fades image1
				// back in, showing picture 3.
				this.Invoke("SetTexture1to3", this.fadeDuration + 0.1f);
				this.Invoke("EnableTouch", this.fadeDuration + 0.2f);
				this.SetLabels(2);
				++this.page;
				break;
			case 2:
				this.canTouch = false;
				TweenAlpha.Begin(this.image2.gameObject, this.fadeDuration, 0.0f);
				TweenAlpha.Begin(this.image1.gameObject, this.fadeDuration, 1f);
				this.Invoke("EnableTouch", this.fadeDuration + 0.2f);
				this.SetLabels(3);
				++this.page;
				break;
			// The last tap closes the panel; canTouch stays true.
			case 3:
				this.ClosePanel();
				break;
		}
	}

	private void SetTexture1to3()
	{
		this.SetTexture(this.image1, 3);
	}

	private void EnableTouch()
	{
		this.canTouch = true;
	}
}
