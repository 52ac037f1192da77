// Stand-in for the Facebook SDK's FB (Facebook.Unity): signs in as the local test profile of friends.json and answers graph calls, app requests and shares from that data, each on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public static class FB
	{
		/// <summary>
		/// Kept like the SDK's access token, so a later run starts logged in.
		/// </summary>
		const string SessionKey = "FacebookStandIn.Session";

		/// <summary>
		/// The SDK's object, made by Init and kept over scene loads: a program started anew has
		/// none, so its SDK is neither initialized nor logged in until Init.
		/// </summary>
		static GameObject sdkObject;
		static bool isInitialized;
		static bool isLoggedIn;
		static int requestCount;
		static int postCount;

		public static bool IsInitialized
		{
			get { return sdkObject != null && isInitialized; }
		}

		public static bool IsLoggedIn
		{
			get { return sdkObject != null && isLoggedIn; }
		}

		/// <summary>
		/// onHideUnity and authResponse are ignored in this stub, unlike the SDK, which calls
		/// onHideUnity when its overlay hides or shows the game.
		/// </summary>
		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			if (sdkObject == null)
			{
				sdkObject = new GameObject("UnityFacebookSDKPlugin");
				UnityEngine.Object.DontDestroyOnLoad(sdkObject);
				isInitialized = false;
				isLoggedIn = false;
			}
			NextFrame.Later(() => {
				isInitialized = true;
				var myId = FBTestData.MyId;
				isLoggedIn = !string.IsNullOrEmpty(myId) && PlayerPrefs.GetString(SessionKey) == myId;
				Debug.Log("[Facebook stand-in] initialized, logged in: " + isLoggedIn);
				if (onInitComplete != null)
				{
					onInitComplete();
				}
			});
		}

		/// <summary>
		/// This stub only writes to the log, while the SDK records an app activation event with
		/// Facebook.
		/// </summary>
		public static void ActivateApp()
		{
			Debug.Log("[Facebook stand-in] ActivateApp");
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			var granted = permissions != null ? new List<string>(permissions) : new List<string>();
			NextFrame.Later(() => {
				FBResult result;
				var myId = FBTestData.MyId;
				if (!IsInitialized)
				{
					result = FBResult.Failure("FB.Init has not been called");
				}
				else if (string.IsNullOrEmpty(myId))
				{
					result = FBResult.Failure("no test profile");
				}
				else
				{
					isLoggedIn = true;
					PlayerPrefs.SetString(SessionKey, myId);
					PlayerPrefs.Save();
					Debug.Log("[Facebook stand-in] logged in as " + myId);
					result = FBResult.Success(new Dictionary<string, object> {
						{ "user_id", myId },
						{ "access_token", "standin-token-" + myId },
						{ "granted_permissions", granted },
					});
				}
				if (callback != null)
				{
					callback(result);
				}
			});
		}

		public static void LogOut()
		{
			isLoggedIn = false;
			PlayerPrefs.DeleteKey(SessionKey);
			PlayerPrefs.Save();
			Debug.Log("[Facebook stand-in] logged out");
		}

		/// <summary>
		/// Answers /me, /me/friends, /me/invitable_friends and /me/apprequests, with the fields the
		/// query asks for.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			// formData is dropped and method is never checked here, so a POST gets the same answer
			// as a GET, while the SDK sends both to the Graph API.
			NextFrame.Later(() => {
				var result = AnswerGraph(query, method);
				if (callback != null)
				{
					callback(result);
				}
			});
		}

		static FBResult AnswerGraph(string query, HttpMethod method)
		{
			if (!IsLoggedIn)
			{
				return FBResult.Failure("An active access token must be used to query information about the current user.");
			}
			var path = query;
			var fields = new List<string>();
			var mark = query.IndexOf('?');
			if (mark >= 0)
			{
				path = query.Substring(0, mark);
				foreach (var pair in query.Substring(mark + 1).Split('&'))
				{
					if (pair.StartsWith("fields="))
					{
						foreach (var field in pair.Substring("fields=".Length).Split(','))
						{
							if (field.Length > 0)
							{
								fields.Add(field);
							}
						}
					}
				}
			}
			path = path.Trim('/');
			switch (path)
			{
			case "me":
				if (fields.Count == 0)
				{
					fields.Add("name");
				}
				return FBResult.Success(FBTestData.Fields(FBTestData.Me, fields));
			case "me/friends":
				return FBResult.Success(UserList(FBTestData.Friends, fields));
			case "me/invitable_friends":
				return FBResult.Success(UserList(FBTestData.InvitableFriends, fields));
			case "me/apprequests":
				return FBResult.Success(RequestList());
			default:
				return FBResult.Failure("(#803) Unknown path for the stand-in: " + query);
			}
		}

		static Dictionary<string, object> UserList(List<Dictionary<string, object>> users, List<string> fields)
		{
			if (fields.Count == 0)
			{
				fields.Add("name");
			}
			var data = new List<object>();
			foreach (var user in users)
			{
				data.Add(FBTestData.Fields(user, fields));
			}
			return new Dictionary<string, object> { { "data", data } };
		}

		static Dictionary<string, object> RequestList()
		{
			var data = new List<object>();
			foreach (var request in FBTestData.AppRequests)
			{
				var one = new Dictionary<string, object>(request);
				var fromId = request.ContainsKey("from") ? request["from"] as string : null;
				var sender = FBTestData.FindUser(FBTestData.Friends, fromId);
				if (sender != null)
				{
					one["from"] = FBTestData.Fields(sender, new List<string> { "name" });
				}
				data.Add(one);
			}
			return new Dictionary<string, object> { { "data", data } };
		}

		/// <summary>
		/// The request dialog. Given recipients are sent to when they are friends; otherwise the
		/// picker shows the friends the filters name ("app_users" or "app_non_users") less the
		/// excluded ids, and all of them are chosen. No recipient answers as cancelled.
		/// </summary>
		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			// Here data is dropped and title only goes to the log, while the SDK attaches data to
			// the request it sends.
			var toList = to != null ? new List<string>(to) : null;
			var filterList = filters != null ? new List<object>(filters) : new List<object>();
			var excluded = excludeIds != null ? new List<string>(excludeIds) : new List<string>();
			NextFrame.Later(() => {
				FBResult result;
				if (!IsLoggedIn)
				{
					result = FBResult.Failure("not logged in");
				}
				else
				{
					var recipients = PickRecipients(toList, filterList, excluded, maxRecipients);
					if (recipients.Count == 0)
					{
						Debug.Log("[Facebook stand-in] app request \"" + title + "\": nobody to send to, cancelled");
						result = FBResult.Success(new Dictionary<string, object> { { "cancelled", true } });
					}
					else
					{
						requestCount++;
						var requestId = (900000000 + requestCount).ToString();
						Debug.Log("[Facebook stand-in] app request " + requestId + " \"" + message + "\" to " + string.Join(",", recipients.ToArray()));
						result = FBResult.Request(requestId, recipients);
					}
				}
				if (callback != null)
				{
					callback(result);
				}
			});
		}

		static List<string> PickRecipients(List<string> to, List<object> filters, List<string> excluded, int? maxRecipients)
		{
			var recipients = new List<string>();
			if (to != null)
			{
				foreach (var id in to)
				{
					var known = FBTestData.FindUser(FBTestData.Friends, id) != null || FBTestData.FindUser(FBTestData.InvitableFriends, id) != null;
					if (known && !recipients.Contains(id))
					{
						recipients.Add(id);
					}
				}
				return recipients;
			}
			var candidates = new List<Dictionary<string, object>>();
			var appUsers = filters.Contains("app_users");
			var nonUsers = filters.Contains("app_non_users");
			if (appUsers || !nonUsers)
			{
				candidates.AddRange(FBTestData.Friends);
			}
			if (nonUsers || !appUsers)
			{
				candidates.AddRange(FBTestData.InvitableFriends);
			}
			foreach (var user in candidates)
			{
				var id = user["id"] as string;
				if (excluded.Contains(id) || recipients.Contains(id))
				{
					continue;
				}
				if (maxRecipients.HasValue && recipients.Count >= maxRecipients.Value)
				{
					break;
				}
				recipients.Add(id);
			}
			return recipients;
		}

		/// <summary>
		/// The share dialog: posted at once on the test profile's wall.
		/// </summary>
		public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "", Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
		{
			// toId and mediaSource are ignored in this stub, while the SDK passes them to its
			// share dialog.
			NextFrame.Later(() => {
				FBResult result;
				if (!IsLoggedIn)
				{
					result = FBResult.Failure("not logged in");
				}
				else
				{
					postCount++;
					var postId = FBTestData.MyId + "_" + postCount;
					Debug.Log("[Facebook stand-in] shared " + postId + ": " + linkName + " / " + linkDescription + " (" + link + ", " + picture + ")");
					result = FBResult.Success(new Dictionary<string, object> { { "id", postId } });
				}
				if (callback != null)
				{
					callback(result);
				}
			});
		}

		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
			// This stub only writes events and purchases to the Unity log, while the SDK sends
			// them to Facebook's analytics.
			Debug.Log("[Facebook stand-in] app event " + logEvent + " " + valueToSum + " " + MiniJSON.Json.Serialize(parameters));
		}

		public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
		{
			Debug.Log("[Facebook stand-in] purchase " + logPurchase + " " + currency + " " + MiniJSON.Json.Serialize(parameters));
		}
	}
}
