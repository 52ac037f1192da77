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
	/// The daily login bonus: one roulette turn a day, its prize picked when the day's bonus is
	/// first looked at. Online the server picks it and gives it; offline it is picked here, and
	/// the day of the last prize taken is kept in PlayerPrefs.
	/// </summary>
	public class HBonusData : Singleton<HBonusData>
	{
		private const string PlayerPrefsKey = "bonus";

		private static HBonus bonus;
		private static List<HBonusRoulette> roulette;

		/// <summary>
		/// Today's bonus.
		/// </summary>
		public static HBonus detail
		{
			get
			{
				if (bonus == null)
				{
					Initialize();
				}
				return bonus;
			}
		}

		/// <summary>
		/// The roulette's slots, in order.
		/// </summary>
		public static List<HBonusRoulette> list
		{
			get
			{
				if (roulette == null)
				{
					Initialize();
				}
				return roulette;
			}
		}

		public static void Initialize()
		{
			var table = MasterData.Load<HBonusTable>("BonusRoulette");
			roulette = table.slots;
			bonus = new HBonus();
			bonus.Type = table.type;
			bool taken = HUtil.GetEncryptPlayerPrefs(PlayerPrefsKey) == Today();
			bonus.isTurn = !taken;
			bonus.Received = taken;
			if (taken || roulette.Count == 0)
			{
				return;
			}
			int index = UnityEngine.Random.Range(0, roulette.Count);
			var prize = roulette[index];
			bonus.SlotNum = index + 1;
			bonus.Coin = prize.coin;
			bonus.Ruby = prize.ruby;
			bonus.MsgId = prize.msgId;
			bonus.itemIcon = prize.itemIcon;
		}

		/// <summary>
		/// Online, today's bonus and roulette from the server; offline, picked here.
		/// </summary>
		public static void Load(Action<HResult> completed)
		{
			if (!HUtil.Onlined)
			{
				Initialize();
				completed(new HResult());
				return;
			}
			Post("get_bonus.php", (result, answer) => {
				if (result.successful)
				{
					bonus = answer.bonus;
					roulette = answer.roulette;
				}
				completed(result);
			});
		}

		/// <summary>
		/// Sends the user id to the endpoint; on Normal the answer's user replaces the local one.
		/// The answer goes to the callback, null on an HTTP error.
		/// </summary>
		private static void Post(string endpoint, Action<HResult, HJsonWrapperCommon> completed)
		{
			HResult result = new HResult ();
			result.successful = false;

			Http http = new Http();
			WWWForm wwwForm = new WWWForm();

			var inputParams = new Dictionary<string, object>();
			inputParams.Add("userId", HUserData.GetId());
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
							result.successful = true;
						}
						completed(result, _param);
					}
					catch(Exception e)
					{
						Debug.LogError(e);
					}
				}, delegate(HttpResponse errorResponse) {
					completed(result, null);
				}
			);
		}

		/// <summary>
		/// Takes today's prize into the user data. If it was already taken the call still
		/// succeeds and detail.Received tells so; otherwise Received turns true after the callback.
		/// Online the server gives it and refuses a second claim that day.
		/// </summary>
		public static void Receive(Action<HResult> completed)
		{
			var result = new HResult();
			var today = detail;
			if (today.Received || !today.isTurn)
			{
				if (completed != null)
				{
					completed(result);
				}
				return;
			}
			if (HUtil.Onlined)
			{
				// The server gives the prize. A refusal brings its bonus, which tells whether it
				// was already taken.
				Post("receive_bonus.php", (received, answer) => {
					if (!received.successful && answer != null && answer.bonus != null)
					{
						bonus = answer.bonus;
					}
					if (completed != null)
					{
						completed(received);
					}
					if (received.successful)
					{
						HUtil.SetEncryptPlayerPrefs(PlayerPrefsKey, Today());
						today.Received = true;
					}
				});
				return;
			}
			HUserData.detail.coin += today.Coin;
			HUserData.detail.ruby += today.Ruby;
			HUserData.detail.saved = false;
			HUserData.save();
			HUtil.SetEncryptPlayerPrefs(PlayerPrefsKey, Today());
			if (completed != null)
			{
				completed(result);
			}
			today.Received = true;
		}

		private static string Today()
		{
			return DateTime.Now.ToString("yyyy-MM-dd");
		}
	}
}
