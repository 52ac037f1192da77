/// <summary>
/// A Facebook friend from the graph's friend lists. The game server tells how far the friend has
/// played and what may be sent to them; until it answers, everything may be sent.
/// </summary>
public class FacebookFriend
{
	public string id;
	public string fullName;
	public string firstName;
	public string lastName;
	public string pictureUrl;

	/// <summary>
	/// The friend's furthest stage, such as "ST05"; null when the server does not know it.
	/// </summary>
	public string stageId;

	public bool canSendHeart = true;
	public bool canRequestHeart = true;
	public bool canRequestAreaKey = true;

	public FacebookFriend()
	{
	}

	/// <summary>
	/// The player as a friend entry, so lookups of the player's own id find a name and picture.
	/// </summary>
	public FacebookFriend(FacebookProfile profile)
	{
		id = profile.id;
		fullName = profile.fullName;
		firstName = profile.firstName;
		lastName = profile.lastName;
		pictureUrl = profile.pictureUrl;
	}

	public void SetFriendInfo(string stageId, bool canSendHeart, bool canRequestHeart, bool canRequestAreaKey)
	{
		this.stageId = stageId;
		this.canSendHeart = canSendHeart;
		this.canRequestHeart = canRequestHeart;
		this.canRequestAreaKey = canRequestAreaKey;
	}

	/// <summary>
	/// The number of the friend's furthest stage on the map: "ST05" gives 5. 0 when unknown.
	/// </summary>
	public int GetMapIndex()
	{
		if (string.IsNullOrEmpty(stageId))
		{
			return 0;
		}
		int index = 0;
		foreach (char c in stageId)
		{
			if (char.IsDigit(c))
			{
				index = index * 10 + (c - '0');
			}
		}
		return index;
	}

	public override string ToString()
	{
		return "FacebookFriend id:" + id + " name:" + fullName + " stage:" + stageId
			+ " sendHeart:" + canSendHeart + " requestHeart:" + canRequestHeart + " requestAreaKey:" + canRequestAreaKey;
	}
}
