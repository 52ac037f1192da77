namespace DravaLin
{
	/// <summary>
	/// PlayerPrefs keys of the player's identity.
	/// </summary>
	public static class HConst
	{
		/// <summary>
		/// Key of the user id given by user_verify.
		/// </summary>
		public static string GetPlayerPrefsKeys()
		{
			return "userId";
		}

		/// <summary>
		/// Key of the verify code given by user_register.
		/// </summary>
		public static string GetPlayerPrefsKeysVerify()
		{
			return "verifyCode";
		}

		/// <summary>
		/// Key of the app version the user registered with.
		/// </summary>
		public static string GetPlayerPrefsKeysRegistVer()
		{
			return "registVer";
		}
	}
}
