/*
 * Wraps the Unibiller billing plugin for in-app purchases. Initialize subscribes to Unibiller's
 * events and starts it. OnBillerReady wraps the store's items as PaymentItem entries.
 * GetAllProducts merges master data into them once, drops disabled entries and sorts by amount.
 * PurchaseProduct starts a purchase, guarded by the shared progress state. OnPurchased passes the
 * receipt to UpdatePaymentStatus, which posts it to the game server and saves the request in
 * encrypted PlayerPrefs so that Recovery can resend it if no success response arrives.
 * InAppPaymentProduct is a separate read-only wrapper around one PurchasableItem.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

namespace Teltetor.Payment
{

	/// <summary>
	/// アプリ内課金
	/// </summary>
	public class InAppPayment : IAppPayment
	{

		/// <summary>
		/// 購入リクエストの情報保存キー
		/// </summary>
		public const string RequestDataPlayerPrefsKey = "requestData";

		/// <summary>
		/// UnityDebug
		/// </summary>
		private const string PlatformUnityDebug = "UnityDebug";
		/// <summary>
		/// iTunes
		/// </summary>
		private const string PlatformiTunes = "iTunes";
		/// <summary>
		/// Google
		/// </summary>
		private const string PlatformGoogle = "Google";
		/// <summary>
		/// Amazon
		/// </summary>
		private const string PlatformAmazon = "Amazon";
		/// <summary>
		/// 不完全なレシート
		/// </summary>
		private const string IncompleteReceipt = "IncompletReceipt";

		private const string dummyReceipt = "MIIT2AYJKoZIhvcNAQcCoIITyTCCE8UCAQExCzAJBgUrDgMCGgUAMIIDiQYJKoZIhvcNAQcBoIIDegSCA3YxggNyMAoCAQgCAQEEAhYAMAoCARQCAQEEAgwAMAsCAQECAQEEAwIBADALAgELAgEBBAMCAQAwCwIBDgIBAQQDAgFWMAsCAQ8CAQEEAwIBADALAgEQAgEBBAMCAQAwCwIBGQIBAQQDAgEDMAwCAQoCAQEEBBYCNCswDQIBDQIBAQQFAgMBOOcwDQIBEwIBAQQFDAMxLjAwDgIBCQIBAQQGAgRQMjMxMBACAQMCAQEECAwGMC4xMC4wMBgCAQQCAQIEEEYEusFM9EKh4k3biW8KxggwGwIBAAIBAQQTDBFQcm9kdWN0aW9uU2FuZGJveDAcAgEFAgEBBBTHifFx23KkXKljB2Bt6Iz9Dg1K8zAeAgEMAgEBBBYWFDIwMTUtMDMtMDZUMDc6MTA6MzZaMB4CARICAQEEFhYUMjAxMy0wOC0wMVQwNzowMDowMFowJAIBAgIBAQQcDBpqcC5uZS5ta2IuZ2FtZXMuQk9PU1RCRUFTVDBGAgEHAgEBBD5Olb4LsJXNKWdilTzusa/+VZ/f8B6vnhvCZLYMrHUomWw7+4jjUR4Y6RHfLWPP5hPXUZY9LSxIOsy1tl+B5TBMAgEGAgEBBEShdnOAunXd9IHMKkX3Ukg43AspnLhg/M6J8aXu8k3gF49SNQ1+vVaX8YYI9oe/S7QN2pvnhrckcvNvUH0uCc+cyo00ajCCAWkCARECAQEEggFfMYIBWzALAgIGrAIBAQQCFgAwCwICBq0CAQEEAgwAMAsCAgawAgEBBAIWADALAgIGsgIBAQQCDAAwCwICBrMCAQEEAgwAMAsCAga0AgEBBAIMADALAgIGtQIBAQQCDAAwCwICBrYCAQEEAgwAMAwCAgalAgEBBAMCAQEwDAICBqsCAQEEAwIBATAMAgIGrgIBAQQDAgEAMAwCAgavAgEBBAMCAQAwDAICBrECAQEEAwIBADAbAgIGpwIBAQQSDBAxMDAwMDAwMTQ2MTMwMjcxMBsCAgapAgEBBBIMEDEwMDAwMDAxNDYxMzAyNzEwHwICBqgCAQEEFhYUMjAxNS0wMy0wNlQwNzoxMDozNlowHwICBqoCAQEEFhYUMjAxNS0wMy0wNlQwNzoxMDozNlowLwICBqYCAQEEJgwkanAubmUubWtiLmdhbWVzLmJvb3N0YmVhc3QuamV3ZWwuMDAxoIIOVTCCBWswggRToAMCAQICCBhZQyFydJz8MA0GCSqGSIb3DQEBBQUAMIGWMQswCQYDVQQGEwJVUzETMBEGA1UECgwKQXBwbGUgSW5jLjEsMCoGA1UECwwjQXBwbGUgV29ybGR3aWRlIERldmVsb3BlciBSZWxhdGlvbnMxRDBCBgNVBAMMO0FwcGxlIFdvcmxkd2lkZSBEZXZlbG9wZXIgUmVsYXRpb25zIENlcnRpZmljYXRpb24gQXV0aG9yaXR5MB4XDTEwMTExMTIxNTgwMVoXDTE1MTExMTIxNTgwMVoweDEmMCQGA1UEAwwdTWFjIEFwcCBTdG9yZSBSZWNlaXB0IFNpZ25pbmcxLDAqBgNVBAsMI0FwcGxlIFdvcmxkd2lkZSBEZXZlbG9wZXIgUmVsYXRpb25zMRMwEQYDVQQKDApBcHBsZSBJbmMuMQswCQYDVQQGEwJVUzCCASIwDQYJKoZIhvcNAQEBBQADggEPADCCAQoCggEBALaTwrcPJF7t0jRI6IUF4zOUZlvoJze/e0NJ6/nJF5czczJJSshvaCkUuJSm9GVLO0fX0SxmS7iY2bz1ElHL5i+p9LOfHOgo/FLAgaLLVmKAWqKRrk5Aw30oLtfT7U3ZrYr78mdI7Ot5vQJtBFkY/4w3n4o38WL/u6IDUIcK1ZLghhFeI0b14SVjK6JqjLIQt5EjTZo/g0DyZAla942uVlzU9bRuAxsEXSwbrwCZF9el+0mRzuKhETFeGQHA2s5Qg17I60k7SRoq6uCfv9JGSZzYq6GDYWwPwfyzrZl1Kvwjm+8iCOt7WRQRn3M0Lea5OaY79+Y+7Mqm+6uvJt+PiIECAwEAAaOCAdgwggHUMAwGA1UdEwEB/wQCMAAwHwYDVR0jBBgwFoAUiCcXCam2GGCL7Ou69kdZxVJUo7cwTQYDVR0fBEYwRDBCoECgPoY8aHR0cDovL2RldmVsb3Blci5hcHBsZS5jb20vY2VydGlmaWNhdGlvbmF1dGhvcml0eS93d2RyY2EuY3JsMA4GA1UdDwEB/wQEAwIHgDAdBgNVHQ4EFgQUdXYkomtiDJc0ofpOXggMIr9z774wggERBgNVHSAEggEIMIIBBDCCAQAGCiqGSIb3Y2QFBgEwgfEwgcMGCCsGAQUFBwICMIG2DIGzUmVsaWFuY2Ugb24gdGhpcyBjZXJ0aWZpY2F0ZSBieSBhbnkgcGFydHkgYXNzdW1lcyBhY2NlcHRhbmNlIG9mIHRoZSB0aGVuIGFwcGxpY2FibGUgc3RhbmRhcmQgdGVybXMgYW5kIGNvbmRpdGlvbnMgb2YgdXNlLCBjZXJ0aWZpY2F0ZSBwb2xpY3kgYW5kIGNlcnRpZmljYXRpb24gcHJhY3RpY2Ugc3RhdGVtZW50cy4wKQYIKwYBBQUHAgEWHWh0dHA6Ly93d3cuYXBwbGUuY29tL2FwcGxlY2EvMBAGCiqGSIb3Y2QGCwEEAgUAMA0GCSqGSIb3DQEBBQUAA4IBAQCgO/GHvGm0t4N8GfSfxAJk3wLJjjFzyxw+3CYHi/2e8+2+Q9aNYS3k8NwWcwHWNKNpGXcUv7lYx1LJhgB/bGyAl6mZheh485oSp344OGTzBMtf8vZB+wclywIhcfNEP9Die2H3QuOrv3ds3SxQnICExaVvWFl6RjFBaLsTNUVCpIz6EdVLFvIyNd4fvNKZXcjmAjJZkOiNyznfIdrDdvt6NhoWGphMhRvmK0UtL1kaLcaa1maSo9I2UlCAIE0zyLKa1lNisWBS8PX3fRBQ5BK/vXG+tIDHbcRvWzk10ee33oEgJ444XIKHOnNgxNbxHKCpZkR+zgwomyN/rOzmoDvdMIIEIzCCAwugAwIBAgIBGTANBgkqhkiG9w0BAQUFADBiMQswCQYDVQQGEwJVUzETMBEGA1UEChMKQXBwbGUgSW5jLjEmMCQGA1UECxMdQXBwbGUgQ2VydGlmaWNhdGlvbiBBdXRob3JpdHkxFjAUBgNVBAMTDUFwcGxlIFJvb3QgQ0EwHhcNMDgwMjE0MTg1NjM1WhcNMTYwMjE0MTg1NjM1WjCBljELMAkGA1UEBhMCVVMxEzARBgNVBAoMCkFwcGxlIEluYy4xLDAqBgNVBAsMI0FwcGxlIFdvcmxkd2lkZSBEZXZlbG9wZXIgUmVsYXRpb25zMUQwQgYDVQQDDDtBcHBsZSBXb3JsZHdpZGUgRGV2ZWxvcGVyIFJlbGF0aW9ucyBDZXJ0aWZpY2F0aW9uIEF1dGhvcml0eTCCASIwDQYJKoZIhvcNAQEBBQADggEPADCCAQoCggEBAMo4VKbLVqrIJDlI6Yzu7F+4fyaRvDRTes58Y4Bhd2RepQcjtjn+UC0VVlhwLX7EbsFKhT4v8N6EGqFXya97GP9q+hUSSRUIGayq2yoy7ZZjaFIVPYyK7L9rGJXgA6wBfZcFZ84OhZU3au0Jtq5nzVFkn8Zc0bxXbmc1gHY2pIeBbjiP2CsVTnsl2Fq/ToPBjdKT1RpxtWCcnTNOVfkSWAyGuBYNweV3RY1QSLorLeSUheHoxJ3GaKWwo/xnfnC6AllLd0KRObn1zeFM78A7SIym5SFd/Wpqu6cWNWDS5q3zRinJ6MOL6XnAamFnFbLw/eVovGJfbs+Z3e8bY/6SZasCAwEAAaOBrjCBqzAOBgNVHQ8BAf8EBAMCAYYwDwYDVR0TAQH/BAUwAwEB/zAdBgNVHQ4EFgQUiCcXCam2GGCL7Ou69kdZxVJUo7cwHwYDVR0jBBgwFoAUK9BpR5R2Cf70a40uQKb3R01/CF4wNgYDVR0fBC8wLTAroCmgJ4YlaHR0cDovL3d3dy5hcHBsZS5jb20vYXBwbGVjYS9yb290LmNybDAQBgoqhkiG92NkBgIBBAIFADANBgkqhkiG9w0BAQUFAAOCAQEA2jIAlsVUlNM7gjdmfS5o1cPGuMsmjEiQzxMkakaOY9Tw0BMG3djEwTcV8jMTOSYtzi5VQOMLA6/6EsLnDSG41YDPrCgvzi2zTq+GGQTG6VDdTClHECP8bLsbmGtIieFbnd5G2zWFNe8+0OJYSzj07XVaH1xwHVY5EuXhDRHkiSUGvdW0FY5e0FmXkOlLgeLfGK9EdB4ZoDpHzJEdOusjWv6lLZf3e7vWh0ZChetSPSayY6i0scqP9Mzis8hH4L+aWYP62phTKoL1fGUuldkzXfXtZcwxN8VaBOhr4eeIA0p1npsoy0pAiGVDdd3LOiUjxZ5X+C7O0qmSXnMuLyV1FTCCBLswggOjoAMCAQICAQIwDQYJKoZIhvcNAQEFBQAwYjELMAkGA1UEBhMCVVMxEzARBgNVBAoTCkFwcGxlIEluYy4xJjAkBgNVBAsTHUFwcGxlIENlcnRpZmljYXRpb24gQXV0aG9yaXR5MRYwFAYDVQQDEw1BcHBsZSBSb290IENBMB4XDTA2MDQyNTIxNDAzNloXDTM1MDIwOTIxNDAzNlowYjELMAkGA1UEBhMCVVMxEzARBgNVBAoTCkFwcGxlIEluYy4xJjAkBgNVBAsTHUFwcGxlIENlcnRpZmljYXRpb24gQXV0aG9yaXR5MRYwFAYDVQQDEw1BcHBsZSBSb290IENBMIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEA5JGpCR+R2x5HUOsF7V55hC3rNqJXTFXsixmJ3vlLbPUHqyIwAugYPvhQCdN/QaiY+dHKZpwkaxHQo7vkGyrDH5WeegykR4tb1BY3M8vED03OFGnRyRly9V0O1X9fm/IlA7pVj01dDfFkNSMVSxVZHbOU9/acns9QusFYUGePCLQg98usLCBvcLY/ATCMt0PPD5098ytJKBrI/s61uQ7ZXhzWyz21Oq30Dw4AkguxIRYudNU8DdtiFqujcZJHU1XBry9Bs/j743DN5qNMRX4fTGtQlkGJxHRiCxCDQYczioGxMFjsWgQyjGizjx3eZXP/Z15lvEnYdp8zFGWhd5TJLQIDAQABo4IBejCCAXYwDgYDVR0PAQH/BAQDAgEGMA8GA1UdEwEB/wQFMAMBAf8wHQYDVR0OBBYEFCvQaUeUdgn+9GuNLkCm90dNfwheMB8GA1UdIwQYMBaAFCvQaUeUdgn+9GuNLkCm90dNfwheMIIBEQYDVR0gBIIBCDCCAQQwggEABgkqhkiG92NkBQEwgfIwKgYIKwYBBQUHAgEWHmh0dHBzOi8vd3d3LmFwcGxlLmNvbS9hcHBsZWNhLzCBwwYIKwYBBQUHAgIwgbYagbNSZWxpYW5jZSBvbiB0aGlzIGNlcnRpZmljYXRlIGJ5IGFueSBwYXJ0eSBhc3N1bWVzIGFjY2VwdGFuY2Ugb2YgdGhlIHRoZW4gYXBwbGljYWJsZSBzdGFuZGFyZCB0ZXJtcyBhbmQgY29uZGl0aW9ucyBvZiB1c2UsIGNlcnRpZmljYXRlIHBvbGljeSBhbmQgY2VydGlmaWNhdGlvbiBwcmFjdGljZSBzdGF0ZW1lbnRzLjANBgkqhkiG9w0BAQUFAAOCAQEAXDaZTC14t+2Mm9zzd5vydtJ3ME/BH4WDhRuZPUc38qmbQI4s1LGQEti+9HOb7tJkD8t5TzTYoj75eP9ryAfsfTmDi1Mg0zjEsb+aTwpr/yv8WacFCXwXQFYRHnTTt4sjO0ej1W8k4uvRt3DfD0XhJ8rxbXjt57UXF6jcfiI1yiXV2Q/Wa9SiJCMR96Gsj3OBYMYbWwkvkrL4REjwYDieFfU9JmcgijNq9w2Cz97roy/5U2pbZMBjM3f3OgcsVuvaDyEO2rpzGU+12TZ/wYdV2aeZuTJC+9jVcZ5+oVK3G72TQiQSKscPHbZNnF5jyEuAF1CqitXa5PzQCQc3sHV1ITGCAcswggHHAgEBMIGjMIGWMQswCQYDVQQGEwJVUzETMBEGA1UECgwKQXBwbGUgSW5jLjEsMCoGA1UECwwjQXBwbGUgV29ybGR3aWRlIERldmVsb3BlciBSZWxhdGlvbnMxRDBCBgNVBAMMO0FwcGxlIFdvcmxkd2lkZSBEZXZlbG9wZXIgUmVsYXRpb25zIENlcnRpZmljYXRpb24gQXV0aG9yaXR5AggYWUMhcnSc/DAJBgUrDgMCGgUAMA0GCSqGSIb3DQEBAQUABIIBAAen62pR+ZmwTCmPYvkIiDg5dBwfnoxoo8Gv0fnuOhhDGNFXk86X+2Kqcj1KHv6Z/w00YeCyht/vN3fmJ9bE2E2WY3ZnOUsjxYymAzvRoI59v/4shsuHXhrNr5KSPM40W+64ucPw2Kq6gjylAb4fL5bqLQlr7BdVzGIwjTBlo8VurZ5LYsem1wZVRGKI/eUt3lsXX3pbVgr3gD3dOBm+kGG4Dn489N1tGPKdNihMQldfWsseCP4hcQxZK/a5p1Ivl4q/dY1LinJHQ4CLCo91BtHHu7bqnnehMciLHljcHKuspImmUkWf99tTyxYjFQEjYRfkV6iqrbpLrEGyInsIsHE=";

		/// <summary>
		/// Purchase state shared by all handlers. Initialize sets Prepare, OnBillerReady sets
		/// Completed, and PurchaseProduct sets Request while a purchase is open. Cancel, failure
		/// and completion all return it to Nop.
		/// </summary>
		private InAppPaymentProgress progress;
		/// <summary>
		/// Filled by OnBillerReady, then pruned and sorted in place by GetAllProducts, which
		/// returns this same list instance rather than a copy.
		/// </summary>
		private List<PaymentItem> products;
		/// <summary>
		/// Result delegate of the purchase in flight. Each accepted PurchaseProduct call replaces
		/// it, and the cancel, fail and server-response paths all report through it.
		/// </summary>
		private Action<PaymentResult> completeCallback;
		/// <summary>
		/// Called once the product list has been received. It is not called when Unibiller reports
		/// an error state.
		/// </summary>
		private Action initializeCompleteCallback;
		/// <summary>
		/// Becomes true only in OnBillerReady on SUCCESS or SUCCESS_WITH_ERRORS, and
		/// PurchaseProduct refuses purchases until then.
		/// </summary>
		private bool canMakePuarchase;
		/// <summary>
		/// Set before Unibiller.Initialise is called, so any later Initialize call returns at once,
		/// even if the first attempt ended in an error state.
		/// </summary>
		private bool alreadyInitialize;

		/// <summary>
		/// プロダクト一覧を取得済みかどうか
		/// </summary>
		private bool initialized;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public InAppPayment()
        {
			// Nothing is subscribed to Unibiller here, so Initialize must run before any purchase
			// can be reported back.
			this.progress = InAppPaymentProgress.Nop;
			this.alreadyInitialize = false;
			this.products = new List<PaymentItem>();
			this.initialized = false;
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="completeCallback">プロダクト一覧の取得完了時に呼ぶデリゲート</param>
		public void Initialize(Action completeCallback)
        {
            // A repeated call is ignored, including its callback, so only the first caller is
            // notified.
            if (alreadyInitialize)
            {
                return;
            }
			this.progress = InAppPaymentProgress.Prepare;
			Debug.Log("Request Product List");
			canMakePuarchase = false;
            alreadyInitialize = true;
            // The handlers are attached to Unibiller's events before Initialise runs, so they are
            // in place when it reports back.
            Unibiller.onBillerReady += OnBillerReady;
			Unibiller.onPurchaseCancelled += OnCancelled;
			Unibiller.onPurchaseFailed += OnFailed;
			Unibiller.onPurchaseComplete += OnPurchased;
			// The callback is stored before Initialise, because OnBillerReady reads it when the
			// ready event fires.
			initializeCompleteCallback = completeCallback;
			Unibiller.Initialise();
		}

		/// <summary>
		/// プロダクト一覧を受け取った通知を受けた際のコールバック
		/// </summary>
		/// <param name="state">課金の初期化状態</param>
		private void OnBillerReady(UnibillState state)
        {
            // On any other state the method returns here, leaving progress at Prepare and
            // canMakePuarchase false and skipping the callback, so purchases stay refused.
            if (state != UnibillState.SUCCESS && state != UnibillState.SUCCESS_WITH_ERRORS)
            {
                Debug.LogError("Billing State is Error:" + state);
                return;
            }
            else if (state == UnibillState.SUCCESS_WITH_ERRORS)
            {
                Debug.LogWarning("Billing State is success with Error:" + UnibillState.SUCCESS_WITH_ERRORS);
            }

            // Partial success still enables purchasing, using whatever items Unibiller lists.
            canMakePuarchase = true;
            PurchasableItem[] items = Unibiller.AllPurchasableItems;
            Debug.Log("ProductListReceivedEvent. total products received: " + items.Length);

            // Each PurchasableItem is wrapped in a PaymentItem and appended. Master-data fields
            // are filled in later by GetAllProducts.
            foreach (var obj in items)
            {
                var product = new PaymentItem(obj);
                products.Add(product);
            }

            this.progress = InAppPaymentProgress.Completed;

            // A null completion callback is allowed.
            if(initializeCompleteCallback != null)
            {
                initializeCompleteCallback();
            }
        }
        
		/// <summary>
		/// すべてのプロダクトを取得
		/// </summary>
		public List<PaymentItem> GetAllProducts()
		{
			// After the first full pass, the pruned and sorted list is reused as is, so master
			// data is read only once.
			if (initialized)
			{
				return products;
			}

			// Disabled items are collected first and removed after the loop, because removing from
			// a List while iterating it with foreach throws InvalidOperationException.
			var removeItems = new List<PaymentItem>();

			// MasterDataを元にDescriptionとTitleを設定
			foreach (var item in products)
			{
				// Items with no master-data row keep their store values and stay in the list, with
				// amount and the other fields left as the PaymentItem constructor set them.
				var billingItem = DravaLin.HBillingItemData.Find(item.productId);
				if (billingItem == null)
				{
					// MasterDataに存在しない場合は飛ばす
					continue;
				}

				// A row with enable false marks the product to be hidden from the result.
				if (!billingItem.enable)
				{
					removeItems.Add(item);
					// 非表示対象
					continue;
				}
				
				// Copies display and reward values from master data onto the store item, which the
				// sort below and the purchase result rely on.
				item.amount = billingItem.amount;
				item.bonusAmount = billingItem.bonusAmount;
				item.sale = billingItem.sale;
				item.goodValue = billingItem.goodValue;
				item.popular = billingItem.popular;
				item.originalProductId = billingItem.originalProductId;

				item.messageId = billingItem.titleMessageId;
				// Title and description are resolved from message ids, so they follow the game's
				// message table rather than the store's localized text.
				item.title = MasterData.Message.Find(billingItem.titleMessageId);
				item.description = MasterData.Message.Find(billingItem.descriptionMessageId);

				Debug.Log(item);
			}

			// 非表示対象のものを除外
			foreach (var removeItem in removeItems)
			{
				// The list is then sorted ascending by amount with a subtraction comparer. For
				// example, amounts 1200, 100 and 500 end up as 100, 500, 1200.
				products.Remove(removeItem);
			}

			// 値段順にソート
			products.Sort((a, b) => a.amount - b.amount);

			// ソート状態で記憶し以後使い回す
			initialized = true;

			// Returns the shared list, so a caller that changes it also changes what later calls
			// and product lookups see.
			return products;
		}

		/// <summary>
		/// 購入キャンセル
		/// </summary>
		private void OnCancelled(PurchasableItem item)
		{
			// Ends the loading indicator started by PurchaseProduct.
			Loading.Stop();

			Debug.Log("purchase cancelled");
			// Returning to Nop lets the next PurchaseProduct call pass the in-progress guard.
			this.progress = InAppPaymentProgress.Nop;

			if (this.completeCallback != null)
			{
				this.completeCallback(new PaymentResult(PaymentResultCode.Canceled, "purchase cancelled"));
			}
		}

		/// <summary>
		/// 購入失敗
		/// </summary>
		/// <param name="item">購入に失敗したアイテム</param>
		private void OnFailed(PurchasableItem item)
		{
			// Same cleanup as a cancel, but reports PurchaseFailed instead of Canceled.
			Loading.Stop();

			Debug.LogError("purchase failed with error");
			this.progress = InAppPaymentProgress.Nop;

			if (this.completeCallback != null)
			{
				this.completeCallback(new PaymentResult(PaymentResultCode.PurchaseFailed, "purchase failed"));
			}
		}

		/// <summary>
		/// プロダクト（商品）を購入
		/// </summary>
		/// <param name="productIdentifier">プロダクト識別子</param>
		/// <param name="completeCallback">完了時のデリゲート。引数にResultCodeを設定する</param>
		public void PurchaseProduct(string productIdentifier, Action<PaymentResult> completeCallback)
		{
			// Only the callback is checked. With a null callback there is nothing to report the
			// error to, so the method simply returns.
			if (!this.IsValidParameters(productIdentifier, completeCallback))
			{
				if (completeCallback != null)
				{
					completeCallback(new PaymentResult(PaymentResultCode.ParameterError, "parameter error"));
				}
				return;
			}

			// Guards run in order: the biller must be ready, no product list may still be pending,
			// and no purchase may be in flight. For example, a second tap while the first purchase
			// is in Request gets InPurchaseRequest, and the stored callback is not replaced.
			if (!canMakePuarchase)
			{
				completeCallback(new PaymentResult(PaymentResultCode.FailedMakePayment, "Cannot make purchase."));
				return;
			}
			else if (this.progress == InAppPaymentProgress.Prepare)
			{
				completeCallback(new PaymentResult(PaymentResultCode.WaitProductList, "Products list have not yet been received from Payment Server,so you cannot purchase yet."));
				return;
			}
			else if (this.progress == InAppPaymentProgress.Request)
			{
				completeCallback(new PaymentResult(PaymentResultCode.InPurchaseRequest, "In progress purchase request."));
				return;
			}
			
			// The loading indicator and stored callback are set before initiating, because the
			// Unibiller events that end the purchase use both.
			Loading.Play();
			this.completeCallback = completeCallback;
			this.progress = InAppPaymentProgress.Request;
			// Looks up the PaymentItem in products by id. Its original PurchasableItem is what
			// Unibiller receives.
			var productDetail = GetProductDetail(productIdentifier);
			Unibiller.initiatePurchase(productDetail.original);
			Debug.Log("Purchase process start... [" + productIdentifier +"]");
		}

		/// <summary>
		/// 購入完了
		/// </summary>
		/// <param name="item">購入したアイテム</param>
		private void OnPurchased(PurchasableItem item)
		{
			// Loading is not stopped here. The server-response handlers in UpdatePaymentStatus
			// stop it once the server has answered.
			Debug.Log("Purchase OK: " + item.Id);
			Debug.Log(string.Format("{0} has now been purchased {1} times.", item.name, Unibiller.GetPurchaseCount(item)));
			this.progress = InAppPaymentProgress.Nop;

			if (this.completeCallback != null)
			{
				// The store receipt is forwarded to the server only when a purchase callback is
				// registered.
				var receipt = item.receipt;
				Debug.Log("receipt:" + receipt);
				UpdatePaymentStatus(item.Id, receipt);
			}
		}

		/// <summary>
		/// 指定したプロダクトを探す
		/// </summary>
		/// <param name="productIdentifier">プロダクト識別子</param>
		/// <returns>プロダクト</returns>
		private PaymentItem FindProduct(string productIdentifier)
		{
			// Returns the first product whose productId matches, or null as List.Find does when
			// none matches. It searches the same possibly pruned list that GetAllProducts returns.
			return products.Find((PaymentItem product) => {
				return product.productId == productIdentifier;
			});
		}

		/// <summary>
		/// プロダクト（商品）の詳細を取得
		/// </summary>
		/// <param name="productIdentifier">プロダクト識別子</param>
		/// <returns>プロダクト</returns>
		public PaymentItem GetProductDetail(string productIdentifier)
		{
			// Same lookup as FindProduct, exposed publicly for callers.
			return products.Find((PaymentItem product) => {
				return product.productId == productIdentifier;
			});
		}

		/// <summary>
		/// パラメータが正常かどうかチェック
		/// </summary>
		/// <param name="productIdentifier">プロダクト識別子</param>
		/// <param name="completeCallback">完了時に呼ぶデリゲート</param>
		/// <returns>正常ならtrue、それ以外はfalse</returns>
		private bool IsValidParameters(string productIdentifier, Action<PaymentResult> completeCallback)
		{
			// Only the callback is validated, and productIdentifier is not inspected.
			if (completeCallback == null)
			{
				Debug.LogError("In-App Purchase complete callback is not set.");
				return false;
			}

			return true;
		}

		/// <summary>
		/// リモートサーバ上の支払いステータスを更新
		/// </summary>
		/// <param name="productId">プロダクトID</param>
		/// <param name="receipt">レシート</param>
		private void UpdatePaymentStatus(string productId, string receipt)
		{
			// Builds the verification request from the receipt, posts it to
			// update_in_app_payment.php, and completes the purchase through completeCallback
			// according to the server's answer.
			var http = new Teltetor.WWW.Http();
			var form = new WWWForm();

			var param = new Dictionary<string, object>();
			param.Add("user_id", DravaLin.HUserData.detail.userId);
			param.Add("product_id", productId);
			// On Google Play the receipt is split into signed data and signature. Every other
			// platform is treated as Amazon, whose receipt is parsed as AmazonReceipt JSON.
			if (Platform.type == Platform.Type.GooglePlay)
			{
				param.Add("platform", PlatformGoogle);
				var signedData = string.Empty;
				var signature = string.Empty;
				TrimGooglePlayReceipt(receipt, out signedData, out signature);
				param.Add("receipt", signedData);
				param.Add("signature", signature);
				param.Add("is_sandbox", false);
			}
			else
			{
				// LitJson fills isSandbox, userId and receiptId by matching field names, and the
				// user id is sent as platform_user_id.
				var receiptObject = JsonMapper.ToObject<AmazonReceipt>(receipt);
				param.Add("is_sandbox", receiptObject.isSandbox);
				param.Add("platform", PlatformAmazon);
				param.Add("receipt", receiptObject.receiptId);
				param.Add("signature", string.Empty);
				param.Add("platform_user_id", receiptObject.userId);
			}
			// The same JSON is sent and saved, so Recovery can resend exactly this request.
			var json = MiniJSON.Json.Serialize(param);

			form.AddField("inputparam", json);

			// Saved before the POST, so that if the response is lost or the app exits first,
			// Recovery can resend the request later. The key is deleted only on the success path
			// below.
			DravaLin.HUtil.SetEncryptPlayerPrefs(RequestDataPlayerPrefsKey, json);

			var url = DravaLin.HRequestParam.GetUrl() + "update_in_app_payment.php";


			Debug.Log("post:" + url);
			// Success handler. The server must answer with code 0 and ServerStatus.OK, otherwise
			// the purchase is reported as PurchaseFailed.
			http.POST(url, form, (WWW.HttpResponse response)=> {
				try
				{
					Loading.Stop();
					Debug.Log(response.Text);
					var result = JsonMapper.ToObject<UpdatePaymentResult>(response.Text);

					// On a server rejection the saved request data is kept in PlayerPrefs.
					if (result.code != 0 || result.serverStatus != ServerStatus.OK)
					{
						completeCallback(new PaymentResult(PaymentResultCode.PurchaseFailed, string.Empty));
						Debug.Log("purchase faild:code=" + result.code + " serverStatus:" + result.serverStatus);
						return;
					}
					// The server's ruby balance replaces the local value.
					DravaLin.HUserData.detail.ruby = result.ruby;

					// The product is looked up again to report its local currency and price to
					// KPI.
					var product = FindProduct(productId);

					KPI.TrackPurchase(productId, product.original.isoCurrencySymbol, product.original.priceInLocalCurrency);

					{
						// PlayerPrefs削除
						PlayerPrefs.DeleteKey(RequestDataPlayerPrefsKey);
					}

					// Successful is reported only after the saved request has been deleted.
					completeCallback(new PaymentResult(PaymentResultCode.Successful, product));
				}
				catch (Exception e)
				{
					// Any exception in parsing or tracking is turned into a PurchaseFailed result
					// carrying the exception text, and the loading indicator is stopped.
					Debug.LogError(e);
					// エラーが起きた場合にその場で課金中として次に進む時に引っかからせるためstop
					Loading.Stop();
					completeCallback(new PaymentResult(PaymentResultCode.PurchaseFailed, e.ToString()));
				}
				
			}, (WWW.HttpResponse errorResponse) => {
				// Transport errors stop loading and pass the error body through. The saved request
				// stays, so Recovery can resend it.
				Loading.Stop();
				completeCallback(new PaymentResult(PaymentResultCode.PurchaseFailed, errorResponse.Text));
				
			});
		}

		/// <summary>
		/// GooglePlayのレシートを必要な情報だけをに絞る
		/// </summary>
		/// <param name="receipt">レシート</param>
		/// <param name="signedData">署名対象のデータ</param>
		/// <param name="signature">署名</param>
		void TrimGooglePlayReceipt(string receipt, out string signedData, out string signature)
		{
			// 改行の除去とエスケープ、JsonObjectの部分の引用符を除去しパース
			var replaceReceipt = receipt;
			{
				// Removes the quotes around the embedded JSON object and unescapes its inner
				// quotes. Traced: {"json":"{\"orderId\":\"1\"}","signature":"abc"} becomes
				// {"json":{"orderId":"1"},"signature":"abc"}.
				replaceReceipt = replaceReceipt.Replace("\"{", "{");
				replaceReceipt = replaceReceipt.Replace("}\"", "}");
				replaceReceipt = replaceReceipt.Replace("\\\"", "\"");
			}
			// The receipt must contain both json and signature keys. A missing key makes the
			// dictionary indexer below throw KeyNotFoundException.
			var dictionary = (MiniJSON.Json.Deserialize(replaceReceipt) as Dictionary<string, object>);

			// 部分的なレシートの復元
			signedData = MiniJSON.Json.Serialize(dictionary["json"]);
			signature = MiniJSON.Json.Serialize(dictionary["signature"]);

			Debug.Log("Signed Data:" + signedData);
			Debug.Log("signature:" + signature);
		}

		/// <summary>
		/// エラーダイアログ表示
		/// </summary>
		void ShowErrorDialog()
		{
			// Shows a submit-only dialog with the text "Payment Error" and no handler.
			Common.Dialog.ShowSubmitOnly(string.Empty, "Payment Error", null);
		}

		/// <summary>
		/// 課金の復旧を試みる
		/// </summary>
		/// <param name="onCompleted"></param>
		public void Recovery(Action onCompleted)
        {
			// Resends a payment update saved by UpdatePaymentStatus, using the current user id,
			// and calls onCompleted on every outcome so the caller can always continue.
			var http = new Teltetor.WWW.Http();

			var form = new WWWForm();


			// Reads back the encrypted JSON written under RequestDataPlayerPrefsKey. The keys read
			// below are the ones UpdatePaymentStatus wrote.
			var requestData = DravaLin.HUtil.GetEncryptPlayerPrefs(RequestDataPlayerPrefsKey);

			var dict = (MiniJSON.Json.Deserialize(requestData) as Dictionary<string, object>);

			var param = new Dictionary<string, object>();
			param.Add("user_id", DravaLin.HUserData.detail.userId);
			// The branch follows the current Platform.type, so the saved data must come from the
			// same platform branch for keys such as signature or platform_user_id to exist.
			param.Add("product_id", dict["product_id"]);
			if (Platform.type == Platform.Type.GooglePlay)
			{
				param.Add("platform", PlatformGoogle);
				param.Add("receipt", dict["receipt"]);
				param.Add("signature", dict["signature"]);
				param.Add("is_sandbox", false);
			}
			else
			{
				param.Add("is_sandbox", dict["is_sandbox"]);
				param.Add("platform", PlatformAmazon);
				param.Add("receipt", dict["receipt"]);
				param.Add("signature", string.Empty);
				param.Add("platform_user_id", dict["platform_user_id"]);
			}


			var json = MiniJSON.Json.Serialize(param);

			form.AddField("inputparam", json);


			var url = DravaLin.HRequestParam.GetUrl() + "update_in_app_payment.php";


			Debug.Log("recovery post:" + url);
			// The saved request is deleted before parsing, so a server rejection or parse error is
			// not retried on the next launch. Only a transport error keeps it.
			http.POST(url, form, (WWW.HttpResponse response) => {
				try
				{
					// 結果に関わらず保存したリクエスト情報は破棄する
					PlayerPrefs.DeleteKey(RequestDataPlayerPrefsKey);
					Debug.Log(response.Text);
					var result = JsonMapper.ToObject<UpdatePaymentResult>(response.Text);

					// A rejection is logged as an error, but onCompleted is still called.
					if (result.code != 0 || result.serverStatus != ServerStatus.OK)
					{
						Debug.LogError("purchase faild:code=" + result.code + " serverStatus:" + result.serverStatus);
						onCompleted();
						return;
					}
					Debug.Log("recovery payment:completed");
					// A successful recovery updates the ruby balance, just as a live purchase
					// does.
					DravaLin.HUserData.detail.ruby = result.ruby;

					// The product id comes back from deserialized JSON as an object and is cast to
					// string for the lookup and the KPI call.
					var product = FindProduct(dict["product_id"] as string);

					KPI.TrackPurchase(dict["product_id"] as string, product.original.isoCurrencySymbol, product.original.priceInLocalCurrency);
					onCompleted();
				}
				catch (Exception e)
				{
					// Exceptions are swallowed after logging, so the flow continues past recovery.
					Debug.LogError(e);
					// もしエラーがあってもログイン後の処理に移らないといけないので終わったとして処理
					onCompleted();
				}
			}, (WWW.HttpResponse errorResponse) => {
				// On a transport error the saved request is kept, so a later Recovery can resend
				// it.
				Debug.LogError(errorResponse);
				onCompleted();
			});
		}

		/// <summary>
		/// Shape of the update_in_app_payment.php response. Success requires code 0 together with
		/// ServerStatus.OK, and ruby carries the new balance.
		/// </summary>
		public class UpdatePaymentResult : DravaLin.HJsonWrapperBase
		{
			public int code;
			public int ruby;
		}

		/// <summary>
		/// Amazon receipt JSON as LitJson maps it. Field names must match the receipt's keys
		/// exactly.
		/// </summary>
		public class AmazonReceipt
        {
			public bool isSandbox;
            public string userId;
			public string receiptId;
		}

	}

	/// <summary>
	/// アプリ内課金に利用するプロダクト情報
	/// </summary>
	public class InAppPaymentProduct
	{

		private string toString;

		/// <summary>
		/// A null product leaves every property at its default, null for strings and Original and 0
		/// for Price.
		/// </summary>
		public InAppPaymentProduct(PurchasableItem product)
		{
            if (product == null)
            {
                return;
            }

			this.ProductIdentifier = product.Id;
			this.Title = product.name;
			this.Description = product.localizedDescription;
			this.Price = product.localizedPrice;
			this.FormattedPrice = product.localizedPriceString;
            this.Original = product;
        }

		/// <summary>
		/// プロダクトIDを取得
		/// </summary>
		public string ProductIdentifier { get; private set; }

		/// <summary>
		/// タイトルを取得
		/// </summary>
		public string Title { get; private set; }

		/// <summary>
		/// 説明を取得
		/// </summary>
		public string Description { get; private set; }

		/// <summary>
		/// プライスを取得
		/// </summary>
		public decimal Price { get; private set; }

		/// <summary>
		/// フォーマット済みのプライスを取得
		/// </summary>
		/// <example>1,200円</example>
		public string FormattedPrice { get; private set; }

		/// <summary>
		/// オリジナル情報
		/// </summary>
		public PurchasableItem Original { get; private set; }

		/// <summary>
		/// プロダクトが一致するか返す
		/// </summary>
		/// <param name="other">対象</param>
		/// <returns>一致すればtrue。それ以外はfalse。</returns>
		public bool Equals(InAppPaymentProduct other)
		{
			// Identity is by ProductIdentifier alone. This is an overload rather than an override
			// of object.Equals, so collections that use default equality do not call it.
			return other.ProductIdentifier == this.ProductIdentifier;
		}

		/// <summary>
		/// Builds a one-line summary of all properties for logging.
		/// </summary>
		public override string ToString()
		{
			return "Identifier:" + this.ProductIdentifier + " Title:" + this.Title + " Description:" + this.Description + " Price:" + this.Price + " FormattedPrice" + this.FormattedPrice;
		}
	}
}
