// Stand-in for the local notification plugin's LocalNotificationManager: scheduling and cancelling are only logged.
using UnityEngine;

public static class LocalNotificationManager
{
	public static void SetNotification(string title, string message, int seconds)
	{
		Debug.Log("[LocalNotification stand-in] in " + seconds + " s: " + title + " / " + message);
	}

	public static void CancelAllNotification()
	{
		Debug.Log("[LocalNotification stand-in] all notifications cancelled");
	}
}
