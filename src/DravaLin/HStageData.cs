/*
 * Keeps the player's stage records in a static list, mirrors it to PlayerPrefs as encrypted JSON
 * and talks to the stage endpoints of the server. Initialize either starts an empty list or,
 * offline, reloads the cached one; save writes the whole list under the key "stage", and load and
 * Sync read it back. Continue, Start, End and Sync post MiniJSON forms to paths under
 * HRequestParam.GetUrl() and, on an OK status, replace HUserData.detail with any returned user and
 * save it. Finished results are stored locally with saved false, and Sync later posts every
 * unsaved cached record and takes the server's list. GetRanking merges friends' scores with the
 * own score into a stage's ranking list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Teltetor;
using Teltetor.WWW;
using LitJson;

namespace DravaLin
{
	public class HStageData  :  Singleton<HStageData>{

		/// <summary>
		/// Stage records in the order they were added or as the server returned them. Stays null
		/// until Initialize runs; GetLevel returns 0 in that state.
		/// </summary>
		public static List<HStage> list = null;

		/// <summary>
		/// Shared placeholder that FindRanking returns for any stage id without a record, so
		/// GetRanking still has a stage to hold a ranking list; the same object serves every such
		/// id.
		/// </summary>
		static HStage notOpenStage;


		/// <summary>
		/// Parameterless callback that Sync invokes when it is done.
		/// </summary>
		public delegate void OnComplete();

		private HStageData(){
		}

		/*
		 * Initialize 
		 */
		public static void Initialize(bool onlined = true) {
			
			// With onlined true only the list and placeholder are reset. With false, load itself
			// calls Initialize(true) first and then replaces the list from the cache if one
			// decodes. Exceptions are logged and swallowed, leaving whatever state was reached.
			try {		
				if (onlined) {
					list = new List<HStage>();
					notOpenStage = new HStage();
				} else {
					load();
				}
			} catch (System.Exception e) {
				Debug.LogError(e);
			}

		}


		/*
		 * Returns the level of the user.　
		 */
		public static int GetLevel () {
			if (list == null) {
				return 0;
			}
			// Level is the record count plus one, minus one when the last record is not completed.
			// Example: 3 records with the last completed give 4, with it not completed give 3, and
			// an empty list gives 1 because there is no last record to check.
			var stageCount = list.Count;
			var level = stageCount + 1;

			if (level == 1) {
				return level;
			}

			if (!list[stageCount - 1].completed) {
				level--;
			}
			return level;
		}

		/**
		 * Save in cache.
		 */
		public static void save()
		{

			// The whole list is written on every call, so changing one stage still rewrites every
			// record and overwrites the previous cache.
			var dataJson = JsonMapper.ToJson(list);
			// The same key and IV strings are used by load and Sync to decrypt, so all three must
			// change together.
			PlayerPrefs.SetString ("stage", HUtil.Encrypt(dataJson, "STAGE_KEY_PLACEHOLDER_32_BYTES__", "STAGE_IV_PLACEHOLDER_32_BYTES___" ));

		}


		/**
		 * Load   from  cache.
		 */
		static void load()
		{
			Initialize(true);

			if (PlayerPrefs.HasKey("stage")) {
				string stageJson = HUtil.Decrypt (PlayerPrefs.GetString ("stage"), "STAGE_KEY_PLACEHOLDER_32_BYTES__", "STAGE_IV_PLACEHOLDER_32_BYTES___" );
				Debug.Log(stageJson);
				List<HStage> stageList = JsonMapper.ToObject<List<HStage>> (stageJson.TrimEnd('\0'));

				// A null parse result keeps the empty list that Initialize(true) just set.
				if (stageList != null) {
					list = stageList;
				}
			}
		}

		/**
		 * Find the user owned stage.
		 */
		public static HStage Find(string stageId) {
			// Returns the first record with that id, or null when none matches.
			return list.Find(stage => stage.stageId == stageId);
		}

		/**
		 * Find the friend user owned stage.
		 */
		public static HStage FindRanking(string stageId) {
			// Same lookup as Find, but falls back to the placeholder instead of null, so it
			// returns null only if Initialize has not created the placeholder.
			var rankingStage = list.Find(stage => stage.stageId == stageId);
			if (rankingStage == null) {
				rankingStage = notOpenStage;
			}
			return rankingStage;
		}


		/**
		 * Find the user station all stage.
		 */
		public static List<HStage> FindAll(string areaId) {
			// Returns a new list, empty when no record matches, holding the same HStage objects as
			// list.
			return list.FindAll(stage => stage.areaId == areaId);	
		}


		/**
		 * Continue process.
		 */
		public static void Continue(System.Action<HResult> completed, string stageId) {

			var hResult = new HResult();
			// Stays false unless the server answers with an OK status.
			hResult.successful = false;

			var http = new Http ();

			var form = new WWWForm ();

			var inputParam = new Dictionary<string, object> ();
			inputParam.Add ("userId", HUserData.detail.userId);
			inputParam.Add ("stageId", stageId);

			form.AddField ("inputparam", MiniJSON.Json.Serialize(inputParam));
			var url = HRequestParam.GetUrl () + "contenue_stage.php";

			http.POST (url, form, (response) => {
				try {
					
					Debug.Log (response.Text);
					var jsonWrapperCommon = JsonMapper.ToObject<HJsonWrapperCommon> (response.Text);
					if ( jsonWrapperCommon.serverStatus == ServerStatus.OK) {
						if (jsonWrapperCommon.user != null) {
							HUserData.detail = jsonWrapperCommon.user;
							HUserData.save();
						}
						hResult.successful = true;
					}
					// Reached after any successful parse whatever the status, so the continue is
					// reported to KPI even for a non-OK answer.
					var masterItemCostDetail = MasterData.ItemCost.Find("Cost_Continue");
					KPI.Continue (masterItemCostDetail.cost, stageId);

				} catch (System.Exception e) {
					Debug.LogError(e);
				}
				// Runs even if parsing or the item cost lookup throws.
				completed (hResult);
			}, (errorResponse) => {
				// A request error reports false without touching the user data or KPI.
				hResult.successful = false;
				completed(hResult);
			});
		}
		/**
		 * Ranking information acquisition process.
		 */
		public static void GetRanking(System.Action<HResult> completed, string stageId ) {

			var hResult = new HResult();

			// Because of the placeholder fallback, a stage the player has no record of still gets
			// a ranking list.
			var currentStage = FindRanking(stageId);

			if (currentStage == null) {
				Debug.Log("no friend");
				completed (hResult);
				return;
			}
			Debug.Log("StageId:" + stageId);
			var http = new Http ();

			var form = new WWWForm ();

			var inputParam = new Dictionary<string, object> ();

			// One entry per friend, each repeating the stage id; with no friends an empty array is
			// sent.
			var inputArray = new List<Dictionary<string, object>>();
			// submit facebook friend list
			foreach(FacebookFriend fbFriendData in  FacebookManager.Friends){
				inputParam = new Dictionary<string, object> ();
				inputParam.Add ("stageId", stageId);
				inputParam.Add ("fbId", fbFriendData.id);
				inputArray.Add(inputParam);
			}

			Debug.Log ("get_stage_ranking");


			form.AddField ("inputarray", MiniJSON.Json.Serialize(inputArray));

			var url = HRequestParam.GetUrl () + "get_stage_ranking.php";

			http.POST (url, form, (response) => {
				try {	

					Debug.Log (response.Text);
					var jsonWrapperRanking = JsonMapper.ToObject<HJsonWrapperRanking> (response.Text);
					// The server's rows replace the stage's list; when the response has none, the
					// existing list is kept and extended.
					if (jsonWrapperRanking.ranking != null) {
						currentStage.rankingList = jsonWrapperRanking.ranking;

					}

					// add own score

					var userStage = Find(stageId);

					HRanking userScore = new HRanking ();
					userScore.facebookId = FacebookManager.MyProfile.id;
					userScore.stageId = stageId;

					// Without an own record the player is added with score 0.
					if (userStage == null) {
						userScore.score = 0;
					} else {
						userScore.score = userStage.score;
					}

					currentStage.rankingList.Add (userScore);

					// sort 
					currentStage.rankingList.Sort(delegate (HRanking score1, HRanking score2) {
						// Returning score2 minus score1 puts higher scores first. Example: for 50
						// and 80 it returns 30, so 50 sorts after 80. Equal scores keep no fixed
						// order.
						return score2.score - score1.score;
					});

					// trim list
					int rankingListCount = currentStage.rankingList.Count();
					// Lists shorter than 10 are left as they are. Example: with 12 entries,
					// RemoveRange(9, 3) removes indexes 9 to 11, the lowest, leaving the top 9.
					if (rankingListCount >= 10) {
						currentStage.rankingList.RemoveRange (9, rankingListCount - 9);
					}

					// hResult.successful keeps the true that HResult starts with.

				} catch (System.Exception e) {
					Debug.LogError(e);
					hResult.successful = false;
				}
				completed (hResult);
			}, (errorResponse) => {
				hResult.successful = false;
				completed(hResult);
			});
		}


		/**
		 * Start process.
		 */

		public static void Start(System.Action<HResult> completed, string stageId ) {

			var hResult = new HResult();

			// Online, only the server can make the start successful.
			if (HUtil.Onlined) {
				// Successful only when the server started the stage.
				hResult.successful = false;
				var http = new Http ();

				var form = new WWWForm ();

				var inputParam = new Dictionary<string, object> ();
				inputParam.Add ("userId", HUserData.detail.userId);
				inputParam.Add ("stageId", stageId);

				form.AddField ("inputparam", MiniJSON.Json.Serialize(inputParam));
				var url = HRequestParam.GetUrl () + "start_stage.php";

				http.POST (url, form, (response) => {
					try {
						Debug.Log (response.Text);
						var jsonWrapperCommon = JsonMapper.ToObject<HJsonWrapperCommon> (response.Text);
						if ( jsonWrapperCommon.serverStatus == ServerStatus.OK) {
							if (jsonWrapperCommon.user != null) {
								HUserData.detail = jsonWrapperCommon.user;
								HUserData.save();
							}
							hResult.successful = true;
						}

					} catch (System.Exception e) {
						Debug.LogError(e);
					}
					completed (hResult);
				}, (errorResponse) => {
					hResult.successful = false;
					completed(hResult);
				});
			} else {
				// Offline the start is handled by HUserData, the list is saved, and the HResult
				// goes back as constructed with no request.
				HUserData.offlineStageStart();
				save();
				completed (hResult);
			}
		}

		/**
		 * End process.
		 */
		public static void End(System.Action<HResult> completed, InGame.Result result) {
			
			var hResult = new HResult();
			if (HUtil.Onlined) {
				if (result.completed) {
					
					// Stored before posting, so the best values are kept and
					// HUserData.offlineStageEnd has run whichever way the request ends.
					HStageData.Instance.SaveLocalStageResult(result);

					var http = new Http ();

					var form = new WWWForm ();

					var inputParam = new Dictionary<string, object> ();
					inputParam.Add ("userId", HUserData.detail.userId);
					inputParam.Add ("stageId", result.stageId);
					inputParam.Add ("areaId", result.areaId);    
					inputParam.Add ("star", result.starCount);
					inputParam.Add ("score", result.scoreAll);
					inputParam.Add ("coin", result.coin);
					// A fresh PasswordGenerator(8) value is sent together with a check code that
					// HUtil.CreateCheckCode derives from it and the user's login time.
					var verify = HUtil.PasswordGenerator (8);
					inputParam.Add ("verify", verify);
					inputParam.Add ("checkCode", HUtil.CreateCheckCode (HUserData.detail.loginDt, verify));


					form.AddField ("inputparam", MiniJSON.Json.Serialize(inputParam));
					var url = HRequestParam.GetUrl () + "end_stage.php";

					http.POST (url, form, (response) => {
						try {
							Debug.Log (response.Text);
							var jsonWrapperCommon = JsonMapper.ToObject<HJsonWrapperCommon> (response.Text);
							if ( jsonWrapperCommon.serverStatus == ServerStatus.OK) {
								if (jsonWrapperCommon.user != null) {
									HUserData.detail = jsonWrapperCommon.user;
									HUserData.save();
								}
								if (jsonWrapperCommon.stage != null) {
									// The server's stage list replaces the local one wholesale and
									// is cached at once.
									list = jsonWrapperCommon.stage;
									save();
								}
								hResult.successful = true;
							}
							// Runs once the list the server returned is in, so the reported level
							// reflects it.
							KPI.AchievedLevel(GetLevel());

						} catch (System.Exception e) {
							Debug.LogError(e);
							hResult.successful = false;
						}
						completed (hResult);
					}, (errorResponse) => {
						try {
							Debug.Log("save start");
							hResult.successful = false;
							// On a network error the result stored before the request is saved again
							// as it is, for Sync; storing it again would give its coins twice.
							save();
							completed (hResult);
							Debug.Log("save end");
						} catch (System.Exception e) {
							Debug.LogError(e);
						}
					});
				} else {
					// Online, an uncompleted result sends nothing, stores nothing and reports the
					// HResult as constructed.
					completed (hResult);
				}
			} else {
				// Offline the result is only stored locally, with saved false, for Sync to send
				// later.
				HStageData.Instance.SaveLocalStageResult(result);
				completed (hResult);
			}
		}


		/// <summary>
		/// Merges a completed result into its record: a new record copies the result, and an
		/// existing one keeps the larger of each of coin, score and star. Example: a stored score
		/// of 900 and 2 stars with a result of 700 and 3 stars ends at 900 and 3. Either way saved
		/// becomes false so Sync picks it up.
		/// </summary>
		void SaveLocalStageResult(InGame.Result result) {
			
			if (result.completed) {
				var savedStage = Find(result.stageId);
				if (savedStage == null) {
					savedStage = new HStage ();
					savedStage.stageId = result.stageId;
					savedStage.areaId = result.areaId;
					savedStage.coin = result.coin;
					savedStage.score = result.scoreAll;
					savedStage.star = result.starCount;
					savedStage.saved = false;
					list.Add (savedStage);
				} else {
					savedStage.coin = savedStage.coin < result.coin ? result.coin : savedStage.coin;				//If stage already exists
					savedStage.score = savedStage.score < result.scoreAll ? result.scoreAll : savedStage.score;		//update higher score
					savedStage.star =savedStage.star < result.starCount ? result.starCount : savedStage.star;
					savedStage.saved = false;
				}
				// Called with the result's coin on every completed result, even when the stored
				// coin does not rise.
				HUserData.offlineStageEnd (result.coin);
			}
			// Runs for uncompleted results too, rewriting the unchanged list.
			save();
		}




		/**
		 * Stage information in offline.
		 */
		public static void Sync(OnComplete completed) {
			// Reads the cache rather than list, so only what save last wrote is sent; each record
			// with saved false becomes one entry with its own verify value and check code.
			var targetList = new List<HStage>();
			var stageJson = "";
			if (PlayerPrefs.HasKey("stage")) {
				stageJson = HUtil.Decrypt(PlayerPrefs.GetString("stage"), "STAGE_KEY_PLACEHOLDER_32_BYTES__", "STAGE_IV_PLACEHOLDER_32_BYTES___" );
				var cacheList = JsonMapper.ToObject<List<HStage>>(stageJson.TrimEnd('\0'));
				if (cacheList != null) {
					targetList = cacheList;
				}
			}
			var http = new Http ();
			var form = new WWWForm ();
			var inputParam = new Dictionary<string, object> ();
			var inputArray = new List<Dictionary<string, object>>();
			foreach(HStage stage in  targetList){
				if (!stage.saved) {
					inputParam = new Dictionary<string, object> ();
					inputParam.Add ("userId", HUserData.detail.userId);
					inputParam.Add ("stageId", stage.stageId);
					inputParam.Add ("areaId", stage.areaId);    
					inputParam.Add ("star", stage.star);
					inputParam.Add ("score", stage.score);
					inputParam.Add ("coin", stage.coin);
					var verify = HUtil.PasswordGenerator (8);
					inputParam.Add ("verify", verify);
					inputParam.Add ("checkCode", HUtil.CreateCheckCode (HUserData.detail.loginDt, verify));
					inputArray.Add(inputParam);
				}
			}

			// With nothing unsaved no request is made and completed runs at once.
			if (inputArray.Count != 0) {
				form.AddField ("inputarray", MiniJSON.Json.Serialize(inputArray));
				var url = HRequestParam.GetUrl () + "sync_stage.php";
				http.POST (url, form, (response) => {
					try {
						Debug.Log (response.Text);
						var jsonWrapperCommon = JsonMapper.ToObject<HJsonWrapperCommon> (response.Text);
						// A non-OK status changes nothing locally, but completed still runs.
						if (jsonWrapperCommon.serverStatus == ServerStatus.OK) {
							if (jsonWrapperCommon.user != null) {
								HUserData.detail = jsonWrapperCommon.user;
								HUserData.save ();
							}
							if (jsonWrapperCommon.stage != null) {
								list = jsonWrapperCommon.stage;
								save ();
							}
						}
					} catch (System.Exception e) {
						Debug.LogError (e);
					}
					completed ();
				}, (errorResponse) => {
					// On a request error the current list is written to the cache again, so its
					// unsaved records remain for the next Sync.
					save();
					completed ();
				});
			} else {
				completed ();
			}
		}


		/// <summary>
		/// Returns the id of the record with the highest StageData index, or null for an empty
		/// list. Example: records at indexes 2 and 5 return the id at index 5; if every index is 0
		/// or below, index 0 is used.
		/// </summary>
		public static string TopStage(){
			var stageIndex = 0;
			var value = 0;
			if (list.Count == 0) {
				return null;
			}

			foreach(HStage stage in  list){
				value = StageData.FindIndexStage (stage.stageId);
				if (stageIndex < value) {
					stageIndex = value;
				}
			}
			var stageList = StageData.GetStageList();
			return stageList [stageIndex].stageId;

		}



		/**
		 * Get star number
		 */
		public static int GetSumStar(string areaId = null){
			// With no area id, stars are summed over every record.
			if (areaId == null) {
				return list.Select (d => d.star).Sum ();
			}
			IEnumerable<StageAreaStar> data;
			var stageList = StageData.GetStageList ();
			// Each record's area comes from the StageData entry with the same stage id, not from
			// the record's own areaId.
			data = list.Select (x => {
				var y = stageList.FirstOrDefault (z => z.stageId == x.stageId);
				return new StageAreaStar(x.stageId, y.areaId, x.star);
				});
			// Example: records with 3 and 2 stars in area A and 1 star in B give 5 for A.
			IEnumerable<StageAreaStar> result = data.Where (datum => datum.areaId == areaId);

			return result.Select (d => d.star).Sum ();

		}
	}
}
// ReSharper restore CheckNamespace
