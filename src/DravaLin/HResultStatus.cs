/*
 * Two result statuses: OK or Error.
 */
namespace DravaLin
{
	public enum HResultStatus
	{
		/// <summary>
		/// OK is zero, so an unset status reads as OK.
		/// </summary>
		OK,
		Error,
	}
}
