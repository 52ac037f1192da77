/*
 * Sends a serial code for the current user to the server's send_serial.php endpoint and keeps what
 * the reply returns. Initialize sets detail to an empty registration. Send posts userId and
 * serialCode as JSON in one "inputparam" form field. On an OK server status it replaces detail and
 * HMessageData.list with whatever the reply carries. It then passes an HResult to completed.
 */
using UnityEngine;
using LitJson;
using System;
using System.Collections.Generic;

namespace DravaLin {
public class HAdvancedRegistrationData : Singleton<HAdvancedRegistrationData>
{
	//初期登録アイテム詳細情報
	public static HAdvancedRegistration detail;
	//初期化
	public static void Initialize ()
	{
		try {
			detail = new HAdvancedRegistration();
		} catch (Exception e) {
			Debug.LogError(e);
		}
	}

		public static void Send (Action<HResult> completed, string serialCode)
		{
			// 戻り値用の型
			HResult result = new HResult();
			// Starts false and is set true only after an OK reply has been parsed, so an exception
			// or an error response reports failure.
			result.successful = false;

			Teltetor.WWW.Http www = new Teltetor.WWW.Http();

			WWWForm parameter = new WWWForm();

				Dictionary<string, object> param = new Dictionary<string, object> ();
				param.Add ("userId", HUserData.GetId ());
				param.Add ("serialCode", serialCode);

				parameter.AddField ("inputparam", MiniJSON.Json.Serialize (param));
	
			string url = HRequestParam.GetUrl () + "send_serial.php";

			www.POST (url, parameter, (Teltetor.WWW.HttpResponse response) => {
				try {
					Debug.Log (response.Text);

					HJsonWrapperCommon jres = JsonMapper.ToObject<HJsonWrapperCommon>(response.Text);
						
						//サーバーエラーじゃなかったら
						if (jres.serverStatus == Teltetor.ServerStatus.OK) {
								
								//シリアル情報
								if ( jres.serial != null ){
										detail = jres.serial;
								}

								//メッセージ情報
								if ( jres.message != null ){
					
										HMessageData.list = jres.message;
								}

								Debug.Log( detail.resultStatus );

							result.successful = true;
						}

				} catch (Exception err) {
					Debug.LogError(err);
				}
				// Sits outside the try block, so completed still runs when parsing throws, with
				// successful left false.
				if (completed != null){
					completed(result);
				} 
			}, (Teltetor.WWW.HttpResponse errorResponse) => {
				result.successful = false;
				if (completed != null){
					completed(result);
				}
			});
		}
}
}
