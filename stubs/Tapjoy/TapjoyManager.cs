// Stand-in for the Tapjoy ad plugin's TapjoyManager: there are no advertisements here, so none can be shown.

public static class TapjoyManager
{
	public static bool CanUseAdvertisement()
	{
		return false;
	}
}
