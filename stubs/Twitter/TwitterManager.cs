// Stand-in for the Twitter plugin's TwitterManager: a tweet is only logged.
using UnityEngine;

public static class TwitterManager
{
	public static void Tweet(string text)
	{
		Debug.Log("[Twitter stand-in] tweet: " + text);
	}
}
