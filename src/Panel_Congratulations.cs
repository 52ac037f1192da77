/*
 * A three-page story popup. Set builds three texture names from gateNumber + 1, or for the last
 * area the first area picture followed by two END pictures, and loads them asynchronously; the
 * panel pops in only after loading completes. ShowNext moves through the pages, crossfading
 * between image1 and image2 and swapping image1 to the third picture while it is hidden. canTouch
 * blocks taps during loading and fades. Closing opens the review panel and deactivates the popup.
 */
using UnityEngine;

public class Panel_Congratulations : MonoBehaviour {
	public GameObject container;
	public GameObject blackBG;

	public UILabel desc;

	public UITexture image1;
	public UITexture image2;

	public float fadeDuration;


	/// <summary>
	/// Stays false until the grow tween or an Invoke calls EnableTouch; ShowNext ignores taps while
	/// it is false.
	/// </summary>
	private bool canTouch = false;
	private int gateNumber;
	private bool isLastArea;
	
	/// <summary>
	/// Set resets this to 1. On page 3 the next tap closes the panel instead of advancing.
	/// </summary>
	private int page = 1;
	
	private AssetLoader< Texture2D > loader;
	
	private System.Collections.Generic.List<string> textureNameList;
	  
	public void Set( int _gateNumber, bool _isLastArea ){
		Audio.PlaySE(AudioClips.Find("SE_P_24a"));
		canTouch = false;
		page = 1;
		isLastArea = _isLastArea;
		gateNumber = _gateNumber;

		loader = new AssetLoader<Texture2D>();
		textureNameList = new System.Collections.Generic.List<string>();
		if(!isLastArea)
		{
			// For example, gateNumber 2 gives art_story_area3_1, _2 and _3, and SetDesc then reads
			// Loc_Story3_1 to Loc_Story3_3.
			textureNameList.Add("art_story_area" + (gateNumber+1).ToString() + "_1");
			textureNameList.Add("art_story_area" + (gateNumber+1).ToString() + "_2");
			textureNameList.Add("art_story_area" + (gateNumber+1).ToString() + "_3");
		}
		else
		{
			textureNameList.Add("art_story_area" + (gateNumber+1).ToString() + "_1");
			textureNameList.Add("art_story_areaEND_1");
			textureNameList.Add("art_story_areaEND_2");
		}
		loader.LoadStart(AssetType.UI, textureNameList, OnCompletedLoadTexture );
	}

	private void OnCompletedLoadTexture( AssetLoader< Texture2D > _loader ){
		// Keeps the loader that was returned; SetTexture reads its assets by name, so it only
		// works from here on.
		loader = _loader;
		if(!isLastArea)
		{
			SetTexture(image1,1);
			SetTexture(image2,2);
			SetDesc(1);
			
			TweenAlpha.Begin(blackBG,0.25f,0.5f);
			PanelController.Instance.ChangeScale(container,1,0,"EnableTouch" , gameObject );
		}
		else
		{
			SetTexture(image1,1);
			SetTexture_Last(image2,2);
			// In the last area page 1 still shows Loc_Story<n>_1; pages 2 and 3 switch to
			// Loc_StoryEND_1 and Loc_StoryEND_2 through SetDesc_Last.
			SetDesc(1);
			
			TweenAlpha.Begin(blackBG,0.25f,0.5f);
			PanelController.Instance.ChangeScale(container,1,0,"EnableTouch" , gameObject );
		}
	}	
	
	public void ClosePanel(){
		PanelController.Instance.ChangeScale(container,0,0,"OnComplete" , gameObject );
		TweenAlpha.Begin(blackBG,0.25f,0);
	}
	
	public void OnComplete(){
		PanelController.Instance.OpenReviewPanel();
		gameObject.SetActive(false);
	}
	
	public void SetTexture( UITexture img ,int number ){
		// number is a one-based index into textureNameList, from 1 to 3.
		string name = textureNameList[ number - 1 ];
		img.mainTexture = loader.assets[ name ];
	}
	
	public void SetTexture_Last( UITexture img ,int number ){
		string name = textureNameList[ number - 1 ];
		img.mainTexture = loader.assets[ name ];
	}
	
	private void SetDesc(int num){
		string text = "Loc_Story" + (gateNumber+1).ToString() + "_" + num.ToString();
		desc.text = MasterData.Message.Find(text);
	}
	
	private void SetDesc_Last(int num){
		string text = "Loc_StoryEND_" + num.ToString();
		desc.text = MasterData.Message.Find(text);
	}
	
	public void ShowNext(){
		
		if ( ! canTouch )
			return;
		
		Audio.PlaySE(AudioClips.Find("SE_UI_01"));
		Debug.Log("next");
		
		if(!isLastArea)
		{
			switch(page)
			{
			case 1:
				canTouch = false;
				
				TweenAlpha.Begin( image1.gameObject , fadeDuration , 0 );
				TweenAlpha.Begin( image2.gameObject , fadeDuration , 1 );
				
				// image1 is fully faded out at fadeDuration, so its texture becomes the third
				// picture 0.1 s later while it is invisible, and taps return 0.1 s after that.
				// Page 2 then fades image1 back in showing that picture.
				Invoke( "SetTexture1to3" , fadeDuration + 0.1f );
				Invoke( "EnableTouch" , fadeDuration + 0.2f );
				
				SetDesc(2);
				page ++;
				break;
				
			case 2:
				canTouch = false;
				
				TweenAlpha.Begin( image2.gameObject , fadeDuration , 0 );
				TweenAlpha.Begin( image1.gameObject , fadeDuration , 1 );
				
				Invoke( "EnableTouch" , fadeDuration + 0.2f );
				SetDesc(3);
				page ++;
				break;
				
			case 3:
				ClosePanel ();
				
				break;
			}
		}
		else
		{
			switch(page)
			{
			case 1:
				canTouch = false;
				
				TweenAlpha.Begin( image1.gameObject , fadeDuration , 0 );
				TweenAlpha.Begin( image2.gameObject , fadeDuration , 1 );
				
				Invoke( "SetTextrue1to3_Last" , fadeDuration + 0.1f );
				Invoke( "EnableTouch" , fadeDuration + 0.2f );
				
				SetDesc_Last(1);
				page ++;
				break;
				
			case 2:
				canTouch = false;
				
				TweenAlpha.Begin( image2.gameObject , fadeDuration , 0 );
				TweenAlpha.Begin( image1.gameObject , fadeDuration , 1 );
				
				Invoke( "EnableTouch" , fadeDuration + 0.2f );
				
				SetDesc_Last(2);
				page ++;
				break;
				
			case 3:
				ClosePanel ();
				
				break;
			}
		}
	}
	
	private void SetTexture1to3(){
		SetTexture( image1 , 3 );
	}
	
	private void SetTextrue1to3_Last(){
		SetTexture_Last( image1 , 3 );
	}
	
	private void EnableTouch(){
		canTouch = true;
	}
}
