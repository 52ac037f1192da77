/*
 * Enables and disables the top menu's ruby and heart plus buttons; offline, Set hides them and the
 * enable and disable calls leave them untouched.
 */
using UnityEngine;

public class TopMenuButtonManager : MonoBehaviour {

	public static TopMenuButtonManager instance;

	public UIButton rubyPlusButton;
	public UIButton heartPlusButton;

	public GameObject saleIcon;

	void Awake(){
		instance = this;
	}

	public void Set(){
		if(!DravaLin.HUtil.Onlined){
			rubyPlusButton.gameObject.SetActive(false);
			heartPlusButton.gameObject.SetActive(false);
		}
	}

	public void EnableButtons(){
		if(!DravaLin.HUtil.Onlined) return;
		rubyPlusButton.isEnabled = true;
		// The heart button comes back only below 5 hearts, the same cap HeartManager uses.
		if(HeartManager.instance.heartCount < 5){
			heartPlusButton.isEnabled = true;
		}
	}

	public void DisableButtons(){
		if(!DravaLin.HUtil.Onlined) return;
		rubyPlusButton.isEnabled = false;
		heartPlusButton.isEnabled = false;
	}

	public void DisableHeartButton(){
		heartPlusButton.isEnabled = false;
	}

	//セールボタンが出現
	public void ActiveSaleIcon(){
		saleIcon.SetActive(true);
	}
}
