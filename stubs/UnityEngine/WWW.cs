// Stand-ins for Unity's WWW and WWWForm. WWW reaches no network: it is done at once, with a blank texture named
// after the URL (missing art is a blank placeholder); file:// URLs are read for real.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class WWW
	{
		readonly string address;
		byte[] data = new byte[0];
		string failure;
		Texture2D tex;

		public WWW(string url)
		{
			address = url;
			if (url != null && url.StartsWith("file://", StringComparison.Ordinal))
			{
				try
				{
					data = File.ReadAllBytes(new Uri(url).LocalPath);
				}
				catch (Exception e)
				{
					failure = e.Message;
				}
			}
		}

		public string url
		{
			get { return address; }
		}

		public bool isDone
		{
			get { return true; }
		}

		public float progress
		{
			get { return 1f; }
		}

		public string error
		{
			get { return failure; }
		}

		public byte[] bytes
		{
			get { return data; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(data); }
		}

		public Texture2D texture
		{
			get
			{
				if (tex == null)
				{
					tex = new Texture2D(64, 64);
					tex.name = address ?? "";
				}
				return tex;
			}
		}

		public Dictionary<string, string> responseHeaders
		{
			get { return new Dictionary<string, string>(); }
		}
	}

	// Form fields, sent as application/x-www-form-urlencoded.
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		}

		// The fields in the order they were added (not Unity's API; for the HTTP stand-in and tests).
		public IList<KeyValuePair<string, string>> Fields
		{
			get { return fields.AsReadOnly(); }
		}

		public byte[] data
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<string, string> f in fields)
				{
					if (sb.Length > 0)
					{
						sb.Append('&');
					}
					sb.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value));
				}
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}

		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> h = new Dictionary<string, string>();
				h["Content-Type"] = "application/x-www-form-urlencoded";
				return h;
			}
		}
	}
}
