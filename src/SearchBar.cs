/*
 * Drives a search field for friend requests. Each change sends the text to Panel_FBRequest, and
 * every frame the localized placeholder prefix is hidden while the field is focused or holds text.
 * The X button clears the field and the results; ClosePanel clears it and scales the Container
 * child closed before DisableThis hides the bar.
 */
using UnityEngine;

public class SearchBar : MonoBehaviour {

	public UILabel label;
	public UILabel prefixLabel;
	public UIInput uiInput;
	public SubmitDelegate submitDele;
	public OnChangeDelegate onChangeDele;

	public void Set(){
		ShowPrefix();
		Clear();
	}

	//インプットを消す
	void Clear(){
		uiInput.value = null;
		label.text = string.Empty;
	}
		
	void Update(){
		if(uiInput.isSelected || uiInput.value.Length > 0){
			HidePrefix();
		}else{
			ShowPrefix();
		}
	}

	//検索インプットで文字入力された時
	public void OnChange(){
		Panel_FBRequest.instance.SetSearchResult(uiInput.value);
	}
		
	//検索ラベルにプレフィックスを書き込む
	void ShowPrefix(){
		prefixLabel.text = MasterData.Message.Find("Loc_Menu241");
	}

	void HidePrefix(){
		prefixLabel.text = string.Empty;
	}

	//バーを閉じるボタンが押された時
	public void OnXButtonClicked(){
		Clear();
		Panel_FBRequest.instance.ClearSearchResult();
	}

	//バーを閉じる時
	public void ClosePanel(){
		Clear();
		PanelController.Instance.ChangeScale(this.transform.FindChild("Container").gameObject, POPUP_STATE.CLOSE, 0f, "DisableThis", this.gameObject);
	}

	void DisableThis(){
		this.gameObject.SetActive(false);
	}
}
