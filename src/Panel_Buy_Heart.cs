/*
 * A heart-refill popup that stores itself as a static instance in Awake. Set shows the price from
 * the item cost data, starts the container at half scale and grows it. The back-key handler is
 * attached only when the grow tween ends, in ScaleUpComplete. RecoveryHeart passes the panel to
 * the store manager. ClosePanel shrinks the panel, and DisablePanel re-enables the top menu and
 * both buttons before deactivating.
 */
using UnityEngine;

public class Panel_Buy_Heart : MonoBehaviour {
	public static Panel_Buy_Heart instance;
	
	public UILabel priceLabel;
	public GameObject container;
	public GameObject blackBG;
	
	public GameObject buttonRequest;
	public GameObject buttonRecovery;
	
	void Awake(){
		instance = this;
	}
	
	public void Set(){
		
		BackKeyManager.AddEmpty();
		
		TweenAlpha.Begin( blackBG , 0.25f , 0.75f );
		priceLabel.text = MasterData.ItemCost.Find("Cost_HeartMax").cost.ToString();
		
		container.transform.localScale = new Vector3( 0.5f,0.5f,1);
		// The container's collider stays off while the panel is shown and is switched back on in
		// ClosePanel before the shrink.
		container.GetComponent<BoxCollider>().enabled = false;
		PanelController.Instance.ChangeScale(container,1,0,"ScaleUpComplete" , gameObject );
	}
	
	private void ScaleUpComplete(){
		BackKeyManager.AddEventListener(ClosePanel);
		BackKeyManager.RemoveEmpty();
	}
	
	public void RecoveryHeart(){
		StoreManager.instance.RecoveryHeart ( this );
	}
	
	public void ClosePanel(){
		
		BackKeyManager.RemoveEventListener(ClosePanel);

		TweenAlpha.Begin( blackBG , 0.25f , 0.0f );
		container.GetComponent<BoxCollider>().enabled = true;
		PanelController.Instance.ChangeScale(container,0,0,"DisablePanel" , gameObject );
	}

	private void DisablePanel(){
		TopMenuButtonManager.instance.EnableButtons();
		EnableButtons();
		gameObject.SetActive(false);
	}

	public void EnableButtons()
	{
		buttonRecovery.GetComponent<UIButton>().isEnabled = true;
		buttonRequest .GetComponent<UIButton>().isEnabled = true;
	}

	public void DisableButtons()
	{
		buttonRecovery.GetComponent<UIButton>().isEnabled = false;
		buttonRequest .GetComponent<UIButton>().isEnabled = false;
	}
}
