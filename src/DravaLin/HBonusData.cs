using System;
using System.Collections.Generic;
using UnityEngine;

namespace DravaLin
{
	/// <summary>
	/// The daily login bonus: one roulette turn a day, its prize picked when the day's bonus is
	/// first looked at. The day of the last prize taken is kept in PlayerPrefs.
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
		/// Takes today's prize into the user data. If it was already taken the call still
		/// succeeds and detail.Received tells so; otherwise Received turns true after the callback.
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
