/*
 * Result passed to completion callbacks. It starts as a success with OK status and no data, so
 * callers must set failure explicitly.
 */
namespace DravaLin
{
	public class HResult
	{
		public bool successful;
		public HResultStatus status;
		public object data;
		
		public HResult()
		{
			successful = true;
			status = HResultStatus.OK;
			data = null;
		}
	}
}
