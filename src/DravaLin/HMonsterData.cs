using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using MiniJSON;
using Teltetor.WWW;
using Teltetor.Services.Network.Json;

namespace DravaLin
{
	/// <summary>
	/// The player's boost monsters and the unit of three taken into a stage, kept in PlayerPrefs.
	/// A used monster sleeps for its recovery minutes; it can be woken early for its cost.
	/// A new player has every monster awake but BM_04, which the stage 11 tutorial wakes.
	/// Online the server keeps the monsters' sleep: use, wake-up and the remaining times go
	/// through it and its answer's list replaces this one.
	/// </summary>
	public class HMonsterData : Singleton<HMonsterData>
	{
		private const string ListKey = "monster";
		private const string UnitKey = "monsterUnit";
		private const string TutorialMonsterId = "BM_04";
		private static readonly string[] DefaultUnit = { "BM_01", "BM_02", TutorialMonsterId };

		private static List<HMonster> monsters;
		private static List<string> unit;

		/// <summary>
		/// The monsters. Setting it takes the list the server answered, each sleeping one until
		/// its remaining time is up, and keeps it.
		/// </summary>
		public static List<HMonster> list
		{
			get
			{
				return monsters;
			}
			set
			{
				monsters = value;
				var now = DateTime.Now;
				foreach (var monster in monsters)
				{
					if (monster.remainingTime >= 0)
					{
						monster.Sleep(now, monster.remainingTime);
					}
				}
				HUtil.SetEncryptPlayerPrefs(ListKey, JsonMapper.ToJson(monsters));
			}
		}

		/// <summary>
		/// Loads the saved monsters, or makes a new player's.
		/// </summary>
		public static void Initialize()
		{
			monsters = null;
			unit = null;
			string json = HUtil.GetEncryptPlayerPrefs(ListKey);
			if (json != string.Empty)
			{
				monsters = JsonMapper.ToObject<List<HMonster>>(json);
			}
			if (monsters == null)
			{
				monsters = new List<HMonster>();
			}
			// Every monster of the master data has a record.
			foreach (var master in MasterData.BoostMonster.details)
			{
				if (list.Find(m => m.monsterId == master.id) == null)
				{
					var monster = new HMonster();
					monster.monsterId = master.id;
					if (master.id == TutorialMonsterId)
					{
						monster.Sleep(DateTime.Now, master.recoveryMinutes * 60);
					}
					list.Add(monster);
				}
			}

			json = HUtil.GetEncryptPlayerPrefs(UnitKey);
			if (json != string.Empty)
			{
				unit = JsonMapper.ToObject<List<string>>(json);
			}
			if (unit == null || unit.Count != DefaultUnit.Length)
			{
				unit = new List<string>(DefaultUnit);
			}
			save();
		}

		private static void save()
		{
			HUtil.SetEncryptPlayerPrefs(ListKey, JsonMapper.ToJson(list));
			HUtil.SetEncryptPlayerPrefs(UnitKey, JsonMapper.ToJson(unit));
		}

		private static void Refresh()
		{
			if (list == null || unit == null)
			{
				Initialize();
			}
			var now = DateTime.Now;
			foreach (var monster in list)
			{
				monster.Refresh(now);
			}
		}

		/// <summary>
		/// The player's record of a monster, its remaining time worked out now; null if unknown.
		/// </summary>
		public static HMonster Find(string monsterId)
		{
			Refresh();
			return list.Find(m => m.monsterId == monsterId);
		}

		/// <summary>
		/// The three monsters of the unit, in slot order.
		/// </summary>
		public static List<HMonster> FindUnit()
		{
			Refresh();
			var monsters = new List<HMonster>();
			foreach (var id in unit)
			{
				var monster = list.Find(m => m.monsterId == id);
				if (monster != null)
				{
					monsters.Add(monster);
				}
			}
			return monsters;
		}

		/// <summary>
		/// Keeps the given monsters as the unit.
		/// </summary>
		public static void SaveUnit(Action<HResult> completed, List<HMonster> monsters)
		{
			var result = new HResult();
			Refresh();
			if (monsters == null || monsters.Count != DefaultUnit.Length || monsters.Contains(null))
			{
				result.successful = false;
				result.status = HResultStatus.Error;
			}
			else
			{
				unit = monsters.ConvertAll(m => m.monsterId);
				save();
			}
			if (completed != null)
			{
				completed(result);
			}
		}

		/// <summary>
		/// Brings the remaining times up to date: monsters whose time has passed are awake.
		/// </summary>
		public static void RecoveryMonster(Action<HResult> completed, string monsterId = null)
		{
			if (HUtil.Onlined)
			{
				Post("recovery_monster.php", monsterId, null, completed);
				return;
			}
			var result = new HResult();
			Refresh();
			save();
			if (monsterId != null && list.Find(m => m.monsterId == monsterId) == null)
			{
				result.successful = false;
				result.status = HResultStatus.Error;
			}
			if (completed != null)
			{
				completed(result);
			}
		}

		/// <summary>
		/// Wakes a sleeping monster for its cost in coins or rubies.
		/// </summary>
		public static void WakeUpMonster(Action<HResult> completed, string monsterId)
		{
			var result = new HResult();
			result.successful = false;
			var master = MasterData.BoostMonster.Find(monsterId);
			if (HUtil.Onlined)
			{
				Post("wakeup_monster.php", monsterId, null, woken => {
					if (woken.successful)
					{
						KPI.WakeupMonster(master.currency, master.cost, monsterId);
					}
					if (completed != null)
					{
						completed(woken);
					}
				});
				return;
			}
			var monster = Find(monsterId);
			if (master != null && monster != null)
			{
				var user = HUserData.detail;
				bool paid = false;
				if (master.currency == Currency.Coin && user.coin >= master.cost)
				{
					user.coin -= master.cost;
					paid = true;
				}
				else if (master.currency == Currency.Jewel && user.ruby >= master.cost)
				{
					user.ruby -= master.cost;
					paid = true;
				}
				if (paid)
				{
					monster.recoveredDt = null;
					monster.remainingTime = -1;
					user.saved = false;
					HUserData.save();
					save();
					KPI.WakeupMonster(master.currency, master.cost, monsterId);
					result.successful = true;
				}
			}
			if (!result.successful)
			{
				result.status = HResultStatus.Error;
			}
			if (completed != null)
			{
				completed(result);
			}
		}

		/// <summary>
		/// A monster used in a stage goes to sleep for its recovery minutes.
		/// </summary>
		public static void UseMonster(Action<HResult> completed, string stageId, string monsterId)
		{
			if (HUtil.Onlined)
			{
				Post("use_monster.php", monsterId, stageId, completed);
				return;
			}
			var result = new HResult();
			var master = MasterData.BoostMonster.Find(monsterId);
			var monster = Find(monsterId);
			if (master == null || monster == null || monster.remainingTime >= 0)
			{
				result.successful = false;
				result.status = HResultStatus.Error;
			}
			else
			{
				monster.Sleep(DateTime.Now, master.recoveryMinutes * 60);
				save();
				Debug.Log("used " + monsterId + " in " + stageId);
			}
			if (completed != null)
			{
				completed(result);
			}
		}

		/// <summary>
		/// Sends the user id, the monster and the stage (each when given) to the endpoint; on
		/// Normal the answer's user and monster list replace the local ones.
		/// </summary>
		private static void Post(string endpoint, string monsterId, string stageId, Action<HResult> completed)
		{
			HResult result = new HResult ();
			result.successful = false;
			result.status = HResultStatus.Error;

			Http http = new Http();
			WWWForm wwwForm = new WWWForm();

			var inputParams = new Dictionary<string, object>();
			inputParams.Add("userId", HUserData.GetId());
			if (monsterId != null)
			{
				inputParams.Add("monsterId", monsterId);
			}
			if (stageId != null)
			{
				inputParams.Add("stageId", stageId);
			}
			wwwForm.AddField("inputparam", Json.Serialize(inputParams));

			string url = HRequestParam.GetUrl() + endpoint;
			http.POST(url, wwwForm, delegate(HttpResponse response)
				{
					try
					{
						Debug.Log(response.Text);
						HJsonWrapperCommon _param = JsonMapper.ToObject<HJsonWrapperCommon>( response.Text );
						if( (int)_param.serverStatus == (int)ServerStatusType.Normal ) {
							if( _param.user != null ) {
								HUserData.detail = _param.user;
								HUserData.save ();
							}
							if( _param.monster != null ) {
								list = _param.monster;
							}
							result.successful = true;
							result.status = HResultStatus.OK;
						}
						if (completed != null)
						{
							completed(result);
						}
					}
					catch(Exception e)
					{
						Debug.LogError(e);
					}
				}, delegate(HttpResponse errorResponse) {
					if (completed != null)
					{
						completed(result);
					}
				}
			);
		}
	}
}
