// Stand-in for the game server: the endpoints, reading "inputparam"/"inputarray" and answering JSON as the game parses it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;

namespace GameServerStandIn
{
	public class GameServer
	{
		const int StatusOK = 0;
		const int StatusError = 1;
		const int StatusCheckError = 2;
		const int OpenTypeRuby = 1;
		const int OpenTypeFriend = 2;
		const int HelpersToOpen = 3;
		const int FacebookLoginRuby = 5;

		const int CurrencyCoin = 0;
		const string TutorialMonsterId = "BM_04";
		const int CoinItemCount = 3;

		const int MessageHeart = 1;
		const int MessageGiveHeart = 2;
		const int MessageArea = 3;
		const int MessageCompensationRuby = 4;
		const int MessageCompensationCoin = 5;
		const int MessageCompensationHeart = 6;
		const int MessageShare = 7;

		const int PaymentCredited = 0;
		const int PaymentRefused = 1;
		const int PaymentAlreadyCredited = 2;
		const string PlatformGoogle = "Google";

		readonly ServerState state;
		readonly Dictionary<int, User> users = new Dictionary<int, User>();
		readonly Dictionary<string, int> costs = new Dictionary<string, int>();
		readonly List<string> monsterIds = new List<string>();
		readonly Dictionary<string, JsonData> monsterMasters = new Dictionary<string, JsonData>();
		readonly JsonData bonusRoulette;
		readonly Dictionary<string, JsonData> serials = new Dictionary<string, JsonData>();
		readonly Dictionary<string, int> productRubies = new Dictionary<string, int>();
		readonly Dictionary<string, string> friendStages = new Dictionary<string, string>();
		readonly string receiptsPath;
		readonly Dictionary<string, JsonData> friendScores = new Dictionary<string, JsonData>();
		readonly Random random = new Random();
		readonly Dictionary<string, Func<Dictionary<string, string>, Dictionary<string, object>>> endpoints;

		/// <summary>
		/// The masters, the server's own data files, the saved state to go on from (changed in
		/// place) and the file where the app store records the receipts it issued.
		/// </summary>
		public GameServer(ServerState state, string itemCostJson, string boostMonsterJson, string billingItemJson, string bonusRouletteJson, string serialsJson, string friendsProgressJson, string receiptsPath)
		{
			this.state = state;
			this.receiptsPath = receiptsPath;
			foreach (var user in state.users)
			{
				users[user.id] = user;
			}
			foreach (JsonData cost in (IList)JsonMapper.ToObject(itemCostJson)["details"])
			{
				costs[(string)cost["id"]] = (int)cost["cost"];
			}
			foreach (JsonData monster in (IList)JsonMapper.ToObject(boostMonsterJson)["details"])
			{
				monsterIds.Add((string)monster["id"]);
				monsterMasters[(string)monster["id"]] = monster;
			}
			bonusRoulette = JsonMapper.ToObject(bonusRouletteJson);
			foreach (JsonData serial in (IList)JsonMapper.ToObject(serialsJson)["serials"])
			{
				serials[(string)serial["serialCode"]] = serial;
			}
			foreach (JsonData item in (IList)JsonMapper.ToObject(billingItemJson))
			{
				productRubies[(string)item["product_id"]] = (int)item["amount"] + (int)item["bonus_amount"];
			}
			foreach (JsonData friend in (IList)JsonMapper.ToObject(friendsProgressJson)["friends"])
			{
				friendStages[(string)friend["fbId"]] = (string)friend["stageId"];
				friendScores[(string)friend["fbId"]] = Field(friend, "scores");
			}
			endpoints = new Dictionary<string, Func<Dictionary<string, string>, Dictionary<string, object>>> {
				{ "confirm_connection.php", ConfirmConnection },
				{ "user_register.php", UserRegister },
				{ "user_verify.php", UserVerify },
				{ "sync_user.php", SyncUser },
				{ "recovery_heart.php", RecoveryHeart },
				{ "use_item_heart.php", UseItemHeart },
				{ "start_stage.php", StartStage },
				{ "end_stage.php", EndStage },
				{ "contenue_stage.php", ContinueStage },
				{ "sync_stage.php", SyncStage },
				{ "get_stage_ranking.php", GetStageRanking },
				{ "open_area.php", OpenArea },
				{ "wakeup_tutorial.php", WakeupTutorial },
				{ "recovery_monster.php", RecoveryMonster },
				{ "use_monster.php", UseMonster },
				{ "wakeup_monster.php", WakeupMonster },
				{ "get_bonus.php", GetBonus },
				{ "receive_bonus.php", ReceiveBonus },
				{ "buy_coin.php", BuyCoin },
				{ "send_serial.php", SendSerial },
				{ "receive_message.php", ReceiveMessage },
				{ "get_friend_info.php", GetFriendInfo },
				{ "update_in_app_payment.php", UpdateInAppPayment },
				{ "facebook_login.php", FacebookLogin },
				{ "facebook_logout.php", FacebookLogout },
				{ "facebook_invite.php", FacebookInvite },
				{ "send_message.php", SendMessage },
			};
		}

		public ServerState State
		{
			get { return state; }
		}

		/// <summary>
		/// The JSON answer of an endpoint, or null when there is no such endpoint.
		/// </summary>
		public string Handle(string endpoint, Dictionary<string, string> form)
		{
			Func<Dictionary<string, string>, Dictionary<string, object>> handler;
			if (!endpoints.TryGetValue(endpoint, out handler))
			{
				return null;
			}
			return JsonMapper.ToJson(handler(form));
		}

		// ---- reading the request

		static JsonData Input(Dictionary<string, string> form, string field)
		{
			string json;
			if (!form.TryGetValue(field, out json) || string.IsNullOrEmpty(json))
			{
				return null;
			}
			return JsonMapper.ToObject(json);
		}

		static JsonData Field(JsonData data, string key)
		{
			if (data == null || !data.IsObject || !((IDictionary)data).Contains(key))
			{
				return null;
			}
			return data[key];
		}

		static string GetString(JsonData data, string key)
		{
			var value = Field(data, key);
			if (value == null)
			{
				return null;
			}
			return value.IsString ? (string)value : value.ToString();
		}

		static int GetInt(JsonData data, string key)
		{
			var value = Field(data, key);
			if (value == null)
			{
				return 0;
			}
			if (value.IsInt)
			{
				return (int)value;
			}
			if (value.IsLong)
			{
				return (int)(long)value;
			}
			if (value.IsDouble)
			{
				return (int)(double)value;
			}
			int number;
			return value.IsString && int.TryParse((string)value, out number) ? number : 0;
		}

		User FindUser(JsonData data, string key)
		{
			int id;
			User user;
			// The game may send an id as it decrypted it, zero padding and all.
			string text = GetString(data, key);
			if (text != null && int.TryParse(text.TrimEnd('\0'), out id) && users.TryGetValue(id, out user))
			{
				return user;
			}
			return null;
		}

		/// <summary>
		/// A check code is made from the one-time value and the login date the game last got;
		/// a game that has no login date yet makes it from the value alone.
		/// </summary>
		static bool Checked(User user, JsonData data)
		{
			string verify = GetString(data, "verify") ?? string.Empty;
			string checkCode = GetString(data, "checkCode");
			return checkCode == ProtocolCrypto.CheckCode(verify, user.loginDt) || checkCode == ProtocolCrypto.CheckCode(verify, null);
		}

		// ---- writing the answer

		static Dictionary<string, object> Answer(int status)
		{
			return new Dictionary<string, object> { { "serverStatus", status } };
		}

		static Dictionary<string, object> UserJson(User user, DateTime now)
		{
			return new Dictionary<string, object> {
				{ "userId", user.id.ToString() },
				{ "userGameId", user.userCode },
				{ "coin", user.coin },
				{ "ruby", user.ruby },
				{ "heart", user.heart },
				{ "remainingTime", user.RemainingTime(now) },
				{ "inReview", false },
				{ "loginDt", user.loginDt },
				{ "saved", true },
			};
		}

		static List<object> StagesJson(User user)
		{
			var list = new List<object>();
			foreach (var stage in user.stages)
			{
				list.Add(new Dictionary<string, object> {
					{ "stageId", stage.stageId },
					{ "areaId", stage.areaId },
					{ "star", stage.star },
					{ "score", stage.score },
					{ "coin", stage.coin },
					{ "completed", true },
					{ "saved", true },
				});
			}
			return list;
		}

		static List<object> AreasJson(User user)
		{
			var list = new List<object>();
			foreach (var area in user.areas)
			{
				list.Add(new Dictionary<string, object> {
					{ "areaId", area.areaId },
					{ "openType", area.openType },
					{ "helpList", new List<object>() },
					{ "opend", true },
				});
			}
			return list;
		}

		static Dictionary<string, object> MessageJson(MessageRecord message)
		{
			return new Dictionary<string, object> {
				{ "messageNo", message.messageNo },
				{ "messageType", message.messageType },
				{ "messageId", message.messageId },
				{ "number", message.number },
				{ "fromFbId", message.fromFbId },
				{ "toFbId", message.toFbId },
				{ "areaId", message.areaId },
			};
		}

		/// <summary>
		/// The messages not yet handed over; from now on the game keeps them in its mail box too,
		/// and the server keeps them until they are taken.
		/// </summary>
		static List<object> HandOverMessages(User user)
		{
			var list = new List<object>();
			foreach (var message in user.messages)
			{
				if (!message.handedOver)
				{
					message.handedOver = true;
					list.Add(MessageJson(message));
				}
			}
			return list;
		}

		/// <summary>
		/// Keeps a new message for the user, numbered.
		/// </summary>
		void KeepMessage(User user, MessageRecord message)
		{
			message.messageNo = state.nextMessageNo++;
			user.messages.Add(message);
		}

		Dictionary<string, object> UserAnswer(int status, User user, DateTime now)
		{
			var answer = Answer(status);
			answer["user"] = UserJson(user, now);
			return answer;
		}

		// ---- endpoints

		Dictionary<string, object> ConfirmConnection(Dictionary<string, string> form)
		{
			return Answer(StatusOK);
		}

		Dictionary<string, object> UserRegister(Dictionary<string, string> form)
		{
			var input = Input(form, "inputparam");
			var user = new User();
			user.id = state.nextUserId++;
			user.userCode = "U" + user.id.ToString("D7");
			user.dispCode = ProtocolCrypto.RandomLetters(random, 8).ToUpperInvariant();
			user.verifyCode = ProtocolCrypto.RandomLetters(random, 16);
			user.deviceUniqueIdentifier = GetString(input, "device_unique_identifier");
			user.deviceType = GetInt(input, "deviceType");
			user.registVer = GetString(input, "Version");
			users[user.id] = user;
			state.users.Add(user);

			var answer = Answer(StatusOK);
			answer["verify"] = VerifyJson(user, ProtocolCrypto.Encrypt(user.verifyCode));
			return answer;
		}

		static Dictionary<string, object> VerifyJson(User user, string verifyCode)
		{
			return new Dictionary<string, object> {
				{ "userId", user.id },
				{ "userCode", user.userCode },
				{ "verifyCode", verifyCode },
				{ "registVer", user.registVer },
				{ "dispCode", user.dispCode },
				{ "deviceUniqueIdentifier", user.deviceUniqueIdentifier },
			};
		}

		/// <summary>
		/// The game sends its verify code as it decrypted it (zero padding and all) and a check
		/// code of that code and tryDt.
		/// </summary>
		Dictionary<string, object> UserVerify(Dictionary<string, string> form)
		{
			var input = Input(form, "inputparam");
			string sent = GetString(input, "verifyCode") ?? string.Empty;
			string code = sent.TrimEnd('\0');
			User user = null;
			foreach (var candidate in users.Values)
			{
				if (candidate.verifyCode == code)
				{
					user = candidate;
				}
			}
			if (user == null)
			{
				return Answer(StatusError);
			}
			if (GetString(input, "checkCode") != ProtocolCrypto.CheckCode(sent, GetString(input, "tryDt")))
			{
				return Answer(StatusCheckError);
			}
			user.loginDt = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			var answer = Answer(StatusOK);
			answer["verify"] = VerifyJson(user, null);
			return answer;
		}

		/// <summary>
		/// Takes the hearts the game used while offline, and the time left to the next one.
		/// </summary>
		Dictionary<string, object> SyncUser(Dictionary<string, string> form)
		{
			var input = Input(form, "inputparam");
			var user = FindUser(input, "userId");
			var now = DateTime.Now;
			if (user == null)
			{
				return Answer(StatusError);
			}
			if (!Checked(user, input))
			{
				return UserAnswer(StatusCheckError, user, now);
			}
			user.heart = Math.Max(0, GetInt(input, "heart"));
			int remaining = GetInt(input, "remaining_time");
			if (user.heart < User.HeartMax && remaining > 0 && remaining <= User.RecoveryTime)
			{
				user.heartRecoveredAt = now.AddSeconds(remaining - User.RecoveryTime);
			}
			else
			{
				user.heartRecoveredAt = now;
			}
			return UserAnswer(StatusOK, user, now);
		}

		Dictionary<string, object> RecoveryHeart(Dictionary<string, string> form)
		{
			var user = FindUser(Input(form, "inputparam"), "userId");
			var now = DateTime.Now;
			if (user == null)
			{
				return Answer(StatusError);
			}
			user.RecoverHearts(now);
			var answer = UserAnswer(StatusOK, user, now);
			answer["message"] = HandOverMessages(user);
			return answer;
		}

		/// <summary>
		/// Fills the hearts for rubies.
		/// </summary>
		Dictionary<string, object> UseItemHeart(Dictionary<string, string> form)
		{
			var user = FindUser(Input(form, "inputparam"), "userId");
			var now = DateTime.Now;
			if (user == null)
			{
				return Answer(StatusError);
			}
			int cost = costs["Cost_HeartMax"];
			if (user.ruby < cost)
			{
				return UserAnswer(StatusError, user, now);
			}
			user.ruby -= cost;
			user.heart = User.HeartMax;
			user.heartRecoveredAt = now;
			return UserAnswer(StatusOK, user, now);
		}

		/// <summary>
		/// A stage costs a heart; with none left it cannot start.
		/// </summary>
		Dictionary<string, object> StartStage(Dictionary<string, string> form)
		{
			var user = FindUser(Input(form, "inputparam"), "userId");
			var now = DateTime.Now;
			if (user == null)
			{
				return Answer(StatusError);
			}
			user.RecoverHearts(now);
			if (user.heart <= 0)
			{
				return UserAnswer(StatusError, user, now);
			}
			if (user.heart >= User.HeartMax)
			{
				user.heartRecoveredAt = now;
			}
			user.heart--;
			return UserAnswer(StatusOK, user, now);
		}

		/// <summary>
		/// A cleared stage: the best result is kept, its coins are added and its heart comes back.
		/// </summary>
		Dictionary<string, object> EndStage(Dictionary<string, string> form)
		{
			var input = Input(form, "inputparam");
			var user = FindUser(input, "userId");
			var now = DateTime.Now;
			if (user == null)
			{
				return Answer(StatusError);
			}
			if (!Checked(user, input))
			{
				return UserAnswer(StatusCheckError, user, now);
			}
			SaveStage(user, input);
			user.RecoverHearts(now);
			if (user.heart < User.HeartMax)
			{
				user.heart++;
			}
			var answer = UserAnswer(StatusOK, user, now);
			answer["stage"] = StagesJson(user);
			return answer;
		}

		static void SaveStage(User user, JsonData input)
		{
			user.SaveStage(GetString(input, "stageId"), GetString(input, "areaId"), GetInt(input, "star"), GetInt(input, "score"), GetInt(input, "coin"));
			user.coin += Math.Max(0, GetInt(input, "coin"));
		}

		/// <summary>
		/// A continue costs rubies.
		/// </summary>
		Dictionary<string, object> ContinueStage(Dictionary<string, string> form)
		{
			var user = FindUser(Input(form, "inputparam"), "userId");
			var now = DateTime.Now;
			if (user == null)
			{
				return Answer(StatusError);
			}
			int cost = costs["Cost_Continue"];
			if (user.ruby < cost)
			{
				return UserAnswer(StatusError, user, now);
			}
			user.ruby -= cost;
			return UserAnswer(StatusOK, user, now);
		}

		/// <summary>
		/// Stage results the game kept while offline, each with its coins.
		/// </summary>
		Dictionary<string, object> SyncStage(Dictionary<string, string> form)
		{
			var input = Input(form, "inputarray");
			var now = DateTime.Now;
			User user = null;
			if (input != null && input.IsArray)
			{
				foreach (JsonData one in (IList)input)
				{
					var owner = FindUser(one, "userId");
					if (owner == null || !Checked(owner, one))
					{
						continue;
					}
					user = owner;
					SaveStage(owner, one);
				}
			}
			if (user == null)
			{
				return Answer(StatusError);
			}
			var answer = UserAnswer(StatusOK, user, now);
			answer["stage"] = StagesJson(user);
			return answer;
		}

		/// <summary>
		/// Friends' scores on the asked stage: from the user with each Facebook id when there is
		/// one, else from friends-progress.json; a friend with no score there is left out.
		/// </summary>
		Dictionary<string, object> GetStageRanking(Dictionary<string, string> form)
		{
			var input = Input(form, "inputarray");
			var ranking = new List<object>();
			if (input != null && input.IsArray)
			{
				foreach (JsonData one in (IList)input)
				{
					string fbId = GetString(one, "fbId");
					string stageId = GetString(one, "stageId");
					int score = FriendScore(fbId, stageId);
					if (score >= 0)
					{
						ranking.Add(new Dictionary<string, object> {
							{ "stageId", stageId },
							{ "facebookId", fbId },
							{ "score", score },
						});
					}
				}
			}
			var answer = Answer(StatusOK);
			answer["ranking"] = ranking;
			return answer;
		}

		/// <summary>
		/// The friend's best score on the stage; -1 when there is none.
		/// </summary>
		int FriendScore(string fbId, string stageId)
		{
			var user = FindFbUser(fbId);
			if (user != null)
			{
				var stage = user.stages.Find(s => s.stageId == stageId);
				return stage != null ? stage.score : -1;
			}
			JsonData scores;
			if (fbId == null || !friendScores.TryGetValue(fbId, out scores) || Field(scores, stageId) == null)
			{
				return -1;
			}
			return GetInt(scores, stageId);
		}

		User FindFbUser(string fbId)
		{
			if (string.IsNullOrEmpty(fbId))
			{
				return null;
			}
			foreach (var user in users.Values)
			{
				if (user.fbId == fbId)
				{
					return user;
				}
			}
			return null;
		}

		/// <summary>
		/// Opens the gate to an area; opening with rubies costs them.
		/// </summary>
		Dictionary<string, object> OpenArea(Dictionary<string, string> form)
		{
			var input = Input(form, "inputparam");
			var user = FindUser(input, "userId");
			var now = DateTime.Now;
			if (user == null)
			{
				return Answer(StatusError);
			}
			int status = StatusOK;
			string areaId = GetString(input, "areaId");
			int openType = GetInt(input, "openType");
			if (!Checked(user, input))
			{
				status = StatusCheckError;
			}
			else if (user.areas.Find(a => a.areaId == areaId) == null)
			{
				int cost = openType == OpenTypeRuby ? costs["Cost_GateOpen"] : 0;
				if (user.ruby < cost || (openType == OpenTypeFriend && Helpers(user, areaId).Count < HelpersToOpen))
				{
					status = StatusError;
				}
				else
				{
					user.ruby -= cost;
					user.areas.Add(new AreaRecord { areaId = areaId, openType = openType });
				}
			}
			var answer = UserAnswer(status, user, now);
			answer["area"] = AreasJson(user);
			return answer;
		}

		/// <summary>
		/// The user's boost monsters; at the first call every monster is awake but the tutorial's,
		/// which sleeps its recovery time unless the tutorial woke it.
		/// </summary>
		List<MonsterRecord> Monsters(User user, DateTime now)
		{
			foreach (var id in monsterIds)
			{
				if (user.monsters.Find(m => m.monsterId == id) == null)
				{
					var monster = new MonsterRecord { monsterId = id, wakeAt = now };
					if (id == TutorialMonsterId && !user.wokenMonsters.Contains(id))
					{
						monster.wakeAt = now.AddMinutes((int)monsterMasters[id]["recoveryMinutes"]);
					}
					user.monsters.Add(monster);
				}
			}
			return user.monsters;
		}

		/// <summary>
		/// The user and the monsters, each with its seconds left asleep (-1 awake).
		/// </summary>
		Dictionary<string, object> MonsterAnswer(int status, User user, DateTime now)
		{
			var monsters = new List<object>();
			foreach (var monster in Monsters(user, now))
			{
				monsters.Add(new Dictionary<string, object> {
					{ "monsterId", monster.monsterId },
					{ "remainingTime", monster.wakeAt > now ? (int)Math.Ceiling((monster.wakeAt - now).TotalSeconds) : -1 },
					{ "recoveredDt", null },
				});
			}
			var answer = UserAnswer(status, user, now);
			answer["monster"] = monsters;
			return answer;
		}

		MonsterRecord FindMonster(User user, JsonData input, DateTime now)
		{
			string monsterId = GetString(input, "monsterId");
			return Monsters(user, now).Find(m => m.monsterId == monsterId);
		}

		/// <summary>
		/// The tutorial wakes its boost monster for free, once for each user.
		/// </summary>
		Dictionary<string, object> WakeupTutorial(Dictionary<string, string> form)
		{
			var input = Input(form, "inputparam");
			var user = FindUser(input, "userId");
			var now = DateTime.Now;
			if (user == null)
			{
				return Answer(StatusError);
			}
			var monster = FindMonster(user, input, now);
			if (monster == null || monster.monsterId != TutorialMonsterId || user.wokenMonsters.Contains(monster.monsterId))
			{
				return MonsterAnswer(StatusError, user, now);
			}
			user.wokenMonsters.Add(monster.monsterId);
			monster.wakeAt = now;
			return MonsterAnswer(StatusOK, user, now);
		}

		/// <summary>
		/// The monsters' remaining times; a named monster must be the user's.
		/// </summary>
		Dictionary<string, object> RecoveryMonster(Dictionary<string, string> form)
		{
			var input = Input(form, "inputparam");
			var user = FindUser(input, "userId");
			var now = DateTime.Now;
			if (user == null)
			{
				return Answer(StatusError);
			}
			if (GetString(input, "monsterId") != null && FindMonster(user, input, now) == null)
			{
				return MonsterAnswer(StatusError, user, now);
			}
			return MonsterAnswer(StatusOK, user, now);
		}

		/// <summary>
		/// An awake monster used in a stage sleeps for its recovery minutes.
		/// </summary>
		Dictionary<string, object> UseMonster(Dictionary<string, string> form)
		{
			var input = Input(form, "inputparam");
			var user = FindUser(input, "userId");
			var now = DateTime.Now;
			if (user == null)
			{
				return Answer(StatusError);
			}
			var monster = FindMonster(user, input, now);
			if (monster == null || monster.wakeAt > now)
			{
				return MonsterAnswer(StatusError, user, now);
			}
			monster.wakeAt = now.AddMinutes((int)monsterMasters[monster.monsterId]["recoveryMinutes"]);
			Console.WriteLine("user " + user.id + " used " + monster.monsterId + " in " + GetString(input, "stageId"));
			return MonsterAnswer(StatusOK, user, now);
		}

		/// <summary>
		/// Wakes a monster for its cost in coins or rubies; refused when short.
		/// </summary>
		Dictionary<string, object> WakeupMonster(Dictionary<string, string> form)
		{
			var input = Input(form, "inputparam");
			var user = FindUser(input, "userId");
			var now = DateTime.Now;
			if (user == null)
			{
				return Answer(StatusError);
			}
			var monster = FindMonster(user, input, now);
			if (monster == null)
			{
				return MonsterAnswer(StatusError, user, now);
			}
			var master = monsterMasters[monster.monsterId];
			int cost = (int)master["cost"];
			bool coin = (int)master["currency"] == CurrencyCoin;
			if ((coin ? user.coin : user.ruby) < cost)
			{
				return MonsterAnswer(StatusError, user, now);
			}
			if (coin)
			{
				user.coin -= cost;
			}
			else
			{
				user.ruby -= cost;
			}
			monster.wakeAt = now;
			return MonsterAnswer(StatusOK, user, now);
		}

		/// <summary>
		/// Today's bonus: the roulette, and the slot picked for the user on the day's first ask.
		/// </summary>
		Dictionary<string, object> BonusAnswer(int status, User user, DateTime now)
		{
			string today = now.ToString("yyyy-MM-dd");
			var slots = (IList)bonusRoulette["slots"];
			if (user.bonusDay != today)
			{
				user.bonusDay = today;
				user.bonusSlot = random.Next(slots.Count) + 1;
			}
			var slot = (JsonData)slots[user.bonusSlot - 1];
			bool received = user.bonusReceivedDay == today;
			var answer = UserAnswer(status, user, now);
			answer["bonus"] = new Dictionary<string, object> {
				{ "isTurn", !received },
				{ "Type", (int)bonusRoulette["type"] },
				{ "Coin", (int)slot["coin"] },
				{ "Ruby", (int)slot["ruby"] },
				{ "MsgId", (string)slot["msgId"] },
				{ "itemIcon", (string)slot["itemIcon"] },
				{ "SlotNum", user.bonusSlot },
				{ "Received", received },
			};
			var roulette = new List<object>();
			foreach (JsonData one in slots)
			{
				roulette.Add(new Dictionary<string, object> {
					{ "itemIcon", (string)one["itemIcon"] },
					{ "coin", (int)one["coin"] },
					{ "ruby", (int)one["ruby"] },
					{ "msgId", (string)one["msgId"] },
				});
			}
			answer["roulette"] = roulette;
			return answer;
		}

		Dictionary<string, object> GetBonus(Dictionary<string, string> form)
		{
			var user = FindUser(Input(form, "inputparam"), "userId");
			if (user == null)
			{
				return Answer(StatusError);
			}
			return BonusAnswer(StatusOK, user, DateTime.Now);
		}

		/// <summary>
		/// Gives the prize of the slot picked today; a second claim the same day is refused.
		/// </summary>
		Dictionary<string, object> ReceiveBonus(Dictionary<string, string> form)
		{
			var user = FindUser(Input(form, "inputparam"), "userId");
			var now = DateTime.Now;
			if (user == null)
			{
				return Answer(StatusError);
			}
			string today = now.ToString("yyyy-MM-dd");
			if (user.bonusDay != today || user.bonusReceivedDay == today)
			{
				return BonusAnswer(StatusError, user, now);
			}
			var slot = (JsonData)((IList)bonusRoulette["slots"])[user.bonusSlot - 1];
			user.coin += (int)slot["coin"];
			user.ruby += (int)slot["ruby"];
			user.bonusReceivedDay = today;
			return BonusAnswer(StatusOK, user, now);
		}

		/// <summary>
		/// Coins for rubies, as the coin shop lists them: item n gives n coins for n x 100 rubies.
		/// Refused when rubies are short.
		/// </summary>
		Dictionary<string, object> BuyCoin(Dictionary<string, string> form)
		{
			var input = Input(form, "inputparam");
			var user = FindUser(input, "userId");
			var now = DateTime.Now;
			if (user == null)
			{
				return Answer(StatusError);
			}
			int item = GetInt(input, "itemId");
			if (item < 1 || item > CoinItemCount || user.ruby < item * 100)
			{
				return UserAnswer(StatusError, user, now);
			}
			user.ruby -= item * 100;
			user.coin += item;
			return UserAnswer(StatusOK, user, now);
		}

		/// <summary>
		/// A serial code, good once, keeps its gift as a message for the user and hands it over.
		/// resultStatus is 0 when accepted, 1 for an unknown code, 2 for a used one.
		/// </summary>
		Dictionary<string, object> SendSerial(Dictionary<string, string> form)
		{
			var input = Input(form, "inputparam");
			var user = FindUser(input, "userId");
			if (user == null)
			{
				return Answer(StatusError);
			}
			string code = GetString(input, "serialCode") ?? string.Empty;
			var answer = Answer(StatusOK);
			int result = 0;
			JsonData serial;
			if (!serials.TryGetValue(code, out serial))
			{
				result = 1;
			}
			else if (state.usedSerials.Contains(code))
			{
				result = 2;
			}
			else
			{
				state.usedSerials.Add(code);
				KeepMessage(user, new MessageRecord {
					messageType = (int)serial["messageType"],
					messageId = (string)serial["messageId"],
					number = (int)serial["number"],
				});
			}
			answer["serial"] = new Dictionary<string, object> { { "serialCode", code }, { "resultStatus", result } };
			answer["message"] = HandOverMessages(user);
			return answer;
		}

		/// <summary>
		/// Takes the user's kept messages named by messageNos: each one's gift goes to the user and
		/// the message is gone. A number that is not among them refuses the lot. The answer hands
		/// over the messages not yet handed over.
		/// </summary>
		Dictionary<string, object> ReceiveMessage(Dictionary<string, string> form)
		{
			var input = Input(form, "inputparam");
			var user = FindUser(input, "userId");
			var now = DateTime.Now;
			if (user == null)
			{
				return Answer(StatusError);
			}
			var taken = new List<MessageRecord>();
			var numbers = Field(input, "messageNos");
			if (numbers != null && numbers.IsArray)
			{
				foreach (JsonData number in (IList)numbers)
				{
					var message = user.messages.Find(m => m.messageNo.ToString() == number.ToString());
					if (message == null || taken.Contains(message))
					{
						return UserAnswer(StatusError, user, now);
					}
					taken.Add(message);
				}
			}
			user.RecoverHearts(now);
			foreach (var message in taken)
			{
				TakeMessage(user, message);
				user.messages.Remove(message);
			}
			var answer = UserAnswer(StatusOK, user, now);
			answer["message"] = HandOverMessages(user);
			return answer;
		}

		/// <summary>
		/// What taking a message does on the server: a gift is added to the taker. A friend's
		/// request for a heart is answered by the game, which sends one back.
		/// </summary>
		void TakeMessage(User taker, MessageRecord message)
		{
			int number = message.number > 0 ? message.number : 1;
			switch (message.messageType)
			{
				case MessageHeart:
				case MessageShare:
				case MessageCompensationHeart:
					taker.heart += number;
					break;
				case MessageCompensationRuby:
					taker.ruby += number;
					break;
				case MessageCompensationCoin:
					taker.coin += number;
					break;
				case MessageArea:
					Help(message);
					break;
			}
		}

		/// <summary>
		/// What the player may do for each friend, and the friend's furthest stage: from the
		/// friend's own play here when a user has that Facebook id, else from
		/// friends-progress.json, else null. A heart, a heart request or a key request is allowed
		/// unless the asker (inputparam's userId) sent that friend one today.
		/// </summary>
		Dictionary<string, object> GetFriendInfo(Dictionary<string, string> form)
		{
			var input = Input(form, "inputarray");
			var asker = FindUser(Input(form, "inputparam"), "userId");
			var infos = new List<object>();
			if (input != null && input.IsArray)
			{
				foreach (JsonData one in (IList)input)
				{
					string fbId = GetString(one, "fbId");
					infos.Add(new Dictionary<string, object> {
						{ "fbId", fbId },
						{ "stageId", FriendStage(fbId) },
						{ "send_hert", SentToday(asker, fbId, MessageHeart) ? 0 : 1 },
						{ "send_give_heart", SentToday(asker, fbId, MessageGiveHeart) ? 0 : 1 },
						{ "send_area", SentToday(asker, fbId, MessageArea) ? 0 : 1 },
					});
				}
			}
			var answer = Answer(StatusOK);
			answer["friendInfo"] = infos;
			return answer;
		}

		string FriendStage(string fbId)
		{
			var user = FindFbUser(fbId);
			if (user != null)
			{
				return user.FurthestStage();
			}
			string stageId;
			return fbId != null && friendStages.TryGetValue(fbId, out stageId) ? stageId : null;
		}

		/// <summary>
		/// The player's Facebook id, kept on the user; the first login ever puts a gift of rubies
		/// among the user's messages, handed over with the others waiting. The answer brings the
		/// friends who help the player open the next area.
		/// </summary>
		Dictionary<string, object> FacebookLogin(Dictionary<string, string> form)
		{
			var input = Input(form, "inputparam");
			var user = FindUser(input, "userId");
			var now = DateTime.Now;
			if (user == null)
			{
				return Answer(StatusError);
			}
			user.fbId = GetString(input, "fbId");
			if (!user.facebookRewarded)
			{
				user.facebookRewarded = true;
				KeepMessage(user, new MessageRecord {
					messageType = MessageCompensationRuby,
					messageId = "Loc_Reward_FacebookLogin",
					number = FacebookLoginRuby,
				});
			}
			var answer = UserAnswer(StatusOK, user, now);
			answer["message"] = HandOverMessages(user);
			answer["helper"] = HelperJson(user);
			return answer;
		}

		Dictionary<string, object> FacebookLogout(Dictionary<string, string> form)
		{
			var user = FindUser(Input(form, "inputparam"), "userId");
			if (user == null)
			{
				return Answer(StatusError);
			}
			user.fbId = null;
			return UserAnswer(StatusOK, user, DateTime.Now);
		}

		/// <summary>
		/// Friends invited by the player, counted on the user.
		/// </summary>
		Dictionary<string, object> FacebookInvite(Dictionary<string, string> form)
		{
			var input = Input(form, "inputparam");
			var user = FindUser(input, "userId");
			if (user == null)
			{
				return Answer(StatusError);
			}
			var invited = Field(input, "fbIds");
			if (invited != null && invited.IsArray)
			{
				user.invited += invited.Count;
			}
			Console.WriteLine("user " + user.id + " invited " + user.invited + " friends in all");
			return UserAnswer(StatusOK, user, DateTime.Now);
		}

		/// <summary>
		/// Messages to friends: each is kept for every user with the friend's Facebook id, from
		/// the sender's, and the send is recorded for the day.
		/// </summary>
		Dictionary<string, object> SendMessage(Dictionary<string, string> form)
		{
			var input = Input(form, "inputparam");
			var sender = FindUser(input, "userId");
			var now = DateTime.Now;
			if (sender == null)
			{
				return Answer(StatusError);
			}
			string today = now.ToString("yyyy-MM-dd");
			state.sends.RemoveAll(send => send.day != today);
			var messages = Field(input, "message");
			if (messages != null && messages.IsArray)
			{
				foreach (JsonData one in (IList)messages)
				{
					int type = GetInt(one, "messageType");
					string toFbId = GetString(one, "toFbId");
					string areaId = GetString(one, "areaId");
					state.sends.Add(new SendRecord { userId = sender.id, toFbId = toFbId, messageType = type, day = today });
					foreach (var user in users.Values)
					{
						if (toFbId != null && user.fbId == toFbId)
						{
							KeepMessage(user, new MessageRecord {
								messageType = type,
								number = 1,
								fromFbId = sender.fbId,
								toFbId = toFbId,
								areaId = areaId,
							});
						}
					}
				}
			}
			return UserAnswer(StatusOK, sender, now);
		}

		bool SentToday(User sender, string toFbId, int messageType)
		{
			string today = DateTime.Now.ToString("yyyy-MM-dd");
			return sender != null && state.sends.Exists(send => send.userId == sender.id && send.toFbId == toFbId && send.messageType == messageType && send.day == today);
		}

		/// <summary>
		/// A friend took the asker's AREA message: the friend helps the askers with that Facebook
		/// id open the area. An area keeps at most the three helpers that open it, as the game's
		/// gate has three faces; a later friend's take adds none.
		/// </summary>
		void Help(MessageRecord message)
		{
			foreach (var asker in users.Values)
			{
				if (message.fromFbId == null || asker.fbId != message.fromFbId)
				{
					continue;
				}
				var helpers = Helpers(asker, message.areaId);
				if (!helpers.Contains(message.toFbId) && helpers.Count < HelpersToOpen)
				{
					helpers.Add(message.toFbId);
				}
			}
		}

		/// <summary>
		/// The Facebook ids of the friends who help the user open the area.
		/// </summary>
		static List<string> Helpers(User user, string areaId)
		{
			var help = user.helps.Find(h => h.areaId == areaId);
			if (help == null)
			{
				help = new HelpRecord { areaId = areaId };
				user.helps.Add(help);
			}
			return help.helpList;
		}

		/// <summary>
		/// The helpers of the first area not yet open that friends help to open; null when none.
		/// </summary>
		static Dictionary<string, object> HelperJson(User user)
		{
			foreach (var help in user.helps)
			{
				if (help.helpList.Count > 0 && user.areas.Find(a => a.areaId == help.areaId) == null)
				{
					return new Dictionary<string, object> {
						{ "areaId", help.areaId },
						{ "openType", OpenTypeFriend },
						{ "helpList", help.helpList },
						{ "opend", false },
					};
				}
			}
			return null;
		}

		/// <summary>
		/// A purchase the store made, reported with its receipt: credited once when the store
		/// issued the receipt for a product of the billing master.
		/// code 0 credited (ruby the new count), 1 refused, 2 that purchase was already credited.
		/// </summary>
		Dictionary<string, object> UpdateInAppPayment(Dictionary<string, string> form)
		{
			var input = Input(form, "inputparam");
			var user = FindUser(input, "user_id");
			var now = DateTime.Now;
			if (user == null)
			{
				var refused = Answer(StatusError);
				refused["code"] = PaymentRefused;
				refused["ruby"] = 0;
				return refused;
			}
			string productId = GetString(input, "product_id");
			string transaction = IssuedTransaction(input, productId);
			int rubies;
			int code;
			if (transaction == null || productId == null || !productRubies.TryGetValue(productId, out rubies))
			{
				code = PaymentRefused;
			}
			else if (state.payments.Exists(p => p.transaction == transaction))
			{
				code = PaymentAlreadyCredited;
			}
			else
			{
				user.ruby += rubies;
				state.payments.Add(new PaymentRecord {
					transaction = transaction,
					userId = user.id,
					productId = productId,
					ruby = rubies,
					creditedAt = now.ToString("yyyy-MM-dd HH:mm:ss"),
				});
				code = PaymentCredited;
			}
			Console.WriteLine("payment " + productId + " for user " + user.id + ": " + (code == PaymentCredited ? "credited" : code == PaymentAlreadyCredited ? "already credited" : "refused"));
			var answer = UserAnswer(StatusOK, user, now);
			answer["code"] = code;
			answer["ruby"] = user.ruby;
			return answer;
		}

		/// <summary>
		/// The store's transaction id of a receipt that the store issued for the product; null for
		/// any other receipt. The store (its stand-in) issues Google Play receipts and records each:
		/// the game reports the signed order JSON and the signature, which must be those of one.
		/// </summary>
		string IssuedTransaction(JsonData input, string productId)
		{
			string signedData = GetString(input, "receipt");
			string signature = (GetString(input, "signature") ?? string.Empty).Trim('"');
			if (GetString(input, "platform") != PlatformGoogle || string.IsNullOrEmpty(signedData) || !File.Exists(receiptsPath))
			{
				return null;
			}
			foreach (string line in File.ReadAllLines(receiptsPath))
			{
				JsonData issued = JsonMapper.ToObject(line);
				if (GetString(issued, "json") == signedData && GetString(issued, "signature") == signature)
				{
					JsonData order = JsonMapper.ToObject(signedData);
					return GetString(order, "productId") == productId ? PlatformGoogle + ":" + GetString(order, "orderId") : null;
				}
			}
			return null;
		}
	}
}
