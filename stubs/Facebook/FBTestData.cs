// Stand-in for Facebook's servers behind the SDK: the local test profile, its friends and its received app requests, read from friends.json beside the program. FACEBOOK_PROFILE names the profile: "me" of the file (the default) or one of its friends.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Facebook.Unity
{
	internal static class FBTestData
	{
		public const string FileName = "friends.json";
		public const string ProfileSetting = "FACEBOOK_PROFILE";

		static Dictionary<string, object> data;

		/// <summary>
		/// The test profile: the friend of the file that the setting names, with the fields it
		/// lacks taken from "me"; else "me" of the file.
		/// </summary>
		public static Dictionary<string, object> Me
		{
			get
			{
				var me = Section("me") as Dictionary<string, object> ?? new Dictionary<string, object>();
				var chosen = FindUser(Users("friends"), Environment.GetEnvironmentVariable(ProfileSetting));
				if (chosen == null)
				{
					return me;
				}
				var profile = new Dictionary<string, object>(me);
				foreach (var pair in chosen)
				{
					profile[pair.Key] = pair.Value;
				}
				return profile;
			}
		}

		/// <summary>
		/// Friends who play the game (Graph's /me/friends): everyone else of "me" and its friends.
		/// </summary>
		public static List<Dictionary<string, object>> Friends
		{
			get
			{
				var people = Users("friends");
				var me = Section("me") as Dictionary<string, object>;
				if (me != null)
				{
					people.Insert(0, me);
				}
				var myId = MyId;
				people.RemoveAll(user => user.ContainsKey("id") && user["id"] as string == myId);
				return people;
			}
		}

		/// <summary>
		/// Friends who don't play it yet (Graph's /me/invitable_friends).
		/// </summary>
		public static List<Dictionary<string, object>> InvitableFriends
		{
			get { return Users("invitable_friends"); }
		}

		/// <summary>
		/// App requests sent to the test profile (Graph's /me/apprequests): those whose id ends
		/// with its id.
		/// </summary>
		public static List<Dictionary<string, object>> AppRequests
		{
			get
			{
				var myId = MyId;
				var requests = Users("apprequests");
				requests.RemoveAll(request => !(request["id"] as string ?? string.Empty).EndsWith("_" + myId));
				return requests;
			}
		}

		public static string MyId
		{
			get { return Me.ContainsKey("id") ? Me["id"] as string : null; }
		}

		static List<Dictionary<string, object>> Users(string key)
		{
			var list = new List<Dictionary<string, object>>();
			var section = Section(key) as List<object>;
			if (section == null)
			{
				return list;
			}
			foreach (var one in section)
			{
				var user = one as Dictionary<string, object>;
				if (user != null)
				{
					list.Add(user);
				}
			}
			return list;
		}

		static object Section(string key)
		{
			if (data == null)
			{
				data = Load();
			}
			object value;
			return data.TryGetValue(key, out value) ? value : null;
		}

		static Dictionary<string, object> Load()
		{
			var path = DataFile.Find("Facebook", FileName);
			if (path == null)
			{
				Debug.LogWarning("[Facebook stand-in] " + FileName + " not found: no profile, no friends");
				return new Dictionary<string, object>();
			}
			var parsed = MiniJSON.Json.Deserialize(File.ReadAllText(path)) as Dictionary<string, object>;
			if (parsed == null)
			{
				Debug.LogWarning("[Facebook stand-in] " + path + " is not a JSON object");
				return new Dictionary<string, object>();
			}
			return parsed;
		}

		/// <summary>
		/// A user as Graph returns it: id always, then each field asked for that the user has.
		/// The picture comes as {"data": {"url": ...}} like Graph's picture field.
		/// </summary>
		public static Dictionary<string, object> Fields(Dictionary<string, object> user, List<string> fields)
		{
			var answer = new Dictionary<string, object>();
			answer["id"] = user.ContainsKey("id") ? user["id"] : null;
			foreach (var field in fields)
			{
				if (field == "id" || !user.ContainsKey(field))
				{
					continue;
				}
				if (field == "picture")
				{
					var picture = new Dictionary<string, object> { { "url", user["picture"] }, { "is_silhouette", false } };
					answer["picture"] = new Dictionary<string, object> { { "data", picture } };
				}
				else
				{
					answer[field] = user[field];
				}
			}
			return answer;
		}

		public static Dictionary<string, object> FindUser(List<Dictionary<string, object>> users, string id)
		{
			return users.Find(user => user.ContainsKey("id") && user["id"] as string == id);
		}
	}
}
