using System;
using System.Collections.Generic;
using UnityEngine;

namespace DravaLin
{
	/// <summary>
	/// The player's Facebook link, kept in PlayerPrefs. The first login ever puts a gift of
	/// rubies in the mailbox.
	/// </summary>
	public class HFacebookData : Singleton<HFacebookData>
	{
		private const string PlayerPrefsKey = "facebook";
		private const string RewardedKey = "facebookRewarded";
		private const int FirstLoginRewardRuby = 5;
		private const string FirstLoginRewardMessageId = "Loc_Reward_FacebookLogin";

		public static HFacebook detail = Load();

		private static HFacebook Load()
		{
			var facebook = new HFacebook();
			string fbId = HUtil.GetEncryptPlayerPrefs(PlayerPrefsKey);
			facebook.fbId = fbId == string.Empty ? null : fbId;
			return facebook;
		}

		public static void Login(Action<HResult> completed, string fbId)
		{
			var result = new HResult();
			detail.fbId = fbId;
			HUtil.SetEncryptPlayerPrefs(PlayerPrefsKey, fbId);
			if (!PlayerPrefs.HasKey(RewardedKey))
			{
				var gift = new HMessage();
				gift.messageType = HMessageType.COMPENSATION_RUBY;
				gift.messageId = FirstLoginRewardMessageId;
				gift.number = FirstLoginRewardRuby;
				HMessageData.list = new List<HMessage> { gift };
				detail.firstLoginReward = HFlg.TRUE;
				PlayerPrefs.SetInt(RewardedKey, 1);
			}
			if (completed != null)
			{
				completed(result);
			}
		}

		public static void Logout(Action<HResult> completed)
		{
			var result = new HResult();
			detail.fbId = null;
			PlayerPrefs.DeleteKey(PlayerPrefsKey);
			if (completed != null)
			{
				completed(result);
			}
		}

		/// <summary>
		/// Friends invited through the app request dialog.
		/// </summary>
		public static void Invite(string[] to, Action<HResult> completed)
		{
			var result = new HResult();
			if (to != null)
			{
				Debug.Log("invited " + string.Join(",", to));
			}
			if (completed != null)
			{
				completed(result);
			}
		}
	}
}
