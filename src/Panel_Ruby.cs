using UnityEngine;
using System.Collections.Generic;
using Teltetor.Payment;

/// <summary>
/// The ruby shop: one RubyContainer row per product of the store, in price order. A row opens
/// panel_buy_ruby to confirm. It scales with ignoretimescale, so it also opens in a paused game.
/// </summary>
public class Panel_Ruby : MonoBehaviour {

	public GameObject container;
	public GameObject blackBG;
	public UILabel titleLabel;

	public GameObject scrollContent;
	public GameObject containerGroup;
	public GameObject rubyContainerPrefab;

	public Panel_Buy_Ruby panel_buy_ruby;

	private List<RubyContainer> containerList = new List<RubyContainer>();

	public void Set(){
		// The back key does nothing until the panel has opened.
		BackKeyManager.AddEmpty();
		TweenAlpha.Begin(blackBG, 0.25f, 0.75f);
		titleLabel.text = MasterData.Message.Find("Loc_Menu51");

		container.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
		panel_buy_ruby.ChangeScale(container, 1, 0f, "ActiveContents", gameObject);
	}

	private void ActiveContents(){
		MakeContainers(StoreManager.instance.GetProducts());
		BackKeyManager.AddEventListener(ClosePanel);
		BackKeyManager.RemoveEmpty();
	}

	private void MakeContainers(List<PaymentItem> products){
		ClearContainers();
		for(int i=0; i<products.Count; i++){
			GameObject row = Instantiate(rubyContainerPrefab) as GameObject;
			row.transform.parent = containerGroup.transform;
			row.transform.localScale = Vector3.one;
			RubyContainer rubyContainer = row.GetComponent<RubyContainer>();
			rubyContainer.panel_ruby = this;
			rubyContainer.Set(products[i], i);
			containerList.Add(rubyContainer);
		}
		containerGroup.GetComponent<UIGrid>().Reposition();
		scrollContent.GetComponent<UIScrollView>().ResetPosition();
	}

	private void ClearContainers(){
		foreach(RubyContainer rubyContainer in containerList){
			Destroy(rubyContainer.gameObject);
		}
		containerList.Clear();
	}

	public void ClosePanel(){
		BackKeyManager.RemoveEventListener(ClosePanel);
		TweenAlpha.Begin(blackBG, 0.25f, 0f);
		panel_buy_ruby.ChangeScale(container, 0, 0f, "DisablePanel", gameObject);
	}

	private void DisablePanel(){
		ClearContainers();
		// The world map's top menu was disabled when the shop opened.
		if(TopMenuButtonManager.instance != null){
			TopMenuButtonManager.instance.EnableButtons();
		}
		gameObject.SetActive(false);
	}
}
