using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using DravaLin;

/// <summary>
/// Friends' app requests to the player become mail: a heart sent, a heart asked for, a gate key
/// asked for. Each request turns into mail once; the ids already taken are kept in PlayerPrefs.
/// Runs when the world map opens with Facebook connected.
/// </summary>
public class FacebookRequestMail : MonoBehaviour
{
	private const string PlayerPrefsKey = "FBRequestMail";

	void Start()
	{
		if (FacebookManager.IsLoggedIn && FacebookManager.Friends != null)
		{
			FB.API("/me/apprequests", HttpMethod.GET, ReceiveAppRequests);
		}
	}

	void ReceiveAppRequests(IGraphResult result)
	{
		if (!string.IsNullOrEmpty(result.Error) || result.ResultDictionary == null)
		{
			Debug.LogWarning("[FacebookRequestMail] /me/apprequests: " + result.Error);
			return;
		}
		var data = result.ResultDictionary["data"] as IList;
		if (data == null)
		{
			return;
		}
		List<string> taken = LoadTaken();
		var messages = new List<HMessage>();
		foreach (Dictionary<string, object> request in data)
		{
			string id = request["id"] as string;
			if (string.IsNullOrEmpty(id) || taken.Contains(id))
			{
				continue;
			}
			taken.Add(id);
			HMessage message = ToMessage(request);
			if (message != null)
			{
				messages.Add(message);
			}
		}
		if (messages.Count > 0)
		{
			// Setting the list adds the new mail to what the mailbox keeps.
			HMessageData.list = messages;
			Debug.Log("[FacebookRequestMail] " + messages.Count + " requests put in the mailbox");
		}
		SaveTaken(taken);
		if (MailButton.instance != null)
		{
			MailButton.instance.RefreshBadge();
		}
	}

	/// <summary>
	/// The request as a mailbox message, from a friend to the player; null for a sender who is not a
	/// friend playing the game. Its kind is the request's data when it names one ("HEART",
	/// "GIVE_HEART", "AREA" or "AREA:AR02"), otherwise what its text asks: a gate key, a heart (a
	/// question), or else a heart given.
	/// </summary>
	HMessage ToMessage(Dictionary<string, object> request)
	{
		var from = request.ContainsKey("from") ? request["from"] as Dictionary<string, object> : null;
		string fromId = from != null ? from["id"] as string : null;
		FacebookFriend friend = fromId != null ? FacebookManager.Friends.Find(f => f.id == fromId) : null;
		if (friend == null)
		{
			return null;
		}
		var message = new HMessage();
		message.fromFbId = fromId;
		message.toFbId = FacebookManager.MyProfile.id;
		message.number = 1;

		string kind = request.ContainsKey("data") ? request["data"] as string : null;
		string text = request.ContainsKey("message") ? (request["message"] as string ?? string.Empty) : string.Empty;
		string lower = text.ToLowerInvariant();
		if (!string.IsNullOrEmpty(kind))
		{
			string[] parts = kind.Split(':');
			switch (parts[0])
			{
			case "GIVE_HEART":
				message.messageType = HMessageType.GIVE_HEART;
				break;
			case "AREA":
				message.messageType = HMessageType.AREA;
				message.areaId = parts.Length > 1 ? parts[1] : null;
				break;
			default:
				message.messageType = HMessageType.HEART;
				break;
			}
		}
		else if (lower.Contains("gate") || lower.Contains("key"))
		{
			message.messageType = HMessageType.AREA;
		}
		else if (text.TrimEnd().EndsWith("?"))
		{
			message.messageType = HMessageType.GIVE_HEART;
		}
		else
		{
			message.messageType = HMessageType.HEART;
		}
		// A gate key is asked for the area the friend plays in.
		if (message.messageType == HMessageType.AREA && message.areaId == null && !string.IsNullOrEmpty(friend.stageId))
		{
			StageList.Detail stage = StageData.FindStage(friend.stageId);
			message.areaId = stage != null ? stage.areaId : null;
		}
		return message;
	}

	static List<string> LoadTaken()
	{
		var taken = new List<string>();
		string json = HUtil.GetEncryptPlayerPrefs(PlayerPrefsKey);
		if (json != string.Empty)
		{
			var saved = LitJson.JsonMapper.ToObject<List<string>>(json);
			if (saved != null)
			{
				taken = saved;
			}
		}
		return taken;
	}

	static void SaveTaken(List<string> taken)
	{
		HUtil.SetEncryptPlayerPrefs(PlayerPrefsKey, LitJson.JsonMapper.ToJson(taken));
	}
}
