using System;

namespace DravaLin
{
	/// <summary>
	/// The player's boost monster. remainingTime is the seconds until it wakes, -1 when awake;
	/// recoveredDt is when it wakes (DateTime binary), empty when awake.
	/// </summary>
	public class HMonster
	{
		public string monsterId;
		public int remainingTime = -1;
		public string recoveredDt;

		/// <summary>
		/// How much of the sleep is still ahead, from 1 (just used) to 0 (awake).
		/// </summary>
		public float GetRemainingRate()
		{
			if (remainingTime < 0)
			{
				return 0f;
			}
			var master = MasterData.BoostMonster.Find(monsterId);
			int total = master != null ? master.recoveryMinutes * 60 : 0;
			if (total <= 0)
			{
				return 0f;
			}
			return Math.Min(1f, (float)remainingTime / total);
		}

		/// <summary>
		/// Works out remainingTime from the wake time.
		/// </summary>
		public void Refresh(DateTime now)
		{
			if (string.IsNullOrEmpty(recoveredDt))
			{
				remainingTime = -1;
				return;
			}
			var wake = DateTime.FromBinary(Convert.ToInt64(recoveredDt));
			if (wake <= now)
			{
				recoveredDt = null;
				remainingTime = -1;
				return;
			}
			remainingTime = (int)Math.Ceiling((wake - now).TotalSeconds);
		}

		/// <summary>
		/// Puts the monster to sleep for the given seconds.
		/// </summary>
		public void Sleep(DateTime now, int seconds)
		{
			recoveredDt = now.AddSeconds(seconds).ToBinary().ToString();
			remainingTime = seconds;
		}
	}
}
