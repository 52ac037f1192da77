/*
 * Holds the tutorial state in a static HTutorial and sends the tutorial wake-up request.
 * Initialize must run before WakeUpMonster, which writes detail.finishedSt12 on success. On an OK
 * status the returned user replaces HUserData.detail and is saved, and a returned monster list
 * replaces HMonsterData.list.
 */
using UnityEngine;
using System.Collections.Generic;
using Teltetor;
using Teltetor.WWW;
using LitJson;

namespace DravaLin
{
	/**
	 * Tutorial information management
	 */
	public class HTutorialData  :  Singleton<HMonsterData>{

		public static HTutorial detail = null;


		public HTutorialData(){
		}

		/*
		 * Initialize 
		 */
		public static void Initialize() {
			
			try {		
				detail = new HTutorial();
			} catch (System.Exception e) {
				Debug.LogError(e);
			}

		}


		public static void WakeUpMonster(System.Action<HResult> completed) {

			var hResult = new HResult();
			// Only an OK status sets success; request errors and non-OK answers report false.
			hResult.successful = false;

			var http = new Http ();

			var form = new WWWForm ();

			var inputParam = new Dictionary<string, object> ();
			inputParam.Add ("userId", HUserData.detail.userId);
			// The same monster id is sent on every call.
			inputParam.Add ("monsterId", "BM_04");
			form.AddField ("inputparam", MiniJSON.Json.Serialize(inputParam));

			var url = HRequestParam.GetUrl () + "wakeup_tutorial.php";

			http.POST (url, form, (response) => {
				try {
					var jsonWrapperCommon = JsonMapper.ToObject<HJsonWrapperCommon> (response.Text);
					Debug.Log(jsonWrapperCommon.serverStatus);
					if ( jsonWrapperCommon.serverStatus == ServerStatus.OK) {

						if (jsonWrapperCommon.user != null) {
							HUserData.detail = jsonWrapperCommon.user;
							HUserData.save();
						}
						if (jsonWrapperCommon.monster != null) {
							// Setting the list keeps it.
							HMonsterData.list = jsonWrapperCommon.monster;
						}
						// The flag is set in memory only; nothing here writes it to storage.
						detail.finishedSt12 = true;
						hResult.successful = true;
					}

				} catch (System.Exception e) {
					Debug.LogError(e);
				}
				// Runs even if parsing throws, with successful false.
				completed (hResult);
			}, (errorResponse) => {
				hResult.successful = false;
				completed(hResult);
			});




		}
			

	}
}
// ReSharper restore CheckNamespace
