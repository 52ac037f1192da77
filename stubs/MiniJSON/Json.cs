// Stand-in for MiniJSON: a small JSON writer over plain collections; reading goes to the engine stand-in's reader.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace MiniJSON
{
	/// <summary>
	/// Deserialize gives objects as Dictionary&lt;string, object&gt;, arrays as List&lt;object&gt;,
	/// integers as long, other numbers as double, and bool, string or null; it returns null for
	/// text that is not JSON. Serialize writes dictionaries, lists, strings, bools and numbers,
	/// and any other value as its string.
	/// </summary>
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null)
			{
				return null;
			}
			try
			{
				return new UnityEngine.JsonReader(json).ReadDocument();
			}
			catch (FormatException)
			{
				return null;
			}
			catch (OverflowException)
			{
				return null;
			}
		}

		public static string Serialize(object obj)
		{
			var builder = new StringBuilder();
			JsonWriter.Write(obj, builder);
			return builder.ToString();
		}
	}

	internal static class JsonWriter
	{
		public static void Write(object value, StringBuilder builder)
		{
			if (value == null)
			{
				builder.Append("null");
			}
			else if (value is string)
			{
				WriteString((string)value, builder);
			}
			else if (value is bool)
			{
				builder.Append((bool)value ? "true" : "false");
			}
			else if (value is IDictionary)
			{
				WriteObject((IDictionary)value, builder);
			}
			else if (value is IList)
			{
				WriteArray((IList)value, builder);
			}
			else if (value is char)
			{
				WriteString(value.ToString(), builder);
			}
			else if (value is float)
			{
				builder.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
			}
			else if (value is double)
			{
				builder.Append(((double)value).ToString("R", CultureInfo.InvariantCulture));
			}
			else if (value is decimal)
			{
				builder.Append(((decimal)value).ToString(CultureInfo.InvariantCulture));
			}
			else if (value is int || value is uint || value is long || value is ulong
				|| value is short || value is ushort || value is byte || value is sbyte)
			{
				builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
			}
			else
			{
				// Enums and any other value are written as their string.
				WriteString(value.ToString(), builder);
			}
		}

		static void WriteObject(IDictionary dictionary, StringBuilder builder)
		{
			builder.Append('{');
			bool first = true;
			foreach (DictionaryEntry entry in dictionary)
			{
				if (!first)
				{
					builder.Append(',');
				}
				first = false;
				WriteString(entry.Key.ToString(), builder);
				builder.Append(':');
				Write(entry.Value, builder);
			}
			builder.Append('}');
		}

		static void WriteArray(IList list, StringBuilder builder)
		{
			builder.Append('[');
			for (int i = 0; i < list.Count; i++)
			{
				if (i > 0)
				{
					builder.Append(',');
				}
				Write(list[i], builder);
			}
			builder.Append(']');
		}

		static void WriteString(string value, StringBuilder builder)
		{
			builder.Append('"');
			foreach (char c in value)
			{
				switch (c)
				{
					case '"': builder.Append("\\\""); break;
					case '\\': builder.Append("\\\\"); break;
					case '\b': builder.Append("\\b"); break;
					case '\f': builder.Append("\\f"); break;
					case '\n': builder.Append("\\n"); break;
					case '\r': builder.Append("\\r"); break;
					case '\t': builder.Append("\\t"); break;
					default:
						if (c < ' ')
						{
							builder.Append("\\u");
							builder.Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
						}
						else
						{
							builder.Append(c);
						}
						break;
				}
			}
			builder.Append('"');
		}
	}
}
