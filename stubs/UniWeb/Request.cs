// Stand-in for UniWeb's HTTP.Request: sends a real HTTP GET or POST over System.Net.
using System;
using System.IO;
using System.Net;
using System.Collections.Generic;
using UnityEngine;

namespace HTTP
{
	public class Request
	{
		public string method;
		public Uri uri;
		public byte[] bytes;
		public Dictionary<string, string> headers = new Dictionary<string, string>();
		/// <summary>Seconds before the request gives up.</summary>
		public float timeout = 15f;
		public Response response;
		public Exception exception;
		public bool isDone;

		public Request(string method, string uri)
		{
			this.method = method;
			this.uri = new Uri(uri);
		}

		/// <summary>
		/// The body and its content type come from the form, as Unity's WWWForm builds them.
		/// </summary>
		public Request(string method, string uri, WWWForm form) : this(method, uri)
		{
			if (form != null)
			{
				bytes = form.data;
				foreach (var pair in form.headers)
				{
					headers[pair.Key] = pair.Value;
				}
			}
		}

		/// <summary>
		/// Sends the request and waits for the answer, then calls the callback on the calling
		/// thread: the game's callbacks run in the frame that sent them, so runs repeat exactly.
		/// </summary>
		public void Send(Action<Request> callback)
		{
			try
			{
				var web = (HttpWebRequest)WebRequest.Create(uri);
				web.Method = method;
				web.Timeout = (int)(timeout * 1000);
				web.ReadWriteTimeout = web.Timeout;
				web.Proxy = null;
				foreach (var pair in headers)
				{
					if (string.Equals(pair.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
					{
						web.ContentType = pair.Value;
					}
					else
					{
						web.Headers[pair.Key] = pair.Value;
					}
				}
				if (bytes != null && method != "GET")
				{
					web.ContentLength = bytes.Length;
					using (var stream = web.GetRequestStream())
					{
						stream.Write(bytes, 0, bytes.Length);
					}
				}
				HttpWebResponse webResponse;
				try
				{
					webResponse = (HttpWebResponse)web.GetResponse();
				}
				catch (WebException e)
				{
					// An error status still carries an answer.
					if (e.Response == null)
					{
						throw;
					}
					webResponse = (HttpWebResponse)e.Response;
				}
				response = new Response(webResponse);
			}
			catch (Exception e)
			{
				exception = e;
			}
			isDone = true;
			if (callback != null)
			{
				callback(this);
			}
		}
	}
}
