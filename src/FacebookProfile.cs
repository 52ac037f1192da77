/// <summary>
/// The player's own Facebook profile, read from the graph's /me answers at login.
/// </summary>
public class FacebookProfile
{
	public string id;
	public string fullName;
	public string firstName;
	public string lastName;
	public string gender;
	public string locale;
	public string link;
	public string pictureUrl;

	/// <summary>
	/// The player's currency and its rate against the US dollar, from the profile's currency block.
	/// </summary>
	public string userCurrency;
	public decimal usdExchange;
	public decimal usdExchangeInverse;

	public override string ToString()
	{
		return "FacebookProfile id:" + id + " name:" + fullName + " locale:" + locale + " currency:" + userCurrency;
	}
}
