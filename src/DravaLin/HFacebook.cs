namespace DravaLin
{
	/// <summary>
	/// The player's Facebook link. firstLoginReward is TRUE from the first login until its gift
	/// has been shown.
	/// </summary>
	public class HFacebook
	{
		public string fbId;
		public HFlg firstLoginReward = HFlg.FALSE;
	}
}
