using System;
using System.Collections.Generic;
using UnityEngine;
using Teltetor.WWW;
using Teltetor.Services.Network.Json;
using MiniJSON;
using LitJson;

namespace DravaLin
{
	/// <summary>
	/// The player's Facebook link, kept in PlayerPrefs and told to the server, which finds the
	/// player's friends by it. The first login ever makes the server hold a gift of rubies for the
	/// mailbox.
	/// </summary>
	public class HFacebookData : Singleton<HFacebookData>
	{
		private const string PlayerPrefsKey = "facebook";
		private const string FirstLoginRewardMessageId = "Loc_Reward_FacebookLogin";

		public static HFacebook detail = Load();

		private static HFacebook Load()
		{
			var facebook = new HFacebook();
			string fbId = HUtil.GetEncryptPlayerPrefs(PlayerPrefsKey);
			facebook.fbId = fbId == string.Empty ? null : fbId;
			return facebook;
		}

		/// <summary>
		/// Sends the Facebook id with the user id; the answer hands over the messages kept
		/// for the player, the first login's gift among them, and the friends who help open the
		/// next area.
		/// </summary>
		public static void Login(Action<HResult> completed, string fbId)
		{
			detail.fbId = fbId;
			HUtil.SetEncryptPlayerPrefs(PlayerPrefsKey, fbId);
			var input = new Dictionary<string, object>();
			input.Add("userId", HUserData.GetId());
			input.Add("fbId", fbId);
			Post("facebook_login.php", input, (answer) => {
				HMessageData.list = answer.message;
				HAreaData.helper = answer.helper != null ? answer.helper : new HArea();
				if (answer.message != null && answer.message.Exists(m => m.messageId == FirstLoginRewardMessageId))
				{
					detail.firstLoginReward = HFlg.TRUE;
				}
			}, completed);
		}

		public static void Logout(Action<HResult> completed)
		{
			detail.fbId = null;
			PlayerPrefs.DeleteKey(PlayerPrefsKey);
			var input = new Dictionary<string, object>();
			input.Add("userId", HUserData.GetId());
			Post("facebook_logout.php", input, null, completed);
		}

		/// <summary>
		/// Friends invited through the app request dialog, counted by the server.
		/// </summary>
		public static void Invite(string[] to, Action<HResult> completed)
		{
			var input = new Dictionary<string, object>();
			input.Add("userId", HUserData.GetId());
			input.Add("fbIds", new List<string>(to));
			Post("facebook_invite.php", input, null, completed);
		}

		/// <summary>
		/// Posts inputparam; on Normal the answer's user replaces the local copy and taken sees
		/// the rest. Offline nothing is sent and the result is unsuccessful.
		/// </summary>
		private static void Post(string endpoint, Dictionary<string, object> input, Action<HJsonWrapperCommon> taken, Action<HResult> completed)
		{
			var result = new HResult();
			result.successful = false;
			if (!HUtil.Onlined)
			{
				if (completed != null)
				{
					completed(result);
				}
				return;
			}
			var form = new WWWForm();
			form.AddField("inputparam", Json.Serialize(input));
			new Http().POST(HRequestParam.GetUrl() + endpoint, form, (response) => {
				try
				{
					Debug.Log(response.Text);
					var answer = JsonMapper.ToObject<HJsonWrapperCommon>(response.Text);
					if ((int)answer.serverStatus == (int)ServerStatusType.Normal)
					{
						if (answer.user != null)
						{
							HUserData.detail = answer.user;
							HUserData.save();
						}
						if (taken != null)
						{
							taken(answer);
						}
						result.successful = true;
					}
				}
				catch (Exception e)
				{
					Debug.LogError(e);
				}
				if (completed != null)
				{
					completed(result);
				}
			}, (errorResponse) => {
				if (completed != null)
				{
					completed(result);
				}
			});
		}
	}
}
