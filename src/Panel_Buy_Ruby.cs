/*
 * A ruby purchase confirm popup. Set stores the product id, fills the title, the product title and
 * the formatted price from a RubyContainer, and grows the container from half scale;
 * DisableCollider runs when that tween ends. BuyRuby turns off both buttons and hands the panel to
 * the store manager. Closing re-enables the buttons in DisablePanel once the shrink ends.
 */
using UnityEngine;
using System.Collections;

public class Panel_Buy_Ruby : MonoBehaviour {
	public UILabel titleLabel;
	public UILabel countLabel;
	public UILabel priceLabel;
	public UILabel descLabel;
	
	public GameObject container;
	public GameObject blackBG;
	
	public GameObject button_cancel;
	public GameObject button_ok;
	
	public string productID;
	
	public void Set( RubyContainer item ){
		TweenAlpha.Begin( blackBG , 0.25f , 0.75f );
		
		productID = item.detail.productId;
		
		string title  = MasterData.Message.Find( "Loc_Menu51" );
		titleLabel.text = title;
		
		countLabel.text = item.detail.title;
		priceLabel.text = item.detail.formattedPriceString;

		descLabel.text  = MasterData.Message.Find( "Loc_Menu119" );
		
		container.transform.localScale = new Vector3( 0.5f,0.5f,1);
		ChangeScale(container,1,0,"DisableCollider",gameObject );
	}
	
	private int animationDoneCount = 0;
	
	public void BuyRuby(){

		// The buttons come back on only in DisablePanel, so the same showing cannot start a second
		// purchase.
		button_ok.GetComponent<UIButton>().isEnabled = false;
		button_cancel.GetComponent<UIButton>().isEnabled = false;

		StoreManager.instance.BuyRuby( this );
	}

	public void DisableCollider(){
		container.GetComponent<BoxCollider>().enabled = false;
	}

	public void ClosePanel(){
		TweenAlpha.Begin( blackBG , 0.25f , 0.0f );
		
		container.GetComponent<BoxCollider>().enabled = true;
		ChangeScale(container,0,0,"DisablePanel",gameObject );
	}
	
	private void DisablePanel() {
		button_ok.GetComponent<UIButton>().isEnabled = true;
		button_cancel.GetComponent<UIButton>().isEnabled = true;
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// The same as PanelController.ChangeScale except that ignoretimescale is set, so the tween
	/// runs on real time and still plays when Time.timeScale is 0.
	/// </summary>
	public void ChangeScale( GameObject target,int scale,float delay,string onComplete , GameObject onCompleteTarget){
		Vector3 scaleVec = new Vector3(scale,scale,1);
		
		Hashtable hash = new Hashtable();
		hash.Add("scale",scaleVec);
		hash.Add("delay",delay);
		hash.Add("ignoretimescale",true);
		
		if(scale > 0)
		{
			hash.Add("time",0.5f);
			hash.Add("easetype",iTween.EaseType.easeOutElastic);
		}
		else{
			hash.Add("time",0.25f);
			hash.Add("easetype",iTween.EaseType.easeInExpo);
		}
		
		
		if (onComplete!=null) {
			hash.Add("oncomplete",onComplete);
			hash.Add("oncompletetarget",onCompleteTarget);
		}
		
		iTween.ScaleTo(target,hash);
	}
}
