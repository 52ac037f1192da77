/*
 * Shows the coin purchase confirmation for one CoinContainer. Set dims the background, fills the
 * title, count, price and question labels, and scales the container open from half size;
 * ClosePanel undims, re-enables the collider and scales it closed, after which DisablePanel
 * deactivates the panel.
 */
using UnityEngine;

public class Panel_Buy_Coin : MonoBehaviour {
	public UILabel titleLabel;
	public UILabel countLabel;
	public UILabel priceLabel;
	public UILabel descLabel;
	
	public GameObject container;
	public GameObject blackBG;
	
	public GameObject button_cancel;
	public GameObject button_ok;
	
	int animationDoneCount;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void Set(CoinContainer item){
		TweenAlpha.Begin(blackBG,0.25f, 0.75f);
		
		string price = item.price;
		// The item's description is used as the coin count, so desc "3" shows "3 個".
		string count = item.desc + " 個";
		
		string buyitem = "コイン";
		string title = "コインショップ";
		
		titleLabel.text = title;
		countLabel.text	= count;
		
		priceLabel.text	= price;
		descLabel.text 	= buyitem + "を購入しますか？";
		
		container.transform.localScale = new Vector3(0.5f,0.5f,1f);
		container.GetComponent<BoxCollider>().enabled = false;
		
		PanelController.Instance.ChangeScale(container, POPUP_STATE.OPEN, 0f, null, this.gameObject);
	}
	
	public void ActiveButtons(){
	}
	
	public void ButtonAnimationDone(){
		animationDoneCount++;
		// Acts only on every second call, then resets the counter.
		if(animationDoneCount >= 2){
			animationDoneCount = 0;
			container.GetComponent<BoxCollider>().enabled = false;
		}
	}
	
	public void ClosePanel(){	
		TweenAlpha.Begin(blackBG,0.25f, 0f);
		container.GetComponent<BoxCollider>().enabled = true;
		// DisablePanel is passed by name, so this string must follow any rename.
		PanelController.Instance.ChangeScale(container, POPUP_STATE.CLOSE, 0f, "DisablePanel", this.gameObject);
	}
	
	void DisablePanel(){
		this.gameObject.SetActive(false);
	}
}
