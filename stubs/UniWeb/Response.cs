// Stand-in for UniWeb's HTTP.Response: the status, headers and body of an answer.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Collections.Generic;

namespace HTTP
{
	public class Response
	{
		public int status;
		public string message;
		private Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private byte[] bytes;

		public Response(HttpWebResponse web)
		{
			status = (int)web.StatusCode;
			message = web.StatusDescription;
			foreach (string key in web.Headers.AllKeys)
			{
				headers[key] = web.Headers[key];
			}
			using (var stream = web.GetResponseStream())
			using (var memory = new MemoryStream())
			{
				stream.CopyTo(memory);
				bytes = memory.ToArray();
			}
			web.Close();
		}

		public byte[] Bytes
		{
			get { return bytes; }
		}

		public string Text
		{
			get { return bytes == null ? null : Encoding.UTF8.GetString(bytes); }
		}

		/// <summary>
		/// Null when the answer has no such header.
		/// </summary>
		public string GetHeader(string name)
		{
			string value;
			return headers.TryGetValue(name, out value) ? value : null;
		}

		/// <summary>
		/// Drops the body that was read.
		/// </summary>
		public void Close()
		{
			bytes = null;
		}
	}
}
