/*
 * Keeps the player's record, including hearts, coins and remaining recovery time, in the static
 * detail field, persisted as encrypted JSON in PlayerPrefs under "user" and refreshed from server
 * responses. Hearts regenerate one per RecoveryTime seconds up to HeartMax. heartRecoveredTime
 * marks the start of the interval in progress and is stored encrypted under "recovered" by every
 * save. Initialize must run first so detail exists. Offline play goes through offlineStageStart,
 * offlineStageEnd and SetRemainingTime; online calls POST to the server, and their callbacks
 * replace detail with the returned user and save it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Teltetor;
using Teltetor.WWW;
using MiniJSON;
using Teltetor.Services.Network.Json;
using AssemblyCSharp;
using LitJson;
using Teltetor.Scenario;
using Parse;

namespace DravaLin
{
	public class HUserData : Singleton<HUser>
	{
		public delegate void OnComplete();
		public delegate void OnSyncComplete();
		/// <summary>
		/// The live user record shared by every method here. Initialize, load or a server response
		/// sets it.
		/// </summary>
		public static HUser detail;
		/// <summary>
		/// Start of the heart-regeneration interval in progress; SetRemainingTime converts the time
		/// elapsed since then into hearts.
		/// </summary>
		private static DateTime heartRecoveredTime;

		/// <summary>
		/// 毎何秒ごとにハート1回復 30分で1回復
		/// </summary>
		private const int RecoveryTime = 1800;
		private const int HeartMax = 5;

		/// <summary>
		/// Initializes the user instance.
		/// </summary>
		/// <param name="onlined">If set to <c>true</c> onlined.</param>
		public static void Initialize(bool onlined = true)
		{
			// Online starts from a fresh HUser that later Sync or server data fills in; offline
			// restores the saved record. Exceptions are only logged, not rethrown.
			try
			{
				if (onlined)
				{
					detail = new HUser();
				}
				else
				{
					load();
				}
			}
			catch(Exception e)
			{
				Debug.LogError(e);
			}
		}

		/// <summary>
		/// Save this instance.
		/// </summary>
		public static void save()
		{
			// Serialises detail to JSON, stores it encrypted under "user", and also writes
			// heartRecoveredTime, so every save keeps the two in step.
			string json = JsonMapper.ToJson (detail);
			PlayerPrefs.SetString ("user", HUtil.Encrypt (json, HUtil.sKy, HUtil.sIV));
			HUserData.SetRecoveredTime();
		}

		/// <summary>
		/// Load this instance.
		/// </summary>
		private static void load()
		{
			// Starts from HUser(false), so a missing entry or a null parse result still leaves a
			// usable record.
			detail = new HUser (false);

			if( PlayerPrefs.HasKey("user") )
			{
				string data = PlayerPrefs.GetString("user");
				string json = HUtil.Decrypt (data, HUtil.sKy, HUtil.sIV);

				Debug.Log( json );

				// TrimEnd strips the NUL padding that Decrypt leaves; without it, the JSON text
				// would end in NUL characters.
				HUser _param = JsonMapper.ToObject<HUser> ( json.TrimEnd('\0') );
				if (_param != null) 
				{
					detail = _param;
				}
			}

			// Restores the recovery timer whenever a record is loaded.
			HUserData.GetRecoveredTime();
		}

		/// <summary>
		/// ハートを消費してゲームをスタートする
		/// </summary>
		public static void offlineStageStart()
		{
			// A full stock has no running interval, so the clock starts when the first heart is
			// spent. With fewer hearts, the existing interval continues.
			if (detail.heart == HeartMax)
			{
				heartRecoveredTime = DateTime.Now;
			}

			detail.heart = detail.heart - 1;
			// saved = false marks local changes not yet sent; Sync posts only when the stored
			// record has saved set to false.
			detail.saved = false;
			save();
		}

		/// <summary>
		/// ハートを戻してコインを加算する
		/// </summary>
		public static void offlineStageEnd(int coin)
		{
			// Gives the heart back without passing HeartMax, adds the earned coins and marks the
			// record unsynced.
			detail.heart = detail.heart >= HeartMax ? detail.heart : detail.heart + 1;
			detail.coin = detail.coin + coin;
			detail.saved = false;
			save();
		}

		public static string GetId()
		{
			if( PlayerPrefs.HasKey( HConst.GetPlayerPrefsKeys() ) )
			{
				return HUtil.Decrypt (PlayerPrefs.GetString( HConst.GetPlayerPrefsKeys() ), HUtil.sKy, HUtil.sIV);
			}

			return null;
		}

		public static void SetId(string userId)
		{
			PlayerPrefs.SetString (HConst.GetPlayerPrefsKeys(), HUtil.Encrypt (userId, HUtil.sKy, HUtil.sIV));
		}

		public static string GetDispCode()
		{
			if( PlayerPrefs.HasKey( "dispCode" ) )
			{
				return HUtil.Decrypt (PlayerPrefs.GetString( "dispCode"), HUtil.sKy, HUtil.sIV);
			}

			return null;
		}

		public static void SetDispCode(string dispCode)
		{
			PlayerPrefs.SetString ("dispCode", HUtil.Encrypt (dispCode, HUtil.sKy, HUtil.sIV));
		}

		public static void GetRecoveredTime()
		{
			// Defaults to now when nothing is stored. Otherwise it decodes the stored ToBinary
			// value after trimming NUL padding.
			heartRecoveredTime = DateTime.Now;
			if( PlayerPrefs.HasKey( "recovered" ) )
			{
				string _str = HUtil.Decrypt(PlayerPrefs.GetString( "recovered" ), HUtil.sKy, HUtil.sIV ).TrimEnd('\0');

				heartRecoveredTime = DateTime.FromBinary( Convert.ToInt64( _str ) );
			}

			// A sentinel date resets the timer to now, saves it, and reads it back, so the
			// in-memory value is the one that went through storage.
			if (CheckValidTime (heartRecoveredTime) == false)
			{
				heartRecoveredTime = DateTime.Now;
				HUserData.SetRecoveredTime();

				string _str = HUtil.Decrypt (PlayerPrefs.GetString ("recovered"), HUtil.sKy, HUtil.sIV).TrimEnd ('\0');

				heartRecoveredTime = DateTime.FromBinary (Convert.ToInt64 (_str));
			}
		}

		public static void SetRecoveredTime()
		{
			PlayerPrefs.SetString( "recovered" , HUtil.Encrypt( heartRecoveredTime.ToBinary().ToString(), HUtil.sKy, HUtil.sIV ) );
		}

		private static bool CheckValidTime(DateTime time)
		{
			// Treats 1900-01-01 and DateTime.MinValue as unset.
			if (time == DateTime.Parse ("1900-01-01 00:00:00") || time == DateTime.Parse ("0001-01-01 00:00:00")) {
				return false;
			}
			return true;
		}

		public static void BuyHeart(Action<HResult> completed)
		{
			// Makes no request and reports the default successful result at once.
			HResult result = new HResult();
			if (completed != null)
			{
				completed(result);
			}
		}

		private static void SetRemainingTime()
		{
			DateTime now = DateTime.Now;
			// A recovery time in the future empties the hearts, restarts the timer at now and
			// saves.
			if( heartRecoveredTime > now ) {
				Debug.LogWarning ("recoveredTime:" + heartRecoveredTime + " now:" + now);
				detail.heart = 0;
				detail.saved = false;
				heartRecoveredTime = now;
				save ();
				return;
			}
			TimeSpan ts = now - heartRecoveredTime;
			Debug.Log (heartRecoveredTime.ToString ());
			// Whole elapsed seconds are split into regenerated hearts and a leftover. Example: 75
			// minutes ago gives 4500 s, so 2 hearts and 900 s left. The timer moves to now minus
			// 900 s, hearts rise by 2 capped at HeartMax, and remainingTime becomes 1800 - 900 =
			// 900 s until the next heart.
			int recovery_time = Convert.ToInt32(ts.TotalSeconds);
			int recovery_heart = recovery_time / RecoveryTime;
			int remaining_time = recovery_time % RecoveryTime;

			// Saves only when at least one heart was gained; remainingTime below is set in every
			// case, even with full hearts.
			if (recovery_heart > 0) {
				heartRecoveredTime = now.AddSeconds (Convert.ToDouble (remaining_time * -1));
				Debug.Log ("heartRecoveredTime:" + heartRecoveredTime.ToString ());
				detail.heart += recovery_heart;
				if (detail.heart >= HeartMax)
				{
					detail.heart = HeartMax;
				}
				save ();
			}
			Debug.Log (remaining_time);
			detail.remainingTime = RecoveryTime - remaining_time;
		}

		/// <summary>
		/// Recovers hearts, locally when offline or through the server when online.
		/// </summary>
		/// <param name="completed">Completed.</param>
		public static void Recovery(Action<HResult> completed)
		{
			HResult result = new HResult ();
			// Offline regeneration is local and synchronous. completed is invoked without a null
			// check, so it must be non-null.
			if (!HUtil.Onlined) {
				// offline recovery
				SetRemainingTime ();
				completed (result);

				return;
			}

			// online recovery
			Http http = new Http();
			WWWForm wwwForm = new WWWForm();

			var inputParams = new Dictionary<string, object>();
			inputParams.Add("userId", GetId());
			wwwForm.AddField("inputparam", Json.Serialize(inputParams));

			string url = HRequestParam.GetUrl() + "recovery_heart.php";
			// Pending local notifications are cancelled before the request; a new one is scheduled
			// below if hearts are still missing.
			LocalNotificationManager.CancelAllNotification ();
			http.POST(url, wwwForm, delegate(HttpResponse response)
				{
					try
					{
						Debug.Log(response.Text);
						HJsonWrapperCommon _param = JsonMapper.ToObject<HJsonWrapperCommon>( response.Text );

						// A returned user replaces detail and is saved; a returned message list
						// replaces HMessageData.list.
						if( _param.user != null ) {
							detail = _param.user;
							save ();
						}

						if (_param.message != null) {
							HMessageData.list = _param.message;
						}
						if (detail.heart < HeartMax) {
							// The notification delay covers all missing hearts: remainingTime for
							// the first, plus RecoveryTime for each of the others. With 2 hearts
							// and 600 s remaining, 3 are missing, so the delay is 600 + 2 × 1800 =
							// 4200 s.
							int hart = HeartMax - detail.heart;
							int interval_time = detail.remainingTime;
							if( hart > 1 ) {
								interval_time += (hart - 1) * RecoveryTime;
							}
							LocalNotificationManager.SetNotification (MasterData.Message.Find ("Loc_Menu154"), MasterData.Message.Find("Loc_Menu199"), interval_time);
						}
					}
					catch(Exception e)
					{
						Debug.LogError(e);
						result.successful = false;
					}
					// Parse errors and HTTP errors both report failure, and completed is called
					// exactly once either way.
					completed(result);
				}, delegate(HttpResponse errorResponse) {
					result.successful = false;
					completed(result);
				}
			);
		}

		/// <summary>
		/// Uses a heart recovery item through the server.
		/// </summary>
		/// <param name="completed">Completed.</param>
		public static void UseItemHeart(Action<HResult> completed)
		{
			HResult result = new HResult ();
			// Starts as a failure; only a response with Normal server status sets success.
			result.successful = false;

			// online recovery
			Http http = new Http();
			WWWForm wwwForm = new WWWForm();

			var inputParams = new Dictionary<string, object>();
			inputParams.Add("userId", GetId());
			wwwForm.AddField("inputparam", Json.Serialize(inputParams));

			string url = HRequestParam.GetUrl() + "use_item_heart.php";
			http.POST(url, wwwForm, delegate(HttpResponse response)
				{
					try
					{
						Debug.Log(response.Text);
						HJsonWrapperCommon _param = JsonMapper.ToObject<HJsonWrapperCommon>( response.Text );
						if( (int)_param.serverStatus == (int)ServerStatusType.Normal ) {
							if( _param.user != null ) {
								detail = _param.user;
								save ();
							}
							result.successful = true;
						}

						// The KPI cost is logged for every parsed response, whatever the server
						// status.
						var cost = MasterData.ItemCost.Find("Cost_HeartMax");
						KPI.HeartRecovery(cost.cost);
					}
					catch(Exception e)
					{
						Debug.LogError(e);
					}
					completed(result);
				}, delegate(HttpResponse errorResponse) {
					result.successful = false;
					completed(result);
				}
			);
		}

		/// <summary>
		/// Buys coins for rubies through the server: the coin shop's item by its id.
		/// </summary>
		public static void BuyCoin(Action<HResult> completed, string itemId)
		{
			HResult result = new HResult ();
			result.successful = false;

			Http http = new Http();
			WWWForm wwwForm = new WWWForm();

			var inputParams = new Dictionary<string, object>();
			inputParams.Add("userId", GetId());
			inputParams.Add("itemId", itemId);
			wwwForm.AddField("inputparam", Json.Serialize(inputParams));

			string url = HRequestParam.GetUrl() + "buy_coin.php";
			http.POST(url, wwwForm, delegate(HttpResponse response)
				{
					try
					{
						Debug.Log(response.Text);
						HJsonWrapperCommon _param = JsonMapper.ToObject<HJsonWrapperCommon>( response.Text );
						if( (int)_param.serverStatus == (int)ServerStatusType.Normal ) {
							if( _param.user != null ) {
								detail = _param.user;
								save ();
							}
							result.successful = true;
						}
					}
					catch(Exception e)
					{
						Debug.LogError(e);
					}
					completed(result);
				}, delegate(HttpResponse errorResponse) {
					// HTTP errors keep the initial failed result.
					completed(result);
				}
			);
		}

		/// <summary>
		/// Sync User data.
		/// </summary>
		/// <param name="completed">Completed.</param>
		public static void Sync(OnSyncComplete completed)
		{
			// load from local data
			HUser _user = new HUser ();
			// Reads the stored record separately from detail. Its userId and saved flag shape the
			// request, while heart and remaining time come from detail.
			if( PlayerPrefs.HasKey("user") )
			{
				string data = PlayerPrefs.GetString("user");
				string json = HUtil.Decrypt (data, HUtil.sKy, HUtil.sIV);

				Debug.Log( json );

				HUser _param = JsonMapper.ToObject<HUser> ( json.TrimEnd('\0') );
				if (_param != null) 
				{
					_user = _param;
				}
			}

			Http http = new Http();
			WWWForm wwwForm = new WWWForm();

			// Reloads the timer and applies elapsed regeneration first, so the heart count and
			// remainingTime sent are current.
			HUserData.GetRecoveredTime ();
			HUserData.SetRemainingTime ();
			var inputParams = new Dictionary<string, object>();
			inputParams.Add("userId", _user.userId);
			inputParams.Add("heart", detail.heart);
			inputParams.Add("remaining_time", detail.remainingTime);
			// A fresh 8-letter token is sent as verify and hashed with loginDt into checkCode.
			string tryStr = HUtil.PasswordGenerator (8);
			inputParams.Add("verify", tryStr);
			inputParams.Add("checkCode", HUtil.CreateCheckCode(detail.loginDt, tryStr ) );
			// Only an unsynced stored record is posted; otherwise detail is saved locally and the
			// callback runs immediately.
			if (!_user.saved) {
				wwwForm.AddField("inputparam", Json.Serialize(inputParams));

				string url = HRequestParam.GetUrl() + "sync_user.php";
				http.POST(url, wwwForm, delegate(HttpResponse response)
					{
						try
						{
							Debug.Log(response.Text);
							HJsonWrapperCommon _param = JsonMapper.ToObject<HJsonWrapperCommon>( response.Text );
							// detail is replaced only when the server status is Normal and a user
							// is returned; completed runs in every case.
							if( (int)_param.serverStatus == (int)ServerStatusType.Normal ) {
								if( _param.user != null ) {
									detail = _param.user;
									save ();
								}
							}
						}
						catch(Exception e)
						{
							Debug.LogError(e);
						}
						completed();
					}, delegate(HttpResponse errorResponse) {
						completed();
					}
				);
			} else {
				save ();
				completed ();
			}
		}
		
		public static void Register(OnComplete completed)
		{
			// Registers only when no verify code is stored, it is empty, or it reads "regist"
			// after trimming NUL padding; otherwise it completes at once.
			if (HUserVerifyData.GetVerify() == null || HUserVerifyData.GetVerify() == string.Empty || HUserVerifyData.GetVerify().TrimEnd('\0') == "regist")
			{
				Http http = new Http();
				WWWForm wwwForm = new WWWForm();

				var inputParams = new Dictionary<string, object>();
				inputParams.Add("device_unique_identifier", SystemInfo.deviceUniqueIdentifier);
				inputParams.Add("deviceType", (int)Platform.type);
				inputParams.Add("Version", TalvotorSettings.Version);
				wwwForm.AddField("inputparam", Json.Serialize(inputParams));

				string url = HRequestParam.GetUrl() + "user_register.php";

				http.POST(url, wwwForm, delegate(HttpResponse response)
					{
						try
						{
							Debug.Log(response.Text);
							HJsonWrapperVerify _param = JsonMapper.ToObject<HJsonWrapperVerify>( response.Text );
							if( _param.verify != null ) {
								// Initialize creates the HUserVerify that Verify later reads. The
								// response's verify code arrives encrypted, is decrypted into
								// detail, and is stored re-encrypted by SetVerify.
								HUserVerifyData.Initialize();
								HUserVerifyData.detail = _param.verify;
								HUserVerifyData.detail.verifyCode = HUtil.Decrypt(_param.verify.verifyCode, HUtil.sKy, HUtil.sIV );
								HUserVerifyData.SetVerify( HUserVerifyData.detail.verifyCode );

							}
						}
						catch(Exception e)
						{
							Debug.LogError(e);
						}
						completed();
					}, delegate(HttpResponse errorResponse) {
						completed ();
					}
				);
			}
			else
			{
				completed();
			}
		}
	}
}
