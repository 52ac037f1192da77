namespace DravaLin
{
	/// <summary>
	/// Answer of user_register and user_verify.
	/// </summary>
	public class HJsonWrapperVerify : HJsonWrapperBase
	{
		public HUserVerify verify;
	}
}
