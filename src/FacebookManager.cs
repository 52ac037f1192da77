/*
 * Wraps the Facebook Unity SDK for the game: login, loading the player's profile and friends, app
 * requests (invites, hearts, gate-open asks), feed sharing and app-event logging. Login runs
 * Initialize, then the connection check, FB.Init and WaitInitialize, then either the SDK login or
 * RequestProfiles. RequestProfiles fires Graph calls whose callbacks set InitializeStatus flags,
 * and a per-frame trigger waits for all four flags before finishing login. Each app-request
 * wrapper keeps the caller's callback in a field, routes the SDK reply through
 * OnCompletedAppRequest, and points onCompletedAppRequest at a handler that marks friends and
 * queues delayed HMessages.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using Facebook.MiniJSON;
using UniRx;
using UniRx.Triggers;
using MiniJSON;
using DravaLin;
using System.Linq;
using LitJson;

/// <summary>
/// Static members reach their state through Instance, so they act on the one surviving
/// FacebookManager object.
/// </summary>
public class FacebookManager : SingletonGameObject<FacebookManager>
{
	public const int CanvasWidth = 480;
	public const int CanvasHeight = 640;

	/// <summary>
	/// Each field holds the caller's callback for the latest request of that kind; a second call
	/// before the reply replaces the first callback.
	/// </summary>
	private Action<bool> onCompletedInvite;
	private Action<bool> onCompletedSendHeart;
	private Action<bool> onCompletedRequestHeart;
	private Action<bool> onCompletedRequestGateOpen;
	private Action<bool> onCompletedFeed;
	private Action<AppRequestResponse> onCompletedAppRequest;

	/// <summary>
	/// Copied into every AREA message built when the gate-open reply comes back.
	/// </summary>
	private string requestGateAreaId;
	/// <summary>
	/// Kept until the feed reply so KPI.Share can record it on success.
	/// </summary>
	private KPI.ShareType shareType;
	/// <summary>
	/// PlayerPrefs key for the encrypted JSON list of app-request ids stored by ReceiveAppRequests.
	/// </summary>
	private string PlayerPrefsKeyAppRequest = "FBAppRequest";

	/// <summary>
	/// Read permissions passed to FB.LogInWithReadPermissions when the SDK is not already logged
	/// in.
	/// </summary>
	public List<string> Permission = new List<string>{ "email", "user_friends" };

	private FacebookProfile myProfile;
	private List<FacebookFriend> friends;
	private List<FacebookFriend> invitableFriends;
	/// <summary>
	/// Replaced with a new all-false instance on every ConfirmConnection, so each login attempt
	/// waits for a fresh set of replies.
	/// </summary>
	private InitializeStatus initializeStatus;
	private bool syncUserData;
	private List<string> appRequests;
	/// <summary>
	/// Set when /me/apprequests returns an id that is not in the stored list, and cleared by
	/// ClearAppRequestFlag.
	/// </summary>
	private bool existsNewRequest;
	/// <summary>
	/// Normalised app-request reply: the request id and the recipient ids, built by
	/// OnCompletedAppRequest.
	/// </summary>
	public class AppRequestResponse{
		public string request;
		public string[] to;
	}
	/// <summary>
	/// An SDK error gives the handler null. Otherwise recipients come from response.To, or, when
	/// that is null, from the raw JSON: every key containing "to" contributes its list items or its
	/// single string value. For example, a key "to" holding ["11","22"] gives to = ["11","22"]. A
	/// reply without a request id reaches the handler as null, so the handlers report failure for
	/// it.
	/// </summary>
	private void OnCompletedAppRequest(IAppRequestResult response)
	{
		if(!string.IsNullOrEmpty(response.Error)){
			if(onCompletedAppRequest != null)
				onCompletedAppRequest(null);
			return;
		}
		Debug.Log("app request response:" + response.RawResult);
		var appRequestResponse = new AppRequestResponse();
		appRequestResponse.request = response.RequestID;
		if(response.To != null) {
			Debug.Log("receive response1");
			foreach(var key in response.To){
				Debug.Log("response.To:" + key);
			}
			appRequestResponse.to = new List<string>(response.To).ToArray();
		}else {
			Debug.Log("receive response2:" + response.RawResult);
			var json = Facebook.MiniJSON.Json.Deserialize(response.RawResult) as Dictionary<string, object>;
			var strlist = new List<string>();
			foreach(var kvp in json)
			{
				Debug.Log ("key=" + kvp.Key + " value=" + kvp.Value);
				if(kvp.Key.Contains("to")){
					if(kvp.Value is System.Collections.IList) {
						var ids = kvp.Value as System.Collections.IList;
						foreach(var id in ids) {
							Debug.Log("obj=" + id);
							strlist.Add(id as string);
						}
					}else if(kvp.Value.GetType() == typeof(string)){

						var key = kvp.Value as string;
						strlist.Add(key);
					}
				}
			}
			appRequestResponse.to = strlist.ToArray();
		}
		if(onCompletedAppRequest != null){
			if(string.IsNullOrEmpty(appRequestResponse.request))
				appRequestResponse = null;
			onCompletedAppRequest(appRequestResponse);
		}
	}

	/// <summary>
	/// Lets the player pick from friends who do not yet use the app ("app_non_users"), with a
	/// localised title.
	/// </summary>
	public static void Invite(string message, Action<bool> onCompletedInvite = null)
	{
		Instance.onCompletedInvite = onCompletedInvite;

		var param = new List<object>();
		param.Add("app_non_users");

		FB.AppRequest(
			message,
			filters: param,
			title: MasterData.Message.Find("Loc_Menu110"),
			callback: Instance.OnCompletedAppRequest);

		// The SDK reply arrives later through OnCompletedAppRequest, which reads this field at
		// that time and passes the parsed reply on.
		Instance.onCompletedAppRequest = Instance.OnCompletedInvite;
	}

	/// <summary>
	/// Sends the invite straight to the given ids, with the message reused as the title.
	/// </summary>
	public static void Invite(List<string> toIds, string message, Action<bool> onCompletedInvite = null)
	{
		Instance.onCompletedInvite = onCompletedInvite;

		FB.AppRequest(
			message,
			toIds.ToArray(),
			title: message,
			callback: Instance.OnCompletedAppRequest);

		Instance.onCompletedAppRequest = Instance.OnCompletedInvite;
	}

	/// <summary>
	/// Reports success for any non-null reply, even one with no recipients; recipients, when
	/// present, are counted for KPI and passed to HFacebookData.Invite.
	/// </summary>
	void OnCompletedInvite(AppRequestResponse appRequestResponse)
	{
		bool succeeded = false;
		if(appRequestResponse != null){
			Debug.Log ("request:" + appRequestResponse.request);
			if(appRequestResponse.to != null){
				foreach(var to in appRequestResponse.to){
					Debug.Log ("to:" + to);
				}
				KPI.Invite(appRequestResponse.to.Length);
				HFacebookData.Invite(appRequestResponse.to, null);
			}
			succeeded = true;
		}
		if(onCompletedInvite != null)
			onCompletedInvite(succeeded);
	}

	/// <summary>
	/// Offers app-using friends, leaving out those whose canSendHeart is already false; friends
	/// must be loaded, so this needs a completed login.
	/// </summary>
	public static void SendHeart(string message, Action<bool> onCompleted = null)
	{
		Instance.onCompletedSendHeart = onCompleted;

		var param = new List<object>();
		param.Add("app_users");
		var filteredIds = Instance.FilteringFriendIds((friend) => friend.canSendHeart == false);
		FB.AppRequest(
			message,
			filters: param,
			excludeIds: filteredIds,
			title: message,
			callback: Instance.OnCompletedAppRequest);

		Instance.onCompletedAppRequest = Instance.OnCompletedSendHeart;
	}
	public static void SendHeart(string toId, string message, Action<bool> onCompleted = null)
	{
		Instance.onCompletedSendHeart = onCompleted;

		FB.AppRequest(
			message,
			new string[] { toId },
			title: message,
			callback: Instance.OnCompletedAppRequest);

		Instance.onCompletedAppRequest = Instance.OnCompletedSendHeart;
	}
	public static void SendHeart(List<string> toIds, string message, Action<bool> onCompleted = null)
	{
		Instance.onCompletedSendHeart = onCompleted;

		FB.AppRequest(
			message,
			toIds.ToArray(),
			title: message,
			callback: Instance.OnCompletedAppRequest);

		Instance.onCompletedAppRequest = Instance.OnCompletedSendHeart;
	}
	
	/// <summary>
	/// For each recipient found in the friend list whose canSendHeart is still true, builds a HEART
	/// message and clears the flag, so a repeat recipient in the same reply adds no second message.
	/// Ids missing from the friend list are skipped. The callback gets true for any non-null reply,
	/// even if no message was built.
	/// </summary>
	void OnCompletedSendHeart(AppRequestResponse appRequestResponse)
	{
		bool succeeded = false;
		if(appRequestResponse != null){
			Debug.Log ("request:" + appRequestResponse.request);
			Debug.Log ("to:" + string.Join(",", appRequestResponse.to));
			succeeded = true;
			var messages = new List<HMessage>();
			foreach(var to in appRequestResponse.to){
				var friend = FindFriend(to);
				if(friend == null) continue;
				if(!friend.canSendHeart) continue;
				var message = new HMessage();
				message.fromFbId = myProfile.id;
				message.toFbId = to;
				message.messageType = HMessageType.HEART;
				messages.Add(message);
				friend.canSendHeart = false;
			}
			if(messages.Count > 0){
				StartCoroutine(DelaySendMessage(messages));
			}

		}
		if(onCompletedSendHeart != null)
			onCompletedSendHeart(succeeded);

	}

	/// <summary>
	/// Waits three seconds, then sends the whole batch in one HMessageData.Send call.
	/// </summary>
	IEnumerator DelaySendMessage(List<HMessage> messageList)
	{
		yield return new WaitForSeconds(3.0f);
		HMessageData.Send(null, messageList, false);
	}

	/// <summary>
	/// Returns the ids of friends matching the predicate, or null when none match. With three
	/// friends of which one has canSendHeart false, SendHeart's predicate yields a one-element
	/// array holding that friend's id.
	/// </summary>
	string[] FilteringFriendIds(Predicate<FacebookFriend> filterFunction)
	{
		var filteresFriends = friends.FindAll(filterFunction);
		if(filteresFriends.Count <= 0)
			return null;
		
		var filterIds = new string[filteresFriends.Count];
		var i = 0;
		foreach(var friend in filteresFriends)
		{
			filterIds[i++] = friend.id;
		}
		return filterIds;
	}

	/// <summary>
	/// Same flow as SendHeart, but filters on canRequestHeart and uses a localised title.
	/// </summary>
	public static void RequestHeart(string message, Action<bool> onCompleted = null)
	{
		Instance.onCompletedRequestHeart = onCompleted;
		
		var param = new List<object>();
		param.Add("app_users");
		var filteredIds = Instance.FilteringFriendIds((friend) => friend.canRequestHeart == false);
		FB.AppRequest(
			message,
			filters: param,
			excludeIds: filteredIds,
			title: MasterData.Message.Find("Loc_Menu113"),
			callback: Instance.OnCompletedAppRequest);

		Instance.onCompletedAppRequest = Instance.OnCompletedRequestHeart;
	}
	public static void RequestHeart(List<string> toIds, string message, Action<bool> onCompleted = null)
	{
		Instance.onCompletedRequestHeart = onCompleted;
		
		FB.AppRequest(
			message,
			toIds.ToArray(),
			title: message,
			callback: Instance.OnCompletedAppRequest);

		Instance.onCompletedAppRequest = Instance.OnCompletedRequestHeart;
	}
	/// <summary>
	/// Mirrors OnCompletedSendHeart, checking and clearing canRequestHeart and building GIVE_HEART
	/// messages.
	/// </summary>
	void OnCompletedRequestHeart(AppRequestResponse appRequestResponse)
	{
		bool succeeded = false;
		if(appRequestResponse != null){
			Debug.Log ("request:" + appRequestResponse.request);
			Debug.Log ("to:" + string.Join(",", appRequestResponse.to));
			succeeded = true;
			var messages = new List<HMessage>();
			foreach(var to in appRequestResponse.to){
				var friend = FindFriend(to);
				if(friend == null) continue;
				if(!friend.canRequestHeart) continue;
				friend.canRequestHeart = false;
				var message = new HMessage();
				message.fromFbId = myProfile.id;
				message.toFbId = to;
				message.messageType = HMessageType.GIVE_HEART;
				messages.Add(message);
			}
			if(messages.Count > 0){
				StartCoroutine(DelaySendMessage(messages));
			}
		}
		if(onCompletedRequestHeart != null)
			onCompletedRequestHeart(succeeded);
	}

	/// <summary>
	/// Stores the area id before the request so the reply handler can attach it to each message.
	/// </summary>
	public static void RequestGateOpen(string message, string areaId, Action<bool> onCompleted = null)
	{
		Instance.onCompletedRequestGateOpen = onCompleted;
		Instance.requestGateAreaId = areaId;
		
		var param = new List<object>();
		param.Add("app_users");
		FB.AppRequest(
			message,
			filters: param,
			title: MasterData.Message.Find("Loc_Menu13"),
			callback: Instance.OnCompletedAppRequest);

		Instance.onCompletedAppRequest = Instance.OnCompletedRequestGateOpen;
	}
	public static void RequestGateOpen(List<string> toIds, string message, string areaId, Action<bool> onCompleted = null)
	{
		Instance.onCompletedRequestGateOpen = onCompleted;
		Instance.requestGateAreaId = areaId;
		
		FB.AppRequest(
			message,
			toIds.ToArray(),
			title: message,
			callback: Instance.OnCompletedAppRequest);

		Instance.onCompletedAppRequest = Instance.OnCompletedRequestGateOpen;
	}
	/// <summary>
	/// Checks and clears canRequestAreaKey per recipient and builds AREA messages carrying
	/// requestGateAreaId.
	/// </summary>
	void OnCompletedRequestGateOpen(AppRequestResponse appRequestResponse)
	{
		bool succeeded = false;
		if(appRequestResponse != null){
			Debug.Log ("request:" + appRequestResponse.request);
			Debug.Log ("to:" + string.Join(",", appRequestResponse.to));
			succeeded = true;
			var messages = new List<HMessage>();
			foreach(var to in appRequestResponse.to){
				var friend = FindFriend(to);
				if(friend == null) continue;
				if(!friend.canRequestAreaKey) continue;
				friend.canRequestAreaKey = false;
				var message = new HMessage();
				message.fromFbId = myProfile.id;
				message.toFbId = to;
				message.messageType = HMessageType.AREA;
				message.areaId = requestGateAreaId;
				messages.Add(message);
			}
			if(messages.Count > 0)
				StartCoroutine(DelaySendMessage(messages));
		}
		if(onCompletedRequestGateOpen != null)
			onCompletedRequestGateOpen(succeeded);
	}

	/// <summary>
	/// The picture URL is the server FQDN from HRequestParam plus the share image folder and
	/// pictureName.
	/// </summary>
	public static void Feed(string title, string description, string pictureName, KPI.ShareType shareType, Action<bool> onCompletedFeed = null)
	{
		Instance.shareType = shareType;
		Instance.onCompletedFeed = onCompletedFeed;

		const string Url = "https://apps.facebook.com/boostbeast_/";
		var imgName = HRequestParam.GetFQDN(true) + "canvas/img/share/" + pictureName;

		Uri linkUri = new Uri(Url);
		FB.FeedShare(
			link: linkUri,
			linkName: title,
			linkCaption: MasterData.Message.Find("Loc_Menu154"),
			picture: new Uri(imgName),
			linkDescription: description,
			callback: Instance.OnCompletedPostFeed);
	}

	/// <summary>
	/// An error or a cancel reports false. On success the share is recorded in KPI, the callback
	/// fires, and only then is the share reward requested after a delay.
	/// </summary>
	void OnCompletedPostFeed(IShareResult result)
	{
		if(result.Error != null){
			LogError ("Feed Error");
			LogError (result.Error);
			if(onCompletedFeed != null)
				onCompletedFeed(false);
			return;
		}
		if(result.Cancelled)
		{
			Debug.Log ("feed cancelled");
			if(onCompletedFeed != null)
				onCompletedFeed(false);
			return;
		}
		KPI.Share(shareType);
		if(onCompletedFeed != null)
			onCompletedFeed(true);
		StartCoroutine(DelayRequestShareReward());
	}

	/// <summary>
	/// Waits two seconds before asking the server for the share reward.
	/// </summary>
	IEnumerator DelayRequestShareReward()
	{
		yield return new WaitForSeconds(2.0f);
		HMessageData.ShareReward(ReceiveReward);
	}

	/// <summary>
	/// Only logs; the reward result is not inspected.
	/// </summary>
	public static void ReceiveReward(HResult result){
		Debug.Log ("Receive Reward");
	}

	public static void LogEvent(string logEventName)
	{
		FB.LogAppEvent(logEventName);
	}
	
	/// <summary>
	/// Sends the product id as the single event parameter alongside amount and currency.
	/// </summary>
	public static void LogPurchase(float amount, string currency, string productId)
	{
		var json = new Dictionary<string, object>();
		json["Product ID"] = productId;
		FB.LogPurchase(amount, currency, json);
	}
	
	/// <summary>
	/// Logs the achieved-level event with value 1 and the level as a parameter.
	/// </summary>
	public static void AchievedLevel(int level) {
		var json = new Dictionary<string, object>();
		json.Add("Level", level);
		FB.LogAppEvent(AppEventName.AchievedLevel, 1, json);
	}
	
	/// <summary>
	/// Logs SpentCredits with the cost as the value; one parameter maps the event name to the stage
	/// id, the other maps the currency's KPI name to the event name.
	/// </summary>
	public static void Continue(Currency currency, int cost, string stageId)
	{
		var json = new Dictionary<string, object>();
		json[KPI.TrackEvent.Continue.ToName()] = stageId;
		json[currency.ToKPIName()] = KPI.TrackEvent.Continue.ToName();
		FB.LogAppEvent(AppEventName.SpentCredits, cost, json);
	}
	
	public static void GateOpen(Currency currency, int cost, string areaId)
	{
		var json = new Dictionary<string, object>();
		json[KPI.TrackEvent.GateOpen.ToName()] = areaId;
		json[currency.ToName()] = KPI.TrackEvent.GateOpen.ToName();
		FB.LogAppEvent(AppEventName.SpentCredits, cost, json);
	}
	
	/// <summary>
	/// The first key joins the event name and currency name with a space, and its value is the
	/// monster id.
	/// </summary>
	public static void WakeupMonster(Currency currency, int cost, string monsterId)
	{
		var json = new Dictionary<string, object>();
		json[KPI.TrackEvent.WakeupMonster.ToName() + " " + currency.ToName()] = monsterId;
		json[currency.ToName()] = KPI.TrackEvent.WakeupMonster.ToName();
		FB.LogAppEvent(AppEventName.SpentCredits, cost, json);
	}
	/// <summary>
	/// The event name maps to the currency name, and the currency name maps back to the event name.
	/// </summary>
	public static void HeartRecovery(Currency currency, int cost)
	{
		var json = new Dictionary<string, object>();
		json[KPI.TrackEvent.HeartRecovery.ToName()] = currency.ToName();
		json[currency.ToName()] = KPI.TrackEvent.HeartRecovery.ToName();
		FB.LogAppEvent(AppEventName.SpentCredits, cost, json);
	}

	/// <summary>
	/// These properties are null until the first ConfirmConnection creates the profile and lists.
	/// </summary>
	public static FacebookProfile MyProfile{
		get { return Instance.myProfile; }
	}
	public static List<FacebookFriend> Friends{
		get { return Instance.friends; }
	}
	public static List<FacebookFriend> InvitableFriends{
		get { return Instance.invitableFriends; }
	}
	public static bool ExistsNewAppRequest{
		get { return Instance.existsNewRequest; }
	}
	
	/// <summary>
	/// A duplicate instance returns right after base.Awake; the surviving one resets its flags and
	/// persists across scene loads.
	/// </summary>
	void Awake(){
		base.Awake();
		if(isInstance == false) {
			return;
		}
		syncUserData = false;
		existsNewRequest = false;
		DontDestroyOnLoad(gameObject);
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void Nop()
	{

	}

	/// <summary>
	/// Reports false whenever HUtil.Onlined is false, whatever the SDK's own state.
	/// </summary>
	public static bool IsLoggedIn {
		get {
			if(!HUtil.Onlined) return false;
			return FB.IsLoggedIn;
		}
	}
	/// <summary>
	/// Set when the profile id arrives and cleared on Logout; WaitInitialize uses a non-empty value
	/// to wait for the SDK to restore its session.
	/// </summary>
	public static string cachedUserId
	{
		get {
			return PlayerPrefs.GetString("FacebookUserId");
		}
		set {
			PlayerPrefs.SetString("FacebookUserId", value);
		}
	}
	/// <summary>
	/// Called on both success and failure; it carries no result.
	/// </summary>
	private Action onCompletedLogIn;
	/// <summary>
	/// When the SDK is already logged in the callback runs at once and nothing is reloaded.
	/// </summary>
	public static void Login(Action onCompleted)
	{
		if(FB.IsLoggedIn){
			onCompleted();
			return;
		}
		Instance.onCompletedLogIn = onCompleted;
		Instance.Initialize();
	}

	private Action<bool> onLoggedIn;
	/// <summary>
	/// syncUserData decides whether OnCompletedGraphRequests logs in to the game server and fetches
	/// friend info before reporting success.
	/// </summary>
	public static void Login(Action<bool> onLoggedIn, bool syncUserData = true)
	{
		if(FB.IsLoggedIn){
			onLoggedIn(true);
			return;
		}
		Debug.Log("login");
		Instance.onLoggedIn = onLoggedIn;
		Instance.syncUserData = syncUserData;
		Instance.Initialize();
	}

	public void Initialize()
	{
		HUtil.ConfirmConnection(ConfirmConnection);
	}
	/// <summary>
	/// Without a connection, login fails straight away. Otherwise the profile, both friend lists
	/// and the status flags are recreated before FB.Init, so replies from this attempt fill fresh
	/// objects.
	/// </summary>
	void ConfirmConnection(bool connected)
	{
		if(!connected){
			NotifyOnCompletedLogin(false);
			return;
		}
		Debug.Log("oncompleted confirm connection");
		myProfile = new FacebookProfile();
		friends = new List<FacebookFriend>();
		invitableFriends = new List<FacebookFriend>();
		initializeStatus = new InitializeStatus();
		Debug.Log("Facebook Initialize start");
		FB.Init(null,OnHideUnity);
		StartCoroutine(WaitInitialize());
	}

	/// <summary>
	/// Either starts the SDK login dialog or, when the session is already active, goes straight to
	/// loading profiles.
	/// </summary>
	void OnCompletedInitialize()
	{
		Debug.Log ("Facebook Initialize end:FB.IsLoggedIn:" + FB.IsLoggedIn);
		if(FB.IsLoggedIn == false)
		{
			FB.LogInWithReadPermissions(Permission, ReceiveLogin);
		}
		else
		{
			this.RequestProfiles();
		}
	}

	/// <summary>
	/// Polls each frame until the SDK is initialised. If a user id was cached, it waits up to 180
	/// more frames for the session to come back (about three seconds at 60 fps) before going on,
	/// even if still logged out.
	/// </summary>
	IEnumerator WaitInitialize()
	{
		while(FB.IsInitialized == false)
			yield return null;

		if(!string.IsNullOrEmpty(cachedUserId)){
			int counter = 180;
			while(FB.IsLoggedIn == false){
				yield return null;
				counter--;
				if(counter <= 0)break;
			}
			Debug.Log ("counter=" + counter);
		}
		OnCompletedInitialize();
	}

	/// <summary>
	/// An error, or a reply after which the SDK is still logged out, ends the login as failed;
	/// otherwise profile loading begins.
	/// </summary>
	public void ReceiveLogin(ILoginResult result)
	{
		Debug.Log("receive login");
		if (result.Error != null)
		{
			LogError("Login Error");
			LogError(result.Error);
			NotifyOnCompletedLogin(false);
			return;
		}

		if (!FB.IsLoggedIn)
		{
			Debug.Log("Login cancelled");
			NotifyOnCompletedLogin(false);
		}else
		{
			Debug.Log("Login was successful!");
			this.RequestProfiles();
		}
	}

	/// <summary>
	/// The sync result is not inspected; friend info is fetched either way.
	/// </summary>
	void OnCompletedSyncUserData(HResult result)
	{
		RequestFriendInfo(OnCompletedFriendInfo);
	}

	void OnCompletedFriendInfo()
	{
		NotifyOnCompletedLogin(true);
	}
	/// <summary>
	/// Removes the trigger so this runs once. With no game user id yet, login finishes without
	/// server sync; with sync enabled, it logs in to the server and then loads friend info;
	/// otherwise it finishes at once.
	/// </summary>
	void OnCompletedGraphRequests(UniRx.Unit unit)
	{
		DestroyImmediate (graphRequestTrigger);
		Debug.Log ("facebook login completed");
		Debug.Log (myProfile);
		FB.ActivateApp();
		if(HUserData.GetId() == null){
			NotifyOnCompletedLogin(true);
		}else if(syncUserData){
			HFacebookData.Login(OnCompletedSyncUserData, myProfile.id);
		}
		else {
			NotifyOnCompletedLogin(true);
		}
		foreach(var friend in friends)
		{
			Debug.Log(friend);
		}
	}
	ObservableUpdateTrigger graphRequestTrigger;
	/// <summary>
	/// The trigger's Where clause is checked every frame until all four flags are true. The friend
	/// flag depends on requests started from ReceiveMyProfile, so the wait cannot end before the
	/// profile reply.
	/// </summary>
	public void RequestProfiles()
	{
		FB.API("/me", HttpMethod.GET, ReceiveMyProfile);
		FB.API("/me/?fields=picture,currency,name,last_name,first_name,locale,link,gender", HttpMethod.GET, ReceiveMyDetail);
		FB.API("/me/apprequests", HttpMethod.GET, ReceiveAppRequests);
		graphRequestTrigger = gameObject.AddComponent<ObservableUpdateTrigger>();
		graphRequestTrigger.UpdateAsObservable()
			.Where(_ => initializeStatus.me && initializeStatus.mePicture && initializeStatus.friend && initializeStatus.appRequests == true)
			.Subscribe(OnCompletedGraphRequests);
	}

	void ReceiveMyProfile(IGraphResult result)
	{
		// The flag is set before the error check. A failed request ends the wait and the login as
		// failed: the friend requests that the wait also needs start only from the profile.
		initializeStatus.me = true;
		if (!string.IsNullOrEmpty(result.Error)) {
			LogError ("error API request /me?:" + result.Error);
			DestroyImmediate (graphRequestTrigger);
			NotifyOnCompletedLogin(false);
			return;
		}
		Debug.Log (result.RawResult);
		this.CreateMyProfile(result);
	}

	/// <summary>
	/// The flag is set before the error check, so a failed detail request still lets login finish,
	/// leaving those profile fields unset.
	/// </summary>
	void ReceiveMyDetail(IGraphResult result)
	{
		initializeStatus.mePicture = true;
		if (!string.IsNullOrEmpty(result.Error)) {
			LogError ("error API request /me/?fields=picture,currency,name,last_name,first_name,locale,link,gender:" + result.Error);
			return;
		}
		this.CreateMyDetail(result);

	}

	/// <summary>
	/// Collects the returned request ids and compares them with the stored list. With [a, b] stored
	/// and [b, c] returned, c is new, so the flag becomes true and [b, c] is stored. If every id is
	/// already known, the stored list is left as it was.
	/// </summary>
	void ReceiveAppRequests(IGraphResult result)
	{
		initializeStatus.appRequests = true;
		var resultDictionary = result.ResultDictionary;
		if (!string.IsNullOrEmpty(result.Error)) {
			LogError ("error API request /me/apprequests:" + result.Error);
			return;
		}
		var data = resultDictionary["data"] as IList;
		var idList = new List<string>();
		foreach(Dictionary<string, object> one in data)
		{
			idList.Add((one["id"] as string ));
		}
		var oldAppRequests = LoadAppRequests();
		existsNewRequest = false;
		foreach(var newRequestId in idList)
		{
			if(oldAppRequests.Find((string requestId) => requestId == newRequestId) == null){
				existsNewRequest = true;
				break;
			}
		}
		if(existsNewRequest){
			Debug.Log ("Exists New App Request!!");
			SaveAppRequests(idList);
		}
		Debug.Log (result.RawResult);
	}

	/// <summary>
	/// Serialises the id list as JSON and stores it through HUtil's encrypted PlayerPrefs helper
	/// under PlayerPrefsKeyAppRequest.
	/// </summary>
	void SaveAppRequests(List<string> appRequests)
	{
		var saveText = Facebook.MiniJSON.Json.Serialize(appRequests);
		HUtil.SetEncryptPlayerPrefs(PlayerPrefsKeyAppRequest, saveText);
	}
	/// <summary>
	/// Returns an empty list when nothing has been saved yet.
	/// </summary>
	List<string> LoadAppRequests()
	{
		var requests = new List<string>();
		if(!PlayerPrefs.HasKey(PlayerPrefsKeyAppRequest))
			return requests;
		var loadText = HUtil.GetEncryptPlayerPrefs(PlayerPrefsKeyAppRequest);
		Debug.Log (loadText);
		var list = Facebook.MiniJSON.Json.Deserialize(loadText) as IList;
		foreach(var item in list){
			requests.Add(item as string);
		}
		return requests;
	}

	public static void ClearAppRequestFlag()
	{
		Instance.existsNewRequest = false;
	}

	void ReceiveFriends(IGraphResult result)
	{
		// The friend flag is set here only, before the error check, so the wait ends with the
		// friend list whichever of the two friend requests returns first.
		Instance.initializeStatus.friend = true;
		if (!string.IsNullOrEmpty(result.Error)) {
			LogError ("error API request /me/friends?:" + result.Error);
			return;
		}
		this.CreateFriendList(friends, result);
		Debug.Log("appfriends:" + result.RawResult);
	}

	/// <summary>
	/// Sets no status flag, so the login wait never depends on the invitable-friends reply.
	/// </summary>
	void ReceiveInvitableFriends(IGraphResult result)
	{
		if (!string.IsNullOrEmpty(result.Error)) {
			LogError ("error API request /me/friends?:" + result.Error);
			return;
		}
		this.CreateFriendList(invitableFriends, result);
		Debug.Log ("invitableFriendsCount:" + invitableFriends.Count);

	}

	/// <summary>
	/// The parameterless callback fires on either outcome. The bool callback gets true at once on
	/// success; on failure a dialog is shown first and false is passed after it is dismissed. Each
	/// callback is cleared after use so a later notification does not repeat it.
	/// </summary>
	private void NotifyOnCompletedLogin(bool succeeded)
	{
		if(onCompletedLogIn != null){
			onCompletedLogIn();
			onCompletedLogIn = null;
		}
		if(onLoggedIn != null) {
			if(succeeded){
				onLoggedIn(true);
				onLoggedIn = null;
			}else{
				Common.Dialog.ShowSubmitOnly (string.Empty, MasterData.Message.Find("Loc_Menu90"), (bool result) => {
					onLoggedIn(false);
					onLoggedIn = null;
				});
			}
		}
	}
	/// <summary>
	/// One flag per Graph reply that the login wait in RequestProfiles needs.
	/// </summary>
	private class InitializeStatus
	{
		public bool me;
		public bool mePicture;
		public bool friend;
		public bool appRequests;
	}

	/// <summary>
	/// Filled by LitJson from the friend-info response, which maps by field name, so these names
	/// must match the server's keys; a value of 1 means true.
	/// </summary>
	public class FriendInfo
	{
		public string fbId;
		public string stageId;
		public int send_hert;
		public int send_give_heart;
		public int send_area;
	}
	
	public class FriendInfoResult:HJsonWrapperBase
	{
		public List<FriendInfo> friendInfo;
	}
	
	/// <summary>
	/// Stores and caches the player's id, then requests app-using friends and invitable friends
	/// with myProfile.locale appended to the query.
	/// </summary>
	public void CreateMyProfile(IGraphResult result)
	{
		var resultDictionary = result.ResultDictionary;
		myProfile.id = resultDictionary["id"] as string;

		cachedUserId = myProfile.id;
		FB.API("/me/friends?fields=name,last_name,first_name,picture&locale=" + myProfile.locale, HttpMethod.GET, ReceiveFriends);
		FB.API("/me/invitable_friends?fields=name,last_name,first_name,picture&locale=" + myProfile.locale, HttpMethod.GET, ReceiveInvitableFriends);


	}
	/// <summary>
	/// Reads the name fields, picture.data.url and the currency block; the exchange rates go
	/// through Convert.ToDecimal.
	/// </summary>
	public void CreateMyDetail(IGraphResult result)
	{
		if(result == null)
			return;
		var resultDictionary = result.ResultDictionary;
		myProfile.firstName = resultDictionary["first_name"] as string;
		myProfile.lastName = resultDictionary["last_name"] as string;
		myProfile.gender = resultDictionary["gender"] as string;
		myProfile.locale = resultDictionary["locale"] as string;
		myProfile.fullName = resultDictionary["name"] as string;
		myProfile.link = resultDictionary["link"] as string;


		var pictureDic = resultDictionary["picture"] as Dictionary<string, object>;
		var pictureDataDic = pictureDic["data"] as Dictionary<string, object>;
		myProfile.pictureUrl = pictureDataDic["url"] as string;
		
		var currencyDic = resultDictionary["currency"] as Dictionary<string, object>;
		myProfile.usdExchange = Convert.ToDecimal(currencyDic["usd_exchange"]);
		myProfile.usdExchangeInverse = Convert.ToDecimal(currencyDic["usd_exchange_inverse"]);
		myProfile.userCurrency = currencyDic["user_currency"] as string;
	}
	/// <summary>
	/// Appends to the given list without clearing it, relying on ConfirmConnection having made
	/// fresh lists; a friend without a picture entry gets a null pictureUrl.
	/// </summary>
	public void CreateFriendList(List<FacebookFriend> friendList, IGraphResult result)
	{
		if(result == null)
			return;
		var resultDictionary = result.ResultDictionary;
		var data = resultDictionary["data"] as IList;
		foreach(Dictionary<string, object> one in data)
		{
			Dictionary<string, object> pictureDic = null;
			Dictionary<string, object> pictureDataDic = null;
			if(one.ContainsKey("picture") == true){
				pictureDic = one["picture"] as Dictionary<string, object>;
				pictureDataDic = pictureDic["data"] as Dictionary<string, object>;
			}
			var friend = new FacebookFriend();
			friend.id = one["id"] as string;
			friend.fullName = one["name"] as string;
			friend.firstName = one["first_name"] as string;
			friend.lastName = one["last_name"] as string;
			if(pictureDataDic != null){
				friend.pictureUrl = pictureDataDic["url"] as string;
			}else{
				friend.pictureUrl = null;
			}
			Debug.Log (friend);
			friendList.Add(friend);
		}
	}
	/// <summary>
	/// Logs out of the SDK, clears the cached id and tells the game server, using an empty callback
	/// when none is given.
	/// </summary>
	public static void Logout(Action<HResult> onCompleted = null)
	{
		FB.LogOut();
		cachedUserId = string.Empty;
		HFacebookData.Logout((onCompleted != null) ? onCompleted : (HResult result) => {
		});
	}

	void OnHideUnity(bool isGameShown)
	{
	}

	void LogError(string log)
	{
		Debug.LogWarning("[FacebookManager]" + log);
	}

	/// <summary>
	/// The player's own id returns a new FacebookFriend built from the profile; any other id is
	/// looked up in friends and gives null when absent.
	/// </summary>
	public static FacebookFriend FindFriend(string id)
	{
		Debug.Log(id);
		if(Instance.myProfile.id == id) return new FacebookFriend(Instance.myProfile);
		return Instance.friends.Find((FacebookFriend data) => data.id == id);
	}

	// 友達のフレンド情報取得API
	public static void RequestFriendInfo(Action onCompleted)
	{
		Teltetor.WWW.Http http = new Teltetor.WWW.Http ();
		
		UnityEngine.WWWForm param = new UnityEngine.WWWForm ();
		var memberList = new List<Dictionary<string, object>>();
		foreach(var friend in FacebookManager.Instance.friends)
		{
			var one = new Dictionary<string, object>{
				{"fbId", friend.id}
			};
			memberList.Add(one);
		}
		param.AddField ("inputarray", MiniJSON.Json.Serialize(memberList));
		// The asker, whose sends of the day the flags come from.
		param.AddField ("inputparam", MiniJSON.Json.Serialize(new Dictionary<string, object>{ {"userId", HUserData.GetId()} }));
		
		string url = HRequestParam.GetUrl() + "get_friend_info.php";
		
		// POST通信
		http.POST (url, param, (Teltetor.WWW.HttpResponse response) => {
			try {
				Debug.Log (response.Text);
				// JSONをパースします
				FriendInfoResult result = LitJson.JsonMapper.ToObject<FriendInfoResult> (response.Text);
				foreach(var friendInfo in result.friendInfo)
				{
					// An entry whose fbId matches no friend makes Find return null, so the call
					// below throws and the catch finishes the request; later entries are then not
					// applied.
					var friend = Instance.friends.Find((FacebookFriend data) => data.id == friendInfo.fbId);
					friend.SetFriendInfo(friendInfo.stageId,
					                     (friendInfo.send_hert == 1) ? true : false,
					                     (friendInfo.send_give_heart == 1) ? true : false,
					                     (friendInfo.send_area == 1) ? true : false);
				}
				Instance.initializeStatus.friend = true;

				onCompleted ();
			}
			catch(Exception e) {
				Instance.initializeStatus.friend = true;
				Debug.LogError (e);
				onCompleted ();
			}
		}, (Teltetor.WWW.HttpResponse errorResponse) => {
			Instance.initializeStatus.friend = true;
			onCompleted ();
		});
		
	}
}
