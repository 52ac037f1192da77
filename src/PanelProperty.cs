/*
 * A reusable popup behaviour. Open dims the background, pops the container in and registers Close
 * with the back key. Close undoes all of this, and DisableSelf deactivates the object once the
 * shrink tween ends. CloseOnly plays the same hide animation but leaves the object active and the
 * back-key listener registered.
 */
using UnityEngine;

public class PanelProperty : MonoBehaviour {
	
	public GameObject container;
	public GameObject blackBG;
	
	public void Active(){
		gameObject.SetActive(true);
	}
	
	public void DeActive(){
		gameObject.SetActive(false);
	}
	
	public void Open(){
		
		BackKeyManager.AddEmpty();
		
		TopMenuButtonManager.instance.DisableButtons();
		TweenAlpha.Begin( blackBG , 0.5f , 0.5f );
		PanelController.Instance.ChangeScale(container,1,0,null,null);
		
		BackKeyManager.AddEventListener( Close );
		BackKeyManager.RemoveEmpty();
	}
	
	public void Close(){
		BackKeyManager.RemoveEventListener( Close );
		
		TopMenuButtonManager.instance.EnableButtons();
		TweenAlpha.Begin( blackBG , 0.25f , 0 );
		PanelController.Instance.ChangeScale( container , 0 , 0 , "DisableSelf" , gameObject );
	}
	
	public void CloseOnly(){
		TopMenuButtonManager.instance.EnableButtons();
		TweenAlpha.Begin( blackBG , 0.25f , 0 );
		PanelController.Instance.ChangeScale( container , 0 , 0 , null , null );
	}
	
	/// <summary>
	/// Named as the oncomplete message in Close; it can be private because it is called by name.
	/// </summary>
	private void DisableSelf(){
		gameObject.SetActive( false );
	}
}
