using UnityEngine;
using System;
using System.Collections.Generic;
using DravaLin;
using Teltetor.Payment;

/// <summary>
/// The shop: buys rubies through the in-app payment and full hearts with rubies. The payment and
/// its product list are kept for the whole run, whichever scene's StoreManager asks.
/// </summary>
public class StoreManager : MonoBehaviour {

	public static StoreManager instance;

	private static IAppPayment payment;
	private static bool productsReady;

	void Awake(){
		instance = this;
		if(payment == null){
			// The billing master must be loaded before the product list is first read.
			if(HBillingItemData.list == null){
				HBillingItemData.Initialize(MasterData.Load<List<HJsonWrapperBillingItem>>("BillingItem"));
			}
			payment = new InAppPayment();
			payment.Initialize(OnCompletedInitialize);
		}
	}

	/// <summary>
	/// A purchase charged by the store but not yet reported to the game server is sent again once
	/// the product list is in.
	/// </summary>
	static void OnCompletedInitialize(){
		productsReady = true;
		if(PlayerPrefs.HasKey(InAppPayment.RequestDataPlayerPrefsKey) && HUserData.detail != null){
			payment.Recovery(() => {
				if(Ruby.instance != null){
					Ruby.instance.RefreshRuby();
				}
			});
		}
	}

	/// <summary>
	/// The shop's products in price order; empty until the store has answered.
	/// </summary>
	public List<PaymentItem> GetProducts(){
		if(!productsReady){
			return new List<PaymentItem>();
		}
		return payment.GetAllProducts();
	}

	public void BuyRuby(RubyContainer item){
		Purchase(item.detail.productId, item.OnCompleteBuy);
	}

	/// <summary>
	/// The confirm panel closes whatever the answer, which enables its buttons again.
	/// </summary>
	public void BuyRuby(Panel_Buy_Ruby panel){
		Purchase(panel.productID, panel.ClosePanel);
	}

	void Purchase(string productId, Action onFinished){
		if(!productsReady || payment.GetProductDetail(productId) == null){
			Debug.LogWarning("[StoreManager] product not available:" + productId);
			Common.Dialog.ShowSubmitOnly(string.Empty, "Payment Error", null);
			onFinished();
			return;
		}
		payment.PurchaseProduct(productId, (PaymentResult result) => {
			Debug.Log(result);
			if(result.IsSuccessful){
				// The server has already set the new ruby count.
				FacebookManager.LogPurchase((float)result.Product.original.priceInLocalCurrency, result.Product.original.isoCurrencySymbol, productId);
				if(Ruby.instance != null){
					Ruby.instance.RefreshRuby();
					Ruby.instance.MakeEffectAndSound();
				}
			}else if(result.ResultCode != PaymentResultCode.Canceled){
				Common.Dialog.ShowSubmitOnly(string.Empty, "Payment Error", null);
			}
			onFinished();
		});
	}

	/// <summary>
	/// Fills the hearts for rubies. Short of rubies, the panel closes and the lack-of-rubies dialog
	/// offers the shop.
	/// </summary>
	public void RecoveryHeart(Panel_Buy_Heart panel){
		int cost = MasterData.ItemCost.Find("Cost_HeartMax").cost;
		if(HUserData.detail.ruby < cost){
			panel.ClosePanel();
			Common.DialogLackOfJewel.Show(PanelController.Instance.OpenShopPanel, null, null);
			return;
		}
		panel.DisableButtons();
		HUserData.UseItemHeart((HResult result) => {
			if(result.successful){
				FacebookManager.HeartRecovery(Currency.Jewel, cost);
				if(Ruby.instance != null){
					Ruby.instance.RefreshRuby();
				}
				if(HeartManager.instance != null){
					HeartManager.instance.Refresh();
				}
				panel.ClosePanel();
			}else{
				panel.EnableButtons();
			}
		});
	}
}
