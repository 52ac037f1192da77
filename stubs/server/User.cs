// Stand-in for the game server: one player's data as the server keeps it, in memory and in its data file.
using System;
using System.Collections.Generic;

namespace GameServerStandIn
{
	public class StageRecord
	{
		public string stageId;
		public string areaId;
		public int star;
		public int score;
		public int coin;
	}

	public class AreaRecord
	{
		public string areaId;
		public int openType;
	}

	/// <summary>
	/// The friends (Facebook ids) who took the player's key request for an area.
	/// </summary>
	public class HelpRecord
	{
		public string areaId;
		public List<string> helpList = new List<string>();
	}

	public class MessageRecord
	{
		/// <summary>
		/// Unique on the server; the game names the message by it when taking it.
		/// </summary>
		public int messageNo;
		public int messageType;
		public string messageId;
		public int number;
		public string fromFbId;
		public string toFbId;
		public string areaId;
		/// <summary>
		/// Already sent to the game, which keeps it in its mail box until taken.
		/// </summary>
		public bool handedOver;
	}

	/// <summary>
	/// A boost monster of the player: asleep until wakeAt, awake from then on.
	/// </summary>
	public class MonsterRecord
	{
		public string monsterId;
		public DateTime wakeAt;
	}

	public class User
	{
		internal const int HeartMax = 5;
		/// <summary>
		/// Seconds for one heart to come back.
		/// </summary>
		internal const int RecoveryTime = 1800;

		public int id;
		public string userCode;
		public string dispCode;
		public string verifyCode;
		public string deviceUniqueIdentifier;
		public string registVer;
		public int deviceType;
		public string loginDt;
		/// <summary>
		/// The player's Facebook id, when the server knows it; friends see this player's stage by it.
		/// </summary>
		public string fbId;
		/// <summary>
		/// Whether the first Facebook login's gift was made.
		/// </summary>
		public bool facebookRewarded;
		/// <summary>
		/// Friends invited through the app request dialog.
		/// </summary>
		public int invited;
		public int coin;
		public int ruby;
		public int heart = HeartMax;
		/// <summary>
		/// When the heart now coming back started to.
		/// </summary>
		public DateTime heartRecoveredAt = DateTime.Now;
		public List<StageRecord> stages = new List<StageRecord>();
		public List<AreaRecord> areas = new List<AreaRecord>();
		public List<HelpRecord> helps = new List<HelpRecord>();
		/// <summary>
		/// Messages kept until the player takes them.
		/// </summary>
		public List<MessageRecord> messages = new List<MessageRecord>();
		/// <summary>
		/// Boost monsters woken by the tutorial.
		/// </summary>
		public List<string> wokenMonsters = new List<string>();
		/// <summary>
		/// The boost monsters and their sleep, made at the player's first monster call.
		/// </summary>
		public List<MonsterRecord> monsters = new List<MonsterRecord>();
		/// <summary>
		/// The day (yyyy-MM-dd) of the daily bonus slot picked, the slot (from 1), and the day
		/// its prize was last given.
		/// </summary>
		public string bonusDay;
		public int bonusSlot;
		public string bonusReceivedDay;

		/// <summary>
		/// Adds the hearts that came back since heartRecoveredAt, one every RecoveryTime seconds,
		/// up to HeartMax.
		/// </summary>
		public void RecoverHearts(DateTime now)
		{
			if (heart >= HeartMax || heartRecoveredAt > now)
			{
				heartRecoveredAt = now;
				return;
			}
			int recovered = (int)((now - heartRecoveredAt).TotalSeconds / RecoveryTime);
			heart = Math.Min(HeartMax, heart + recovered);
			heartRecoveredAt = heart >= HeartMax ? now : heartRecoveredAt.AddSeconds(recovered * RecoveryTime);
		}

		/// <summary>
		/// Seconds until the next heart; 0 when full.
		/// </summary>
		public int RemainingTime(DateTime now)
		{
			if (heart >= HeartMax)
			{
				return 0;
			}
			return RecoveryTime - (int)(now - heartRecoveredAt).TotalSeconds % RecoveryTime;
		}

		/// <summary>
		/// The cleared stage with the highest number ("ST12" is 12), as the map places players;
		/// null when none is cleared.
		/// </summary>
		public string FurthestStage()
		{
			string furthest = null;
			int furthestNumber = 0;
			foreach (var stage in stages)
			{
				int number = StageNumber(stage.stageId);
				if (number > furthestNumber)
				{
					furthest = stage.stageId;
					furthestNumber = number;
				}
			}
			return furthest;
		}

		static int StageNumber(string stageId)
		{
			int number = 0;
			foreach (char c in stageId ?? string.Empty)
			{
				if (char.IsDigit(c))
				{
					number = number * 10 + (c - '0');
				}
			}
			return number;
		}

		/// <summary>
		/// Keeps the best star, score and coin of a cleared stage.
		/// </summary>
		public void SaveStage(string stageId, string areaId, int star, int score, int coin)
		{
			var stage = stages.Find(s => s.stageId == stageId);
			if (stage == null)
			{
				stage = new StageRecord();
				stage.stageId = stageId;
				stage.areaId = areaId;
				stages.Add(stage);
			}
			stage.star = Math.Max(stage.star, star);
			stage.score = Math.Max(stage.score, score);
			stage.coin = Math.Max(stage.coin, coin);
		}
	}
}
