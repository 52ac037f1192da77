using Teltetor;

namespace DravaLin
{
	/// <summary>
	/// Fields every game server answer has. serverStatus 0 (OK) means the request was done.
	/// </summary>
	public class HJsonWrapperBase
	{
		public ServerStatus serverStatus;
	}
}
