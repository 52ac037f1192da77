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
	/// The mailbox, kept in PlayerPrefs. The server hands each message over once (in the answers
	/// of recovery_heart, send_serial and receive_message) and keeps it until the player takes it
	/// there, which adds its gift to the user the server keeps (offline it can't be taken). A
	/// message made on the device adds its gift to the user data here.
	/// </summary>
	public class HMessageData : Singleton<HMessageData>
	{
		private const string PlayerPrefsKey = "message";
		private const string ShareRewardKey = "shareReward";
		private const string ShareRewardMessageId = "Loc_Reward_Share";

		private static List<HMessage> messages;

		/// <summary>
		/// The messages in the mailbox. Setting it adds the given messages, just handed over by
		/// the server, to the ones already kept.
		/// </summary>
		public static List<HMessage> list
		{
			get
			{
				if (messages == null)
				{
					load();
				}
				return messages;
			}
			set
			{
				if (messages == null)
				{
					load();
				}
				if (value != null)
				{
					messages.AddRange(value);
				}
				save();
			}
		}

		private static void load()
		{
			messages = new List<HMessage>();
			string json = HUtil.GetEncryptPlayerPrefs(PlayerPrefsKey);
			if (json != string.Empty)
			{
				var saved = JsonMapper.ToObject<List<HMessage>>(json);
				if (saved != null)
				{
					messages = saved;
				}
			}
		}

		private static void save()
		{
			HUtil.SetEncryptPlayerPrefs(PlayerPrefsKey, JsonMapper.ToJson(messages));
		}

		/// <summary>
		/// Takes one message.
		/// </summary>
		public static void Receive(Action<HResult> completed, HMessage message)
		{
			ReceiveSelect(completed, new List<HMessage> { message });
		}

		/// <summary>
		/// Takes the given messages: gifts go into the user data, friends' requests are answered.
		/// Online, the messages the server handed over are taken there first, and its answer
		/// brings the user and the messages not yet handed over; an empty selection takes nothing
		/// and only does that.
		/// </summary>
		public static void ReceiveSelect(Action<HResult> completed, List<HMessage> selection)
		{
			if (!HUtil.Onlined)
			{
				// What the server keeps can be taken only there: offline that take fails.
				if (selection.Exists(m => m.messageNo > 0))
				{
					if (completed != null)
					{
						completed(new HResult { successful = false });
					}
					return;
				}
				TakeHere(completed, selection);
				return;
			}
			var result = new HResult();
			result.successful = false;
			var handed = selection.FindAll(m => m.messageNo > 0);
			var made = selection.FindAll(m => m.messageNo <= 0);

			Http http = new Http();
			WWWForm wwwForm = new WWWForm();

			var inputParams = new Dictionary<string, object>();
			inputParams.Add("userId", HUserData.GetId());
			inputParams.Add("messageNos", handed.ConvertAll(m => m.messageNo));
			wwwForm.AddField("inputparam", Json.Serialize(inputParams));

			string url = HRequestParam.GetUrl() + "receive_message.php";
			http.POST(url, wwwForm, delegate(HttpResponse response)
				{
					try
					{
						Debug.Log(response.Text);
						HJsonWrapperCommon _param = JsonMapper.ToObject<HJsonWrapperCommon>( response.Text );
						if( (int)_param.serverStatus == (int)ServerStatusType.Normal ) {
							foreach (HMessage message in handed)
							{
								list.Remove(message);
								Answer(message);
							}
							if( _param.user != null ) {
								HUserData.detail = _param.user;
								HUserData.save ();
							}
							list = _param.message;
							TakeHere(completed, made);
							return;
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

		/// <summary>
		/// Takes the messages on the device. An empty selection takes nothing and leaves the list
		/// as it is.
		/// </summary>
		private static void TakeHere(Action<HResult> completed, List<HMessage> selection)
		{
			var result = new HResult();
			try
			{
				foreach (HMessage message in new List<HMessage>(selection))
				{
					if (!list.Remove(message))
					{
						continue;
					}
					Take(message);
				}
				if (selection.Count > 0)
				{
					save();
					HUserData.save();
				}
			}
			catch (Exception e)
			{
				Debug.LogError(e);
				result.successful = false;
				result.status = HResultStatus.Error;
			}
			if (completed == null)
			{
				return;
			}
			// Online, the hearts taken go to the server before the caller asks it for the user again.
			if (result.successful && !HUserData.detail.saved && HUtil.Onlined)
			{
				HUserData.Sync(() => completed(result));
				return;
			}
			completed(result);
		}

		private static void Take(HMessage message)
		{
			int number = message.number > 0 ? message.number : 1;
			switch (message.messageType)
			{
				case HMessageType.HEART:
				case HMessageType.SHARE:
				case HMessageType.COMPENSATION_HEART:
					HUserData.detail.heart += number;
					break;
				case HMessageType.COMPENSATION_RUBY:
					HUserData.detail.ruby += number;
					break;
				case HMessageType.COMPENSATION_COIN:
					HUserData.detail.coin += number;
					break;
				default:
					Answer(message);
					break;
			}
			// Kept as unsent so the sync tells the server.
			HUserData.detail.saved = false;
		}

		/// <summary>
		/// Answers a friend's request that the player took.
		/// </summary>
		private static void Answer(HMessage message)
		{
			switch (message.messageType)
			{
				case HMessageType.GIVE_HEART:
					// A friend asked for a heart: taking the request sends one back.
					var heart = new HMessage();
					heart.messageType = HMessageType.HEART;
					heart.fromFbId = message.toFbId;
					heart.toFbId = message.fromFbId;
					Send(null, new List<HMessage> { heart }, false);
					break;
				case HMessageType.AREA:
					Debug.Log("helped " + message.fromFbId + " open area " + message.areaId);
					break;
			}
		}

		/// <summary>
		/// Sends messages to friends: the server keeps each for the users with the friend's
		/// Facebook id and records the send, from which the friend's flags come.
		/// </summary>
		public static void Send(Action<HResult> completed, List<HMessage> sendList, bool alert)
		{
			var result = new HResult();
			result.successful = false;

			Http http = new Http();
			WWWForm wwwForm = new WWWForm();

			var messages = new List<Dictionary<string, object>>();
			foreach (HMessage message in sendList)
			{
				var one = new Dictionary<string, object>();
				one.Add("messageType", (int)message.messageType);
				one.Add("toFbId", message.toFbId);
				one.Add("areaId", message.areaId);
				messages.Add(one);
			}
			var inputParams = new Dictionary<string, object>();
			inputParams.Add("userId", HUserData.GetId());
			inputParams.Add("message", messages);
			wwwForm.AddField("inputparam", Json.Serialize(inputParams));

			string url = HRequestParam.GetUrl() + "send_message.php";
			http.POST(url, wwwForm, delegate(HttpResponse response)
				{
					try
					{
						Debug.Log(response.Text);
						HJsonWrapperCommon _param = JsonMapper.ToObject<HJsonWrapperCommon>( response.Text );
						// Sending changes nothing of the sender's user.
						result.successful = (int)_param.serverStatus == (int)ServerStatusType.Normal;
					}
					catch(Exception e)
					{
						Debug.LogError(e);
					}
					if (completed != null)
					{
						completed(result);
					}
				}, delegate(HttpResponse errorResponse) {
					if (completed != null)
					{
						completed(result);
					}
				}
			);
		}

		/// <summary>
		/// A share earns one heart a day, put in the mailbox.
		/// </summary>
		public static void ShareReward(Action<HResult> completed)
		{
			var result = new HResult();
			string today = DateTime.Now.ToString("yyyy-MM-dd");
			if (HUtil.GetEncryptPlayerPrefs(ShareRewardKey) == today)
			{
				result.successful = false;
			}
			else
			{
				var message = new HMessage();
				message.messageType = HMessageType.SHARE;
				message.messageId = ShareRewardMessageId;
				message.number = 1;
				list = new List<HMessage> { message };
				HUtil.SetEncryptPlayerPrefs(ShareRewardKey, today);
			}
			if (completed != null)
			{
				completed(result);
			}
		}
	}
}
