// Stand-in for the Facebook SDK's AppEventName (Facebook.Unity): names of the standard app events.
namespace Facebook.Unity
{
	public static class AppEventName
	{
		public const string AchievedLevel = "fb_mobile_level_achieved";
		public const string SpentCredits = "fb_mobile_spent_credits";
	}
}
