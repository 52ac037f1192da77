using System;
using UnityEngine;

namespace Teltetor.WWW
{
	/// <summary>
	/// Game server calls over UniWeb's HTTP.Request. Each call answers through one of its two
	/// callbacks: success for a 2xx answer, error for any other status or no answer at all.
	/// </summary>
	public class Http
	{
		/// <summary>
		/// GET that warns in the log when it fails.
		/// </summary>
		public void GET(string url, Action<HttpResponse> onSuccess, Action<HttpResponse> onError)
		{
			Send(new HTTP.Request("GET", url), onSuccess, onError, true);
		}

		/// <summary>
		/// GET that fails quietly, for checks whose failure is an expected answer.
		/// </summary>
		public void HiddenAlertGET(string url, Action<HttpResponse> onSuccess, Action<HttpResponse> onError)
		{
			Send(new HTTP.Request("GET", url), onSuccess, onError, false);
		}

		/// <summary>
		/// POST of the form's fields.
		/// </summary>
		public void POST(string url, WWWForm form, Action<HttpResponse> onSuccess, Action<HttpResponse> onError)
		{
			Send(new HTTP.Request("POST", url, form), onSuccess, onError, true);
		}

		private void Send(HTTP.Request request, Action<HttpResponse> onSuccess, Action<HttpResponse> onError, bool alert)
		{
			request.Send((HTTP.Request done) => {
				if (done.exception == null && done.response != null && done.response.status >= 200 && done.response.status < 300)
				{
					if (onSuccess != null)
					{
						onSuccess(new HttpResponse(done.response));
					}
					return;
				}

				if (alert)
				{
					Debug.LogWarning("Http " + done.method + " " + done.uri + " failed: " +
						(done.exception != null ? done.exception.Message : done.response.status + " " + done.response.message));
				}
				if (onError != null)
				{
					// With no answer at all the response is the timed-out one.
					onError(done.response != null ? new HttpResponse(done.response) : new HttpResponse());
				}
			});
		}
	}
}
