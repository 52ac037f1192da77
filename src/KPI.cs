/*
 * Each public method joins its arguments with spaces into one detail string and hands it, with an
 * event name, to Track, which writes "[KPI] name detail" through Debug.Log. The TrackEvent names
 * come from ToName; the other events pass literal names.
 */
using UnityEngine;

/// <summary>
/// Analytics events: each is written to the log.
/// </summary>
public static class KPI
{
	public enum ShareType
	{
		Boss,
		Level,
		Ranking,
	}

	public enum TrackEvent
	{
		Continue,
		GateOpen,
		WakeupMonster,
		HeartRecovery,
	}

	/// <summary>
	/// The default branch covers HeartRecovery and any other value, so a TrackEvent added without
	/// its own case would log as "Heart Recovery".
	/// </summary>
	public static string ToName(this TrackEvent trackEvent)
	{
		switch (trackEvent)
		{
			case TrackEvent.Continue:
				return "Continue";
			case TrackEvent.GateOpen:
				return "Gate Open";
			case TrackEvent.WakeupMonster:
				return "Wakeup Monster";
			default:
				return "Heart Recovery";
		}
	}

	private static void Track(string name, string detail)
	{
		Debug.Log("[KPI] " + name + " " + detail);
	}

	public static void TrackPurchase(string productId, string currency, decimal price)
	{
		// For example, productId "pack1", currency "USD" and price 0.99 log "[KPI] Purchase pack1
		// 0.99 USD".
		Track("Purchase", productId + " " + price + " " + currency);
	}

	public static void AchievedLevel(int level)
	{
		Track("Achieved Level", level.ToString());
	}

	/// <summary>
	/// A continue is paid in jewels.
	/// </summary>
	public static void Continue(int cost, string stageId)
	{
		// Continue, GateOpen and HeartRecovery always log Jewel as the currency; only
		// WakeupMonster takes the currency from its caller.
		Track(TrackEvent.Continue.ToName(), Currency.Jewel.ToName() + " " + cost + " " + stageId);
	}

	public static void GateOpen(int cost, string areaId)
	{
		Track(TrackEvent.GateOpen.ToName(), Currency.Jewel.ToName() + " " + cost + " " + areaId);
	}

	public static void HeartRecovery(int cost)
	{
		Track(TrackEvent.HeartRecovery.ToName(), Currency.Jewel.ToName() + " " + cost);
	}

	public static void WakeupMonster(Currency currency, int cost, string monsterId)
	{
		Track(TrackEvent.WakeupMonster.ToName(), currency.ToName() + " " + cost + " " + monsterId);
	}

	public static void UseBoostMonster(string monsterId)
	{
		Track("Use Boost Monster", monsterId);
	}

	public static void Share(ShareType shareType)
	{
		// The detail is the enum member's name, such as "Ranking".
		Track("Share", shareType.ToString());
	}

	public static void Invite(int count)
	{
		Track("Invite", count.ToString());
	}
}
