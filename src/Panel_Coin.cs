/*
 * Opens the coin shop popup. Start gathers the CoinContainer of each child of containerGroup in
 * child order, and once the opening scale calls ActiveContents, the scroll content is shown and
 * each entry gets its numbers. Closing scales the container down, and DisablePanel hides the
 * content and the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class Panel_Coin : MonoBehaviour {

	public GameObject container;
	public UILabel titleLabel;

	int animationDoneCount;

	public GameObject scrollContent;
	public GameObject containerGroup;

	List<CoinContainer> itemContainerList = new List<CoinContainer>();

	void Start(){
		for(int i=0; i<containerGroup.transform.childCount; i++){
			itemContainerList.Add(containerGroup.transform.GetChild(i).GetComponent<CoinContainer>());
		}
	}

	public void Set(){
		string title = "コインショップ";
		titleLabel.text = title;
		container.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
		PanelController.Instance.ChangeScale(container, POPUP_STATE.OPEN, 0f, "ActiveContents", this.gameObject);
	}

	public void ActiveContents(){
		scrollContent.SetActive(true);
		SetContents();
		container.GetComponent<BoxCollider>().enabled = false;
	}

	void SetContents() {
		int descCount = 0;
		int priceCount = 0;
		int idCount = 0;
		foreach(CoinContainer item in itemContainerList){
			descCount++;
			// Entries are numbered from 1 in child order, with the price rising 100 per step, e.g.
			// the third child gets "3", "300" and id "3".
			priceCount+=100;
			idCount++;
			item.Set(descCount.ToString(),priceCount.ToString(),idCount.ToString());
		}
	}
	
	public void ClosePanel(){
		container.GetComponent<BoxCollider>().enabled = true;
		PanelController.Instance.ChangeScale(container, POPUP_STATE.CLOSE, 0f, "DisablePanel", this.gameObject);
	}

	void DisablePanel(){
		scrollContent.SetActive(false);
		this.gameObject.SetActive(false);
	}
}
