/*
 * Shows one ruby pack in the shop. Set fills the amount and price from a PaymentItem and styles
 * the entry as either a sale or a normal offer; the button opens the buy panel or starts a
 * purchase through StoreManager.
 */
using UnityEngine;
using Teltetor.Payment;

public class RubyContainer : MonoBehaviour {

	public UILabel amountLabel;
	public UILabel priceLabel;
	public UILabel profitLabel;
	public UISprite bg;
	public UIButton button;
	public GameObject redLine;
	public GameObject iconPopular;
	public GameObject iconGoodValue;
	public GameObject iconSaleRibbon;
	public UILabel ribbonLabel;
	public UILabel salePercentLabel;

	public PaymentItem detail;
	public int itemNumber;
	bool isSaleMode;

	Vector3 rubyOriginalPos;
	Vector3 amountLabelOriginalPos;

	Transform rubyImgTransform;
	Transform amountLabelTransform;

	float saleRate;

	public Panel_Ruby panel_ruby;

	public void Set(PaymentItem _detail, int number){
		rubyImgTransform = this.transform.FindChild("image").gameObject.transform;
		// The image and amount label positions are captured here so the non-sale branch can put
		// them back after a sale shift.
		rubyOriginalPos = rubyImgTransform.localPosition;
		amountLabelTransform = amountLabel.gameObject.transform;
		amountLabelOriginalPos = amountLabelTransform.localPosition;
		detail = _detail;
		isSaleMode = detail.sale;
		itemNumber = number;
		saleRate = detail.saleRate;

		amountLabel.text = detail.amount.ToString();
		string price = detail.formattedPriceString;
		priceLabel.text = price;

		if(isSaleMode){
			string mes = string.Empty;
			string percent = string.Empty;
			switch(HShopData.saleType){
			// Increase shows the bonus amount and lowers the image and amount by 16 units; both
			// discount types show the rate and strike through the original price with the red
			// line.
			case HShopData.SaleType.Increase:	//単純に増量
				mes = MasterData.Message.Find("Loc_Menu219");
				percent = detail.bonusAmount.ToString();
				profitLabel.text = string.Empty;
				rubyImgTransform.localPosition = new Vector3(rubyOriginalPos.x, rubyOriginalPos.y-16f, 0f);
				amountLabelTransform.localPosition = new Vector3(amountLabelOriginalPos.x, amountLabelOriginalPos.y-16f, 0f);
				break;
			case HShopData.SaleType.DiscountType1:	//ディスカウント値下げ
				mes = MasterData.Message.Find("Loc_Menu248");
				percent = detail.saleRate.ToString();
				profitLabel.text = detail.originalProduct.formattedPriceString;
				redLine.SetActive(true);
				break;
			case HShopData.SaleType.DiscountType2:	//ディスカウント増量
				mes = MasterData.Message.Find("Loc_Menu248");
				percent = detail.saleRate.ToString();
				Debug.Log("original: "+detail.originalProduct.formattedPriceString);
				profitLabel.text = detail.originalProduct.formattedPriceString;
				redLine.SetActive(true);
				break;
			}
			Debug.Log("BonusAmount: "+percent);
			Debug.Log(mes);
			iconSaleRibbon.SetActive(true);
			// The message is filled with the value, then every occurrence of it is wrapped in NGUI
			// colour tags: "20" becomes "[ff0000]20[000000]", red inside black text.
			string mes2 = string.Format(mes, percent);
			mes2 = mes2.Replace(percent, "[ff0000]"+percent+"[000000]");
			mes2 = "[000000]"+mes2;
			ribbonLabel.text = mes2;
			bg.spriteName = "WIN_Shop_02c";
			button.normalSprite = "button_buy_03";
			priceLabel.color = Color.white;
		}else{
			rubyImgTransform.localPosition = rubyOriginalPos;
			amountLabelTransform.localPosition = amountLabelOriginalPos;
			priceLabel.color = Color.black;
			profitLabel.text = string.Empty;
			// Outside a sale the profit label shows the bonus through Loc_Menu217, or stays empty
			// when bonusAmount is 0.
			if(detail.bonusAmount != 0){
				profitLabel.text = string.Format(MasterData.Message.Find("Loc_Menu217"), detail.bonusAmount);
			}
			if(_detail.popular) iconPopular.SetActive(true);
			if(_detail.goodValue) iconGoodValue.SetActive(true);
		}
			
	}

	public void OpenBuyRubyPanel(){
		panel_ruby.panel_buy_ruby.gameObject.SetActive(true);
		panel_ruby.panel_buy_ruby.Set(this);
	}

	public void BuyRuby(){
		// The button stays disabled until OnCompleteBuy, so a purchase cannot be started twice
		// from this entry.
		button.isEnabled = false;
		StoreManager.instance.BuyRuby(this);
	}

	public void OnCompleteBuy(){
		button.isEnabled = true;
	}
}
