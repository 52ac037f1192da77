/*
 * Keeps the player's areas in a static list, where an area counts as reached when Find returns it,
 * and decides whether an area may be opened. Initialize either starts an empty list or restores an
 * encrypted copy from PlayerPrefs. OpenRequirements picks a rule by open type: stars earned,
 * rubies held, or three friend helpers. OpenArea posts the request, replaces user and area data
 * from the reply, and saves both locally.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace DravaLin{
	public class HAreaData : Singleton<HStageData> {
		public static List<HArea> list;
		//開封用カード
		public static HArea helper;

		public static void Initialize( bool onlined = true ) {
			try{
				//サーバーから取得できたら
				if ( onlined ){
					
					// An online start begins empty; OpenArea later replaces the list when a reply
					// carries area data.
					list = new List< HArea >();
				}else{
					//端末に保存されたデータから
					load();
				}
			}catch (Exception e){
				Debug.LogError(e);
			}
		}
		
		public static void InitializeHelper() {
			try{
				// helper gathers the helpers for a single area; OpenRequirementsFriend checks it.
				helper = new HArea();
			}catch (Exception e){
				Debug.LogError(e);
			}

		}

		public static void save(){
			
			string jsonString = JsonMapper.ToJson(list);
			// Stored under the "area" key as encrypted JSON; load decrypts it with the same key
			// and IV.
			PlayerPrefs.SetString("area", HUtil.Encrypt(jsonString,"YOUR_32_CHAR_ENCRYPTION_KEY_HERE","YOUR_32_CHAR_ENCRYPTION_IV_HERE_"));
		}
		
		private static void load(){

			// Resets list to empty first, so a missing key or a null parse leaves an empty list
			// rather than null.
			Initialize(true);

			if (PlayerPrefs.HasKey("area")){
				
				string jsonString = HUtil.Decrypt( PlayerPrefs.GetString("area"),"YOUR_32_CHAR_ENCRYPTION_KEY_HERE","YOUR_32_CHAR_ENCRYPTION_IV_HERE_");
				Debug.Log(jsonString);
				
				// Trailing NUL characters are cut from the decrypted text before it is parsed as
				// JSON.
				List<HArea> ret = JsonMapper.ToObject<List<HArea>>(jsonString.TrimEnd('\0') );
				if ( ret != null ){
					list = ret;
				}
			}
		}

		//検索
		public static HArea Find(string areaId) {
			// Returns null when the area is not in list.
			return list.Find(area => area.areaId == areaId);
		}

		//開封できるか？
		public static bool OpenRequirements( HAreaOpenType type , string areaId ){

			switch ( type ){
				case HAreaOpenType.STAR:
					return OpenRequirementsStar( areaId );
				case HAreaOpenType.RUBY:
					return OpenRequirementsRuby( areaId );
				case HAreaOpenType.FRIEND:
					return OpenRequirementsFriend( areaId );
			}

			// Any other open type is never allowed.
			return false;
		}

		//★による開封
		private static bool OpenRequirementsStar( string areaId ){

			//前の開封状態が開いていなかったら false
			if ( !prevAreaOpend(areaId) ){
				return false;
			}

			//エリア情報
			AreaList.Detail area = StageData.FindArea( areaId );

			//必要数
			int starCriteria = area.starCriteria;

			//ステージ情報
			List<StageList.Detail> details = StageData.FindStageAreaId(areaId);

			// Sums stars over the area's stages the player has records for; stages without a
			// record add nothing. Example: stages with 3, 2 and no record against a criterion of 5
			// give 5, which passes.
			int star = 0;

			foreach( StageList.Detail detail in details ){

				if ( HStageData.Find(detail.stageId) != null ){

					star += HStageData.Find(detail.stageId).star;
				}
			}
			
			return star < starCriteria ? false : true;
			
		}
		
		//ルビーによる開封
		private static bool OpenRequirementsRuby( string areaId ){

			//必要ルビー
			int ruby = MasterData.ItemCost.Find("Cost_GateOpen").cost;

			//所持ルビーの方が多ければ
			if ( HUserData.detail.ruby >= ruby ){
				// Holding exactly the Cost_GateOpen cost is enough.
				return true;
			}
			
			return false;
		}

		//ともだちぱわー
		private static bool OpenRequirementsFriend( string areaId ){

			//指定のエリアIDで 手伝い人３人だったら true
			if ( ( helper.areaId == areaId ) && ( helper.helpList.Count == 3 ) ){
				// Needs exactly three helpers, recorded in helper for this same area.
				return true;
			}

			return false;
		}

		//開封
		public static void OpenArea(Action<HResult> completed, HAreaOpenType type , string areaId ){
			
			//戻り値
			HResult result = new HResult();
			
			Teltetor.WWW.Http www = new Teltetor.WWW.Http();
			WWWForm parameter = new WWWForm();
			
			//引数指定
			Dictionary<string, object> param = new Dictionary<string, object> ();
			param.Add ("userId", HUserData.detail.userId);	//ユーザーID
			param.Add ("areaId", areaId);	//エリアID
			// The enum is sent as its integer value, alongside a one-time password and a check
			// code built from loginDt.
			param.Add ("openType", (int)type);	//開封タイプ
			
			//ワンタイムパスワード生成
			string verify = HUtil.PasswordGenerator( 8 );

			//検証パラメーター
			param.Add ("verify", verify);	//ワンタイムパスワード

			//チェックコード作成
			param.Add( "checkCode", HUtil.CreateCheckCode(HUserData.detail.loginDt , verify ));

			parameter.AddField ("inputparam", MiniJSON.Json.Serialize (param));
			
			string url = HRequestParam.GetUrl () + "open_area.php";
			
			www.POST (url, parameter, (Teltetor.WWW.HttpResponse response) => {
				try {
					Debug.Log (response.Text);
					
					HJsonWrapperCommon jres = JsonMapper.ToObject<HJsonWrapperCommon>(response.Text);
					
					//ユーザーデータ
					if (jres.user != null) {
						HUserData.detail = jres.user;
						// User data is saved at once so the changed ruby count persists.
						HUserData.save ();	
					}
					
					//エリアデータ
					if (jres.area != null) {
						// Kept unchanged when the reply omits it; either way save below writes the
						// list again.
						list = jres.area;
					}

					//KPI計測用
					if ( type == HAreaOpenType.RUBY ){
					
						MasterItemCost.Detail costDetail = MasterData.ItemCost.Find("Cost_GateOpen");
						KPI.GateOpen( costDetail.cost,  areaId );
					}

					// Runs before the status check, so a parsed non-OK reply still saves the list.
					save();	
					
					// Successful only when the server opened the area.
					result.successful = jres.serverStatus == Teltetor.ServerStatus.OK;
					
				} catch (Exception err) {
					Debug.LogError(err);
					result.successful = false;
				}
				// completed must be non-null; both callbacks call it without a check.
				completed(result);
			}, (Teltetor.WWW.HttpResponse errorResponse) => {
				result.successful = false;
				completed(result);
			});	
		}

		//前の開封状態
		private static bool prevAreaOpend( string areaId ){

			//前のエリア情報
			AreaList.Detail prevAreaDetail = StageData.FindPrevArea( areaId );

			//前のエリアが無ければ true
			if ( prevAreaDetail == null ){
				// An area with no predecessor counts as reached.
				return true;
			}

			if ( HAreaData.Find( prevAreaDetail.areaId ) != null ){
				return true;
			}
		
			return false;
		}


	}
}
