using System;

/// <summary>
/// The static channels between the in-game parts. Receivers subscribe with += (and leave with -=)
/// a handler taking the event id and its data; SendNotification calls every subscribed handler at
/// once, in the order they subscribed, before it returns.
/// </summary>
public static class EventChannel
{
	public static Action<InGameEvent, object> inGameEventReceiver;
	public static Action<PuzzleEvent, object> puzzleEventReceiver;
	public static Action<FieldEvent, object> fieldEventReceiver;

	public static void SendNotification(InGameEvent eventId, object data = null)
	{
		// The handlers subscribed when sending starts are the ones called, even if one of them
		// subscribes or unsubscribes meanwhile.
		Action<InGameEvent, object> receiver = inGameEventReceiver;
		if (receiver != null)
		{
			receiver(eventId, data);
		}
	}

	public static void SendNotification(PuzzleEvent eventId, object data = null)
	{
		Action<PuzzleEvent, object> receiver = puzzleEventReceiver;
		if (receiver != null)
		{
			receiver(eventId, data);
		}
	}

	public static void SendNotification(FieldEvent eventId, object data = null)
	{
		Action<FieldEvent, object> receiver = fieldEventReceiver;
		if (receiver != null)
		{
			receiver(eventId, data);
		}
	}
}
