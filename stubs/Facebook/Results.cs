// Stand-in for the Facebook SDK's result interfaces (Facebook.Unity): what a login, graph call, app request or share answers.
using System.Collections.Generic;

namespace Facebook.Unity
{
	public interface IResult
	{
		string Error { get; }
		string RawResult { get; }
		bool Cancelled { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IGraphResult : IResult
	{
	}

	public interface IShareResult : IResult
	{
	}

	public interface IAppRequestResult : IResult
	{
		string RequestID { get; }
		IEnumerable<string> To { get; }
	}

	/// <summary>
	/// One answer of the stand-in: an error text, or the raw JSON and its parsed dictionary.
	/// </summary>
	internal class FBResult : ILoginResult, IGraphResult, IShareResult, IAppRequestResult
	{
		public string Error { get; private set; }
		public string RawResult { get; private set; }
		public bool Cancelled { get; private set; }
		public IDictionary<string, object> ResultDictionary { get; private set; }
		public string RequestID { get; private set; }
		public IEnumerable<string> To { get; private set; }

		public static FBResult Failure(string error)
		{
			var result = new FBResult();
			result.Error = error;
			result.RawResult = MiniJSON.Json.Serialize(new Dictionary<string, object> { { "error", error } });
			result.ResultDictionary = new Dictionary<string, object>();
			return result;
		}

		public static FBResult Success(Dictionary<string, object> answer)
		{
			var result = new FBResult();
			result.RawResult = MiniJSON.Json.Serialize(answer);
			result.ResultDictionary = answer;
			result.Cancelled = answer.ContainsKey("cancelled");
			return result;
		}

		public static FBResult Request(string requestId, List<string> to)
		{
			var result = Success(new Dictionary<string, object> { { "request", requestId }, { "to", to } });
			result.RequestID = requestId;
			result.To = to.ToArray();
			return result;
		}
	}
}
