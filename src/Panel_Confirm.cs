/*
 * A modal title-and-message popup, opened through PanelController.OpenConfirmPanel. Set disables
 * the top menu if it exists, dims the background and pops the container in. ScaleupDone then turns
 * off the collider and registers ClosePanel with the back key. ClosePanel reverses these steps.
 * DisablePanel, run when the shrink ends, sends ClosePanel to the optional panel passed to Set,
 * re-enables the top menu and deactivates.
 */
using UnityEngine;
using System.Collections;

public class Panel_Confirm : MonoBehaviour {
	public UILabel titleLabel;
	public UILabel descLabel;
	public GameObject blackBG;
	
	public GameObject container;
	private GameObject panelWannaClose;
	
	public void Set( string title , string desc , GameObject _panelWannaClose ){
		
		BackKeyManager.AddEmpty();
		
		container.GetComponent<BoxCollider>().enabled = true;
		
		panelWannaClose = _panelWannaClose;
		
		// The null check lets the confirm open in scenes that have no top menu manager.
		if ( TopMenuButtonManager.instance != null )
			TopMenuButtonManager.instance.DisableButtons();
		
		TweenAlpha.Begin( blackBG , 0.25f , 0.75f );
		
		titleLabel.text = title;
		descLabel.text  = desc;
		
		ChangeScale(container,1,0,"ScaleupDone",gameObject );
	}
	
	private void ScaleupDone(){
		container.GetComponent<BoxCollider>().enabled = false;
		
		BackKeyManager.AddEventListener(ClosePanel);
		BackKeyManager.RemoveEmpty();
	}
	
	public void ClosePanel(){
		
		BackKeyManager.RemoveEventListener(ClosePanel);
		
		container.GetComponent<BoxCollider>().enabled = true;
		TweenAlpha.Begin( blackBG , 0.25f , 0.0f );
		ChangeScale(container,0,0,"DisablePanel",gameObject );
	}
	
	private void DisablePanel() {
		
		// This chains the closing: the caller's panel starts closing only after this one has
		// finished shrinking.
		if ( panelWannaClose != null ){
			panelWannaClose.SendMessage("ClosePanel");
		}
		
		if ( TopMenuButtonManager.instance != null )
			TopMenuButtonManager.instance.EnableButtons();
		
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// A copy of the shared ChangeScale with ignoretimescale, so it still animates while the game's
	/// time scale is 0.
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
